/*
 * Wraps a native unfolded straight beam, a straight beam whose cross section is an editable vertex
 * list with per-vertex radii. Every accessor reads the stored native pointer and calls the native
 * API only when that pointer is not null. Without a native object, getters return 0, 0.0, false or
 * kUnknown and setters do nothing, so a value that was set reads back as 0.0. The vertex count
 * from GetNumberOfVertices bounds the indices the caller passes to the vertex and radius methods.
 */
using ASObjectsAPI;
namespace Autodesk.AdvanceSteel.Modelling
{
    using System;
    using System.Runtime.ExceptionServices;
    using Autodesk.AdvanceSteel.Geometry;
    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.DotNetRoots.Units;

    public class UnfoldedStraightBeam : StraightBeam
    {
        /// <summary>
        /// Values are kUnknown 0, kPolyline 1 and kArc 2; GetSectionType relies on 0 meaning
        /// kUnknown.
        /// </summary>
        public enum eSectionType
        {
            kUnknown,
            kPolyline,
            kArc
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kUnfoldedStraightBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kUnfoldedStraightBeam)
                return true;
            // Defers to StraightBeam, so kStraightBeam and kBeam tests also pass.
            return base.IsKindOf(objType);
        }

        internal unsafe UnfoldedStraightBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        internal UnfoldedStraightBeam()
        {
        }

        private void Cleanup()
        {
        }

        public unsafe double Thickness
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dThickness = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // Returns 0.0 instead of throwing when no native object is attached.
                    dThickness = ASObjectsAPI.UnfoldedStraightBeam.GetThickness((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject);
                }
                return dThickness;
            }
            set
            {
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
                // Without a native object the new thickness is dropped, and the getter then
                // returns 0.0.
                if (pFilerObject != null)
                {
                    ASObjectsAPI.UnfoldedStraightBeam.SetThickness((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, value);
                }
            }
        }

        public unsafe double Portioning
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dPortioning = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dPortioning = ASObjectsAPI.UnfoldedStraightBeam.GetPortioning((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject);
                }
                return dPortioning;
            }
            set
            {
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
                // Same guard as Thickness: the value is ignored when there is no native object.
                if (pFilerObject != null)
                {
                    ASObjectsAPI.UnfoldedStraightBeam.SetPortioning((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, value);
                }
            }
        }

        public unsafe eSectionType GetSectionType(Polyline3d line)
        {
            // Starts at 0 so a missing native object maps to kUnknown.
            int nResult = 0;
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // line.Native is read only inside this guard, so a null line throws
                // NullReferenceException only when a native object exists.
                nResult = (int)ASObjectsAPI.UnfoldedStraightBeam.GetSectionType((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, (AstGeomPolyline3d*)line.Native);
            }
            // The native result is cast by number; anything outside 0 to 2 gives an unnamed enum
            // value.
            return (eSectionType)nResult;
        }

        public unsafe void SetCrossSection(Polyline3d lineCross)
        {
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // The polyline's native handle is passed as the new cross section; nothing changes
                // without a native object.
                ASObjectsAPI.UnfoldedStraightBeam.SetCrossSection((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, (AstGeomPolyline3d*)lineCross.Native);
            }
        }

        public unsafe int GetNumberOfVertices()
        {
            int nResult = 0;
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // 0 both for an empty section and for a missing native object.
                nResult = ASObjectsAPI.UnfoldedStraightBeam.GetNumberOfVertices((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject);
            }
            return nResult;
        }

        public unsafe void SetVertexAt(int nVertexIndex, Point3d ptVertex)
        {
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // The index goes to the native call unchecked; valid values are expected below
                // GetNumberOfVertices.
                ASObjectsAPI.UnfoldedStraightBeam.SetVertexAt((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, nVertexIndex, (AstGeomPoint3d*)ptVertex.Native);
            }
        }

        public unsafe double GetRadiusAt(int nVertexIndex)
        {
            ASObjectsAPI.FilerObject* pFilerObject;
            double dRadius = 0.0;
            pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // Returns 0.0 when there is no native object, as for any radius lookup without
                // one.
                dRadius = ASObjectsAPI.UnfoldedStraightBeam.GetRadiusAt((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, nVertexIndex);
            }
            return dRadius;
        }

        public unsafe void SetRadiusAt(int nVertexIndex, double dRadius)
        {
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // Index and radius are passed through unchecked; without a native object the call
                // is skipped.
                ASObjectsAPI.UnfoldedStraightBeam.SetRadiusAt((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject, nVertexIndex, dRadius);
            }
        }

        public unsafe bool IsClosed()
        {
            ASObjectsAPI.FilerObject* pFilerObject;
            // Defaults to false, so a missing native object reads as an open section.
            bool bClosed = false;
            pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                bClosed = ASObjectsAPI.UnfoldedStraightBeam.IsClosed((ASObjectsAPI.UnfoldedStraightBeam*)pFilerObject);
            }
            return bClosed;
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_UnfoldedStraightBeam(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // No local cleanup; StraightBeam.Dispose does the release.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}
