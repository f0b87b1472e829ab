/*
 * Wraps a native beam edge feature and exposes its parameters as properties: start and end
 * offsets, a second edge length, radius, increment, a write-only fillet type and position, and a
 * read-only status. Each member casts m_pFilerObject to the native BeamFeatEdge type and calls
 * Module1 only when that pointer is non-null. Otherwise getters return 0.0, or kOnOtherFeature for
 * Status, and setters do nothing. Owner, object index, gap handling and recompute requests come
 * from FeatureObject. Type reports kBeamFeatEdge, and IsKindOf accepts that before deferring to
 * FeatureObject.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>
    /// Edge feature on a beam; it can only be created inside this assembly.
    /// </summary>
    public class BeamFeatEdge : FeatureObject
    {
        /// <summary>
        /// Values run 0..3 in declaration order, and the native status is cast straight to this
        /// enum, so the order must match the native numbering.
        /// </summary>
        public enum eBeamFeatEdgeStatus
        {
            kAlongBeamSystemline,
            kBeamEndFeature,
            kOnOtherFeature,
            kBadFeature
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBeamFeatEdge;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == FilerObject.eObjectType.kBeamFeatEdge)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// The only constructor takes a native pointer; unlike its base classes, this class
        /// declares no parameterless one.
        /// </summary>
        internal unsafe BeamFeatEdge(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// The getter and setter are separate native calls. A detached wrapper reads 0.0 and drops
        /// writes, so a set followed by a get does not round-trip.
        /// </summary>
        public unsafe double StartOffset
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.csk((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.csl((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Works like StartOffset, through its own pair of native calls, with 0.0 when detached.
        /// </summary>
        public unsafe double EndOffset
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.csi((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.csj((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// A detached wrapper reports 0.0 here, the same as a zero-length second edge.
        /// </summary>
        public unsafe double SecEdgeLength
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.csg((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.csh((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// The value reaches native code without any range check in this wrapper, so zero or
        /// negative radii are passed on as given.
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.cse((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.csf((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Write-only: the fillet type cannot be read back through this wrapper.
        /// </summary>
        public unsafe FilerObject.eFilletTypes FilletType
        {
            set
            {
                if (m_pFilerObject != null)
                {
                    // The managed fillet type is cast to the native FilerObject.eFilletTypes, so
                    // both enums must keep the same numbering.
                    Module1.csd((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, (ASObjectsAPI.FilerObject.eFilletTypes)value);
                }
            }
        }

        /// <summary>
        /// Same pattern as the other numeric properties: 0.0 when detached, and writes to a
        /// detached wrapper are dropped.
        /// </summary>
        public unsafe double Increment
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.csb((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.csc((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, value);
                }
            }
        }

        public unsafe eBeamFeatEdgeStatus Status
        {
            get
            {
                // Defaults to 2 (kOnOtherFeature) when detached, not to kBadFeature.
                int result = 2;
                if (m_pFilerObject != null)
                {
                    // The native status is cast unchecked, so a value outside 0..3 would come back
                    // as a non-member of eBeamFeatEdgeStatus.
                    result = (int)Module1.csa((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject);
                }
                return (eBeamFeatEdgeStatus)result;
            }
        }

        public unsafe Point3d Position
        {
            // Write-only: there is no getter, so the position cannot be read back through this
            // wrapper.
            set
            {
                // A null point is ignored here instead of being passed through to native code.
                if (m_pFilerObject != null && value != null)
                {
                    Module1.crz((ASObjectsAPI.BeamFeatEdge*)(void*)m_pFilerObject, (AstGeomPoint3d*)(void*)value.Native);
                }
            }
        }

        public override void Accept(IVisitor visitor)
        {
            // Double dispatch: the visitor receives this instance through its
            // BeamFeatEdge-specific overload.
            visitor.visit_BeamFeatEdge((BeamFeatEdge)this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Nothing is released here; the finally block still forwards to the base dispose.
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
                // On the non-disposing path only the base dispose runs.
                base.Dispose(false);
            }
        }
    }
}
