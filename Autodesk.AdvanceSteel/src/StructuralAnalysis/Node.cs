/*
 * Wraps a native structural-analysis node and forwards each operation to a Module1 function on the
 * node pointer. It ties nodes to auto construction objects through static adjacency lookups in
 * both directions, through joint relations, and through drivers given by object id. It also stores
 * per-element data under a NodeElemKey: one NodeElemInfo record and an indexed list of Effort
 * objects for each key. Objects handed back by native code come out one of two ways: through
 * FilerObject.GetFilerObject plus an IsKindOf check before the cast, or as a fresh NodeElemInfo or
 * Effort wrapper around the returned pointer. Integer results are the native return values, passed
 * through unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
	/// <summary>
	/// Analysis node wrapper; methods return 0 or null when the node or an argument is null,
	/// without throwing.
	/// </summary>
	public class Node : PassiveConstructionObject
	{
		/// <summary>
		/// Status casts these values straight to and from the native status enum, so their order
		/// must match it.
		/// </summary>
		public enum eNodeStatus
		{
			NodeUnknownStatus,
			NodeWithoutConnection,
			NodeSupported,
			NodeNotSupported
		}
		/// <summary>
		/// NotSet is -1 so that StartNode keeps 0; NodeElemKey.ElementEnd casts these values
		/// straight to the native enum, so their order must match it.
		/// </summary>
		public enum eNodeElemEnd
		{
			NotSet = -1,
			StartNode,
			EndNode,
			InNode,
			OutNode
		}

		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kNode;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kNode)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		internal unsafe Node(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		private void DisposeManaged()
		{
		}

		/// <summary>
		/// Returns null if the argument is null, if the native side has no adjacent node, or if the
		/// found object is not a node.
		/// </summary>
		public static unsafe Node GetAdjacentNode(AutoConstructionObject pAutoConstructionObject)
		{
            FilerObject filerObject; 
			ASObjectsAPI.Node* ptr;
			Node result = null;
			// Cast to object so the null test is a plain reference check and skips any overloaded
			// operator.
			if ((object)pAutoConstructionObject != null)
			{
                // Static, because the lookup starts from the argument's native object, so no node
                // instance is needed.
                ptr = Module1.AutoConstructionObject_get_AdjacentNode((ASObjectsAPI.AutoConstructionObject*)pAutoConstructionObject.GetFilerObject());
				if (ptr != null)
				{
                    // The managed object comes from FilerObject.GetFilerObject, not from a new
                    // Node built here.
                    filerObject = FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ptr);
					// Checking the type before the cast means a wrong native type yields null, not
					// an InvalidCastException.
					if ((object)filerObject != null && filerObject.IsKindOf(FilerObject.eObjectType.kNode))
					{
						result = (Node)filerObject;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counterpart of GetAdjacentNode: given a node, it returns the adjacent auto construction
		/// object. It returns null when the node is null, when nothing is adjacent, or when the
		/// found object is not of kind kAutoConstructionObject.
		/// </summary>
		public static unsafe AutoConstructionObject GetAdjacentAutoConstructionObject(Node pNode)
		{
            FilerObject filerObject;
			ASObjectsAPI.AutoConstructionObject* ptr;
			AutoConstructionObject result = null;
			if ((object)pNode != null)
			{
                ptr = Module1.Node_get_AdjacentAutoConstructionObject((ASObjectsAPI.Node*)pNode.GetFilerObject());
				if (ptr != null)
				{
                    filerObject = FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ptr);
					if ((object)filerObject != null && filerObject.IsKindOf(FilerObject.eObjectType.kAutoConstructionObject))
					{
						result = (AutoConstructionObject)filerObject;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// driverId.Native is passed straight through; the result is the native return value, or 0
		/// if a precondition fails.
		/// </summary>
		public unsafe int AddDriver(ObjectId driverId)
		{
			int result = 0;
			// Both this node's pointer and the id must be present; the id is tested as an object
			// reference so that no overloaded operator runs.
			if (this.m_pFilerObject != null && (object)driverId != null)
			{
				result = Module1.Node__AddDriver((ASObjectsAPI.Node*)this.m_pFilerObject, (AstDbObjectId*)driverId.Native);
			}
			return result;
		}

		/// <summary>
		/// Same preconditions as AddDriver; a skipped call and a native result of 0 both return 0.
		/// </summary>
		public unsafe int RemoveDriver(ObjectId driverId)
		{
			int result = 0;
			if (this.m_pFilerObject != null && (object)driverId != null)
			{
				result = Module1.Node__RemoveDriver((ASObjectsAPI.Node*)this.m_pFilerObject, (AstDbObjectId*)driverId.Native);
			}
			return result;
		}

		/// <summary>
		/// Unlike the remove call, this returns nothing, so a caller cannot tell whether a relation
		/// was added.
		/// </summary>
		public unsafe void AddJointRelation(AutoConstructionObject pAutoConstructionObject)
		{
			if (this.m_pFilerObject != null && (object)pAutoConstructionObject != null)
			{
				ASObjectsAPI.AutoConstructionObject* value = (ASObjectsAPI.AutoConstructionObject*)pAutoConstructionObject.GetFilerObject();
				Module1.Node__AddJointRelation((ASObjectsAPI.Node*)this.m_pFilerObject, value);
			}
		}

		/// <summary>
		/// Same checks as AddJointRelation; a skipped call returns 0, the same value a native 0
		/// would give.
		/// </summary>
		public unsafe int RemoveJointRelation(AutoConstructionObject pAutoConstructionObject)
		{
			int result = 0;
			if (this.m_pFilerObject != null && (object)pAutoConstructionObject != null)
			{
				ASObjectsAPI.AutoConstructionObject* value = (ASObjectsAPI.AutoConstructionObject*)pAutoConstructionObject.GetFilerObject();
				result = Module1.Node__RemoveJointRelation((ASObjectsAPI.Node*)this.m_pFilerObject, value);
			}
			return result;
		}

		/// <summary>
		/// nIdx is passed to native code without bounds checking; expected range is 0 to
		/// JointRelationLength - 1.
		/// </summary>
		public unsafe AutoConstructionObject GetJointRelation(int nIdx)
		{
            FilerObject filerObject;
			ASObjectsAPI.AutoConstructionObject* ptr;
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
                // A null native result and an object of another kind both fall through to the
                // final return null.
                ptr = Module1.Node__GetJointRelation((ASObjectsAPI.Node*)pFilerObject, nIdx);
				if (ptr != null)
				{
                    filerObject = FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ptr);
					if ((object)filerObject != null && filerObject.IsKindOf(FilerObject.eObjectType.kAutoConstructionObject))
					{
						return (AutoConstructionObject)filerObject;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The only precondition is an attached node; the native result is returned unchanged.
		/// </summary>
		public unsafe int DetectJoint()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
                result = Module1.Node__DetectJoint((ASObjectsAPI.Node*)(pFilerObject));
			}
			return result;
		}

		/// <summary>
		/// Returns nothing, so a skipped call, for a detached node or a null info, looks the same
		/// as a completed one.
		/// </summary>
		public unsafe void AddElementInfo(NodeElemInfo elemInfo)
		{
			if (this.m_pFilerObject != null && elemInfo != null)
			{
				Module1.Node__AddElementInfo((ASObjectsAPI.Node*)this.m_pFilerObject, elemInfo.Native);
			}
		}

		/// <summary>
		/// A new wrapper is built around the native info on every call.
		/// </summary>
		public unsafe NodeElemInfo GetElementInfo(NodeElemKey elemKey)
		{
			ASObjectsAPI.NodeElemInfo* ptr;
			NodeElemInfo result = null;
			if (this.m_pFilerObject != null && elemKey != null)
			{
				ptr = Module1.Node__GetElementInfo((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native);
				if (ptr != null)
				{
					result = new NodeElemInfo(ptr);
				}
			}
			return result;
		}

		public unsafe int SetElementInfo(NodeElemKey elemKey, NodeElemInfo elemInfo)
		{
			int result = 0;
			// All three of node, key and info must be present; a missing one gives 0 with no
			// native call.
			if (this.m_pFilerObject != null && elemKey != null && elemInfo != null)
			{
				result = Module1.Node__SetElementInfo((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native, elemInfo.Native);
			}
			return result;
		}

		/// <summary>
		/// The removed info comes back in a fresh wrapper; null means no entry matched the key.
		/// </summary>
		public unsafe NodeElemInfo RemoveElementInfo(NodeElemKey elemKey)
		{
			ASObjectsAPI.NodeElemInfo* ptr;
			NodeElemInfo result = null;
			if (this.m_pFilerObject != null && elemKey != null)
			{
                ptr = Module1.Node__RemoveElementInfo((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native);
				if (ptr != null)
				{
					result = new NodeElemInfo(ptr);
				}
			}
			return result;
		}

		/// <summary>
		/// nIdx should be below GetEffortLength for the same key; no range check is done here.
		/// </summary>
		public unsafe Effort GetEffort(NodeElemKey elemKey, int nIdx)
		{
			ASObjectsAPI.Effort* ptr;
			Effort result = null;
			if (this.m_pFilerObject != null && elemKey != null)
			{
				// Unlike NodeElemInfo.GetEffort, a null native result is checked here and gives
				// null instead of a wrapper around null.
				ptr = Module1.Node_GetEffort((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native, nIdx);
				if (ptr != null)
				{
					result = new Effort(ptr);
				}
			}
			return result;
		}

		public unsafe int AddEffort(NodeElemKey elemKey, Effort effort)
		{
			int result = 0;
			// The effort's raw native pointer is passed; a null effort or key skips the call and
			// returns 0.
			if (this.m_pFilerObject != null && elemKey != null && effort != null)
			{
				result = Module1.Node__AddEffort((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native, effort.Native);
			}
			return result;
		}

		public unsafe int SetEffort(NodeElemKey elemKey, int nIdx, Effort effort)
		{
			int result = 0;
			if (this.m_pFilerObject != null && elemKey != null && effort != null)
			{
                // nIdx is forwarded unchecked, as in GetEffort; the valid range is 0 to
                // GetEffortLength(elemKey) - 1.
                result = Module1.Node__SetEffort((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native, nIdx, effort.Native);
			}
			return result;
		}

		public unsafe int RemoveEffort(NodeElemKey elemKey, int nIdx)
		{
			int result = 0;
			// Needs only the key and the index, no Effort; 0 comes back when the call is skipped.
			if (this.m_pFilerObject != null && elemKey != null)
			{
                result = Module1.Node__RemoveEffort((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native, nIdx);
			}
			return result;
		}

		/// <summary>
		/// Bounds the effort indices: with a length of 3, the indices 0, 1 and 2 are valid. A
		/// detached node or a null key reads 0, so a loop up to this value does nothing.
		/// </summary>
		public unsafe int GetEffortLength(NodeElemKey elemKey)
		{
			int result = 0;
			if (this.m_pFilerObject != null && elemKey != null)
			{
                result = Module1.Node_GetEffortLength((ASObjectsAPI.Node*)this.m_pFilerObject, elemKey.Native);
			}
			return result;
		}

		public unsafe Node.eNodeStatus Status
		{
			get
			{
				int result = 0;
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					// An unknown native value passes through the cast unchecked; a detached node
					// reports NodeUnknownStatus.
					result = (int)Module1.Node_get_Status((ASObjectsAPI.Node*)pFilerObject);
				}
				return (Node.eNodeStatus)result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					// The managed value is cast straight to the native enum with no range check.
					Module1.Node_set_Status((ASObjectsAPI.Node*)pFilerObject, (ASObjectsAPI.Node.eNodeStatus)value);
				}
			}
		}

		/// <summary>
		/// Read-only; a detached node reads 0.0, the same as a real zero length.
		/// </summary>
		public unsafe double FlagPoleLength
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.Node_get_FlagPoleLength((ASObjectsAPI.Node*)pFilerObject);
				}
				return result;
			}
		}

		/// <summary>
		/// Read-only, like FlagPoleLength; reads 0.0 when detached.
		/// </summary>
		public unsafe double CircleRadius
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
                    result = Module1.Node_get_CircleRadius((ASObjectsAPI.Node*)(pFilerObject));
				}
				return result;
			}
		}

		/// <summary>
		/// Reads 0 when detached, so a loop over GetJointRelation up to this value does nothing.
		/// </summary>
		public unsafe int JointRelationLength
		{
			get
			{
				int result = 0;
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
                    result = Module1.Node_get_JointRelationLength((ASObjectsAPI.Node*)(pFilerObject));
				}
				return result;
			}
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_Node(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					// In finally so the base still releases the native node when managed cleanup
					// throws.
					base.Dispose(true);
				}
				return;
			}
			// On the finalizer path only the base runs.
			base.Dispose(false);
		}
	}
}
