/*
 * Wraps a native tapered beam, a kind of compound beam, and edits its segments by index. Each
 * accessor casts the inherited m_pFilerObject pointer to the tapered-beam type and forwards to
 * Native, doing nothing or returning 0 when that pointer is null. Type and IsKindOf report
 * kBeamTapered and defer other kinds to CompoundBeam.
 */
using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
	{
	public class BeamTapered : CompoundBeam
		{
		// NOT EXPOSED TO .NET API!
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
			{
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamTapered;
			}
		// NOT EXPOSED TO .NET API!
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
			{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamTapered)
				{
				return true;
				}
			return base.IsKindOf(objType);
			}
		internal unsafe BeamTapered( ASObjectsAPI.FilerObject *pTrueObj) : base( pTrueObj ){}

		// NOT EXPOSED TO .NET API!
		internal BeamTapered(){}


		// NOT EXPOSED TO .NET API!
		#region Methods
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			// DestroyObject has nothing to release, so disposing reduces to base.Dispose(true),
			// which the finally still guarantees.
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

		private void DestroyObject()
			{
			}
		#endregion // methods

		/// <summary>
		/// nIdx and dLength are passed to the native call without any range check here.
		/// </summary>
		unsafe public void SetLengthAt(int nIdx, double dLength)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.SetLengthAt((ASObjectsAPI.BeamTapered*)filerObject, nIdx, dLength);
				}
			}

		/// <summary>
		/// A result of 0 means either that no native object is attached or that the stored length
		/// at nIdx is zero; callers cannot tell the two apart.
		/// </summary>
		unsafe public double GetLengthAt(int nIdx)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			double getLengthAt = 0;

			if (filerObject != null)
				{
				getLengthAt = Native.GetLengthAt((ASObjectsAPI.BeamTapered*)filerObject, nIdx);
				}

			return getLengthAt;
			}

		unsafe public void SetHeightAt(int nIdx, double dHeight)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.SetHeightAt((ASObjectsAPI.BeamTapered*)filerObject, nIdx, dHeight);
				}
			}

		unsafe public double GetHeightAt(int nIdx)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			double getHeightAt = 0;

			if (filerObject != null)
				{
				getHeightAt = Native.GetHeightAt((ASObjectsAPI.BeamTapered*)filerObject, nIdx);
				}

			return getHeightAt;
			}

		/// <summary>
		/// Takes the new segment's length, end height and web thickness together; none is validated
		/// before the native call.
		/// </summary>
		unsafe public void AddSegment(double dLength, double dEndHeight, double dWebThickness)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.AddSegment((ASObjectsAPI.BeamTapered*)filerObject, dLength, dEndHeight, dWebThickness);
				}
			}

		unsafe public void RemoveSegment(int nIdx)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.RemoveSegment((ASObjectsAPI.BeamTapered*)filerObject, nIdx);
				}
			}
		#region visitor
		public override void Accept(IVisitor visitor)
			{
			visitor.visit_BeamTapered(this);
			}
		#endregion // visitors

		}
	}
