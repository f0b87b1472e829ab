/*
 * Wraps a native compound beam and serves as the base for BeamTapered. UseCompoundAsOneBeam reads
 * and writes a native flag, and Joint wraps the native joint in a UserAutoConstructionObject. Each
 * accessor checks the inherited m_pFilerObject pointer first and falls back to false or null.
 */
using Autodesk.AdvanceSteel.CADAccess;


namespace Autodesk.AdvanceSteel.Modelling
	{
	public class CompoundBeam : Beam
		{
		// NOT EXPOSED TO .NET API!
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
			{
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kCompoundBeam;
			}
		// NOT EXPOSED TO .NET API!
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
			{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kCompoundBeam)
				{
				return true;
				}
			return base.IsKindOf(objType);
			}

		/// <summary>
		/// Both constructors are protected, so only derived types such as BeamTapered can create a
		/// CompoundBeam.
		/// </summary>
		protected unsafe CompoundBeam(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

		// NOT EXPOSED TO .NET API!
		protected CompoundBeam()
			{
			}

		// NOT EXPOSED TO .NET API!
		#region Methods
		private void DestroyObject()
			{
			}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]  bool disposing)
			{
			// There is no compound-specific cleanup; the finally keeps base.Dispose(true) running
			// either way.
			if (disposing)
				{
				try
					{
					DestroyObject();
					}
				finally
					{
					base.Dispose(true);
					}
				}
			else
				{
				base.Dispose(false);
				}
			}
		#endregion // Methods

		// NOT EXPOSED TO .NET API!
		#region Properties
		unsafe public bool UseCompoundAsOneBeam
			{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
				{
				ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
				bool getAsOneBeam = false;
				if (pTrueObj != null)
					{
					getAsOneBeam = Native.GetUseCompoundAsOneBeam((ASObjectsAPI.CompoundBeam*)pTrueObj);
					}
				return getAsOneBeam;
				}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
				{
				ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
				if (pTrueObj != null)
					{
					Native.SetUseCompoundAsOneBeam((ASObjectsAPI.CompoundBeam*)pTrueObj, value);
					}
				}
			}
		#endregion

        #region Properties
        /// <summary>
        /// Every read creates a new UserAutoConstructionObject around the pointer from GetJoint, so
        /// two reads give distinct wrappers over the same native joint. Nothing here keeps or
        /// disposes the wrapper.
        /// </summary>
        unsafe public Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject Joint
        {
            get
            {
                Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject jointUAcO  = null;
                var pTrueObj = m_pFilerObject;
                if (pTrueObj != null)
                {
                    // The native joint pointer is cast to the general FilerObject pointer that the
                    // internal constructor takes.
                    jointUAcO  = new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject((ASObjectsAPI.FilerObject*)Native.GetJoint((ASObjectsAPI.CompoundBeam*)pTrueObj));
                }
                return jointUAcO ;
            }

        }
        #endregion
        #region visitor
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_CompoundBeam(this);
        }
        #endregion
    }
}
