/*
 * Represents a connection backed by a native filer object. Every member reads the inherited
 * m_pFilerObject, casts it to a native Connection when it is non-null and forwards to a Module1
 * function. When it is null, getters return a default (null, 0, or -1 for getCommonLocation) and
 * setters do nothing. Type and IsKindOf place the object in the filer-object kind hierarchy, and
 * Accept routes visitors to visit_Connection.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Connection
{
	public class Connection : ActiveConstructionElement
	{
		/// <summary>
		/// Cast by number to the native Connection.eType in the ConnectionType setter, so the
		/// member order matters.
		/// </summary>
		public enum eType
		{
			kTypeUnknown,
			kStructural,
			kJoint,
			kCombined,
			kWelded,
			kBolted,
			kRiveted,
			kAdhered,
			kByShape
		}

		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kConnection;
		}

		/// <summary>
		/// Matches kConnection itself and otherwise asks the base chain, so ancestor kinds
		/// recognised there also answer true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kConnection)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		internal unsafe Connection(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		internal Connection()
		{
		}

		/// <summary>
		/// The native pointer is mapped back to its managed wrapper by FilerObject.GetFilerObject,
		/// and the direct cast throws InvalidCastException if that wrapper is not an AtomicElement.
		/// </summary>
		public unsafe AtomicElement getMeans(int number)
		{
			AtomicElement result = null;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (AtomicElement)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.cyi((ASObjectsAPI.Connection*)pFilerObject, number));
			}
			return result;
		}

		/// <summary>
		/// A null connMeans throws NullReferenceException, but only when this object has a native
		/// pointer; otherwise the call is silently skipped.
		/// </summary>
		public unsafe void addMeans(AtomicElement connMeans, AtomicElement.eAssemblyLocation loc)
		{
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.cyh((ASObjectsAPI.Connection*)pFilerObject, (ASObjectsAPI.AtomicElement*)connMeans.GetFilerObject(), (ASObjectsAPI.AtomicElement.eAssemblyLocation)loc);
			}
		}

		/// <summary>
		/// A 0 result can mean either no native object or a native result of 0.
		/// </summary>
		public unsafe int delMeans(FilerObject connMeans)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.cyg((ASObjectsAPI.Connection*)pFilerObject, connMeans.GetFilerObject());
			}
			return result;
		}

		public unsafe int getMeanNumber(AtomicElement curConnMean)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.cyf((ASObjectsAPI.Connection*)pFilerObject, (ASObjectsAPI.AtomicElement*)curConnMean.GetFilerObject());
			}
			return result;
		}

		public unsafe int getNumberOfMeans()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.cye((ASObjectsAPI.Connection*)pFilerObject);
			}
			return result;
		}

		public unsafe int setAssembleLocation(int location, AtomicElement connMean)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.cyd((ASObjectsAPI.Connection*)pFilerObject, location, (ASObjectsAPI.AtomicElement*)connMean.GetFilerObject());
			}
			return result;
		}

		public unsafe int getAssembleLocation(AtomicElement connMean)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.cyc((ASObjectsAPI.Connection*)pFilerObject, (ASObjectsAPI.AtomicElement*)connMean.GetFilerObject());
			}
			return result;
		}

		/// <summary>
		/// Starts at -1, so without a native object the returned value matches no named
		/// eAssemblyLocation member unless one is defined as -1.
		/// </summary>
		public unsafe AtomicElement.eAssemblyLocation getCommonLocation()
		{
			int result = -1;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (int)Module1.cyb((ASObjectsAPI.Connection*)pFilerObject);
			}
			return (AtomicElement.eAssemblyLocation)result;
		}

		/// <summary>
		/// Write-only; the current type cannot be read back through this class.
		/// </summary>
		public unsafe eType ConnectionType
		{
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.cya((ASObjectsAPI.Connection*)pFilerObject, (ASObjectsAPI.Connection.eType)value);
				}
			}
		}

		public override void Accept(Modelling.IVisitor visitor)
		{
			visitor.visit_Connection(this);
		}

		/// <summary>
		/// Both branches only forward the flag to the base, so this class adds no cleanup of its
		/// own.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
