/*
 * Managed wrapper over a native connector, reached through the filer pointer the base class holds.
 * Each property and Connect first checks that pointer for null: getters then return 0.0 or null,
 * and setters and Connect do nothing. Otherwise values pass straight to native calls. Connect also
 * needs a non-null target and wraps the native result as a WeldPoint. Type and IsKindOf report
 * kConnector and leave other kinds to the base, and Accept dispatches to visit_Connector.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.Geometry;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class Connector : AtomicElement
	{
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
		{
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kConnector;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			// kConnector matches here; any other kind is answered by the base class.
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kConnector)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Internal only: instances are built around an existing native filer object, whose pointer
		/// goes to the base constructor.
		/// </summary>
		internal unsafe Connector(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		private void Cleanup()
		{
		}

		public unsafe Arranger Arranger
		{
			get
			{
				Arranger result = null;
				ASObjectsAPI.FilerObject* ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					// The native arranger result is turned into a managed Arranger by
					// Arranger.GetArranger.
					result = Arrangement.Arranger.GetArranger(Module1.cyy((ASObjectsAPI.Connector*)ptr));
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* ptr = this.m_pFilerObject;
				// A null value is ignored, so this setter cannot clear the arranger.
				if (ptr != null && value != null)
				{
					Module1.cyz((ASObjectsAPI.Connector*)ptr, value.Native);
				}
			}
		}

		/// <summary>
		/// Write-only. The value is cast straight to the native enum, so the two enums must keep
		/// the same numeric values.
		/// </summary>
		public unsafe Arranger.eArrangerType ArrangerType
		{
			set
			{
				ASObjectsAPI.FilerObject* ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					Module1.cyx((ASObjectsAPI.Connector*)ptr, (ASObjectsAPI.Arranger.eArrangerType)value);
				}
			}
		}

		public unsafe double Diameter
		{
			get
			{
				ASObjectsAPI.FilerObject* ptr;
				double result = 0.0;
				ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					result = Module1.cyu((ASObjectsAPI.Connector*)ptr);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					Module1.cyv((ASObjectsAPI.Connector*)ptr, value);
				}
			}
		}

		public unsafe double Length
		{
			get
			{
				ASObjectsAPI.FilerObject* ptr;
				double result = 0.0;
				ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					result = Module1.cys((ASObjectsAPI.Connector*)ptr);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					Module1.cyt((ASObjectsAPI.Connector*)ptr, value);
				}
			}
		}

		/// <summary>
		/// HeadDiameter and HeadHeight are read-only and, like the other getters, return 0.0 when
		/// no native object is attached.
		/// </summary>
		public unsafe double HeadDiameter
		{
			get
			{
				ASObjectsAPI.FilerObject* ptr;
				double result = 0.0;
				ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					result = Module1.cyr((ASObjectsAPI.Connector*)ptr);
				}
				return result;
			}
		}

		public unsafe double HeadHeight
		{
			get
			{
				ASObjectsAPI.FilerObject* ptr;
				double result = 0.0;
				ptr = this.m_pFilerObject;
				if (ptr != null)
				{
					result = Module1.cyq((ASObjectsAPI.Connector*)ptr);
				}
				return result;
			}
		}

		public unsafe WeldPoint Connect(Autodesk.AdvanceSteel.CADAccess.FilerObject objToconnect, Matrix3d inputCs)
		{
			ASObjectsAPI.FilerObject* ptr;
			WeldPoint result = null;
			ptr = this.m_pFilerObject;
			if (ptr != null && objToconnect != null)
			{
				// The matrix's native pointer is passed as is. The returned pointer is wrapped in
				// a new WeldPoint without a null check.
				result = new WeldPoint((ASObjectsAPI.FilerObject*)Module1.cym((ASObjectsAPI.Connector*)ptr, objToconnect.GetFilerObject(), (AstGeomMatrix3d*)inputCs.Native));
			}
			return result;
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_Connector(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The try block is empty, so the finally only guarantees the base release. Both paths
			// end in base.Dispose.
			if (disposing)
			{
				try
				{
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
	}
}
