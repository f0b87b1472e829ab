/*
 * Wraps a native bent beam and exposes its arc geometry and radii. Each property reads the stored
 * native pointer and calls the native API only when that pointer is not null, returning 0.0
 * otherwise. Several overloads fill in default arguments for the full versions: true for the arc
 * queries, exact-detailing context for the physical arc and normal context for the physical
 * length. SetSystemline redefines the curve from three points.
 */
using ASObjectsAPI;
namespace Autodesk.AdvanceSteel.Modelling
{
    using System;
    using System.Runtime.ExceptionServices;
    using Autodesk.AdvanceSteel.DotNetRoots.Units;
    using Autodesk.AdvanceSteel.Geometry;
    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.Modeler;

    public partial class BentBeamBase : Beam
    {
        /// <summary>
        /// Indices of the start, end and bulge geometry; kCountGId is 3, the number of ids before
        /// it.
        /// </summary>
        public enum eGeomId
        {
            kStartGId = 0,
            kEndGId = 1,
            kBulgeGId = 2,
            kCountGId = 3
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBentBeamBase;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kBentBeamBase)
                return true;
            return base.IsKindOf(objType);
        }

        protected unsafe BentBeamBase(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected BentBeamBase()
        {
        }

        private void Cleanup()
        {
        }

        public void GetArcNormal( out Vector3d vNormal )
        {
            // Supplies true as the second argument of the two-argument GetArcNormal.
            GetArcNormal(out vNormal, true);
        }

        public void GetArcCenter( out Point3d ptCenter )
        {
            GetArcCenter(out ptCenter, true);
        }

        public void Get3dSystemlineArc( out CircArc3d arcSys )
        {
            Get3dSystemlineArc(out arcSys, true);
        }

        public void Get3dPhysicalArc( out CircArc3d arcPhys )
        {
            // Uses kExactDetailing, while the GetPhysLength overload below uses kNormal, so the
            // two defaults differ.
            Get3dPhysicalArc(out arcPhys, BodyContext.eBodyContext.kExactDetailing);
        }

        public unsafe double CurveOffset
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dCurveOffset = 0.0;
                pFilerObject = this.m_pFilerObject;
                // A null native pointer yields 0.0, which can't be told apart from a real zero
                // offset.
                if (pFilerObject != null)
                {
                    dCurveOffset = ASObjectsAPI.BentBeamBase.GetCurveOffset((ASObjectsAPI.BentBeamBase*)pFilerObject);
                }
                return dCurveOffset;
            }
        }

        public double GetPhysLength( )
        { return GetPhysLength(BodyContext.eBodyContext.kNormal); }

        public unsafe double OffsetCurveRadius
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dOffsetCurveRadius = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // The native pointer is reinterpreted as a bent beam pointer before the call.
                    dOffsetCurveRadius = ASObjectsAPI.BentBeamBase.GetOffsetCurveRadius((ASObjectsAPI.BentBeamBase*)pFilerObject);
                }
                return dOffsetCurveRadius;
            }
        }

        public unsafe double SystemlineRadius
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dSystemlineRadius = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // Like the other getters, 0.0 comes back when no native object is attached.
                    dSystemlineRadius = ASObjectsAPI.BentBeamBase.GetSystemlineRadius((ASObjectsAPI.BentBeamBase*)pFilerObject);
                }
                return dSystemlineRadius;
            }
        }

        /// <summary>
        /// Three points fix a circular arc: the start, the end, and any point on the arc between
        /// them. Does nothing when there is no native object.
        /// </summary>
        public unsafe void SetSystemline(Point3d start, Point3d anyPointOnCurve, Point3d end)
        {
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // Each point's native handle is cast to the native point type the API expects.
                ASObjectsAPI.BentBeamBase.SetSystemline((ASObjectsAPI.BentBeamBase*)pFilerObject, (AstGeomPoint3d*)start.Native, (AstGeomPoint3d*)anyPointOnCurve.Native, (AstGeomPoint3d*)end.Native);
            }
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_BentBeamBase(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Cleanup();
                }
                finally
                {
                    // Runs from finally so the Beam release still happens if Cleanup throws.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}
