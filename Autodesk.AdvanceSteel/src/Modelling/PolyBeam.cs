/*
 * Adds polyline-beam behaviour to Beam: the kPolyBeam tag for Type and IsKindOf, polyline get and
 * set, an orientation mode and a continuity check with a fixed tolerance. Native calls go through
 * the inherited m_pFilerObject cast to a poly-beam pointer. Each call is skipped when that handle
 * is null, which leaves reads at a default and drops writes. Accept dispatches visitors to
 * visit_PolyBeam, and disposal forwards to Beam.
 */
using System;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Contours;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class PolyBeam : Beam
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kPolyBeam;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Only the kPolyBeam tag is matched here; Beam and its ancestors answer every other
            // tag.
            if (objType == FilerObject.eObjectType.kPolyBeam)
                return true;

            return base.IsKindOf(objType);
        }

        internal unsafe PolyBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        internal PolyBeam()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
            /* NA */
        }

        /// <summary>
        /// Does nothing when the native handle is null. Otherwise newPolyline must be non-null,
        /// because its Native pointer is read directly.
        /// </summary>
        public unsafe void SetPolyline(Autodesk.AdvanceSteel.Geometry.Polyline3d newPolyline)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.dor((ASObjectsAPI.PolyBeam*)h, (AstGeomPolyline3d*)newPolyline.Native);
            }
        }

        public Autodesk.AdvanceSteel.Geometry.Polyline3d GetPolyline()
        {
            // Shortcut for the overload that takes false as its argument.
            return GetPolyline(false);
        }

        /// <summary>
        /// These numbers must equal the native PolyBeam.eOrientation values, because the getter and
        /// setter convert between the two by plain casts.
        /// </summary>
        public enum eOrientation
        { // Native values without changes
            kKeepOrientation = 0,
            kKeepContinuity = 1
        }

        public unsafe PolyBeam.eOrientation Orientation
        {
            get {
                // Starts at 1, so a wrapper with no native handle reports kKeepContinuity instead
                // of throwing.
                int returnValue = (int)1;
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (int)Module1.dop((ASObjectsAPI.PolyBeam*)h);
                }
                ;
                return (Autodesk.AdvanceSteel.Modelling.PolyBeam.eOrientation)returnValue;
            }
            set {
                // With a null handle the assignment is silently dropped.
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.doo((ASObjectsAPI.PolyBeam*)h, (ASObjectsAPI.PolyBeam.eOrientation)value);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsContinuous()
        {
            // Tol(1e-6, 1e-6) is the only tolerance this shortcut uses; callers who need another
            // pass their own Tol to the overload.
            return IsContinuous(new Autodesk.AdvanceSteel.Geometry.Tol(1e-6, 1e-6));
        }

        #region CPP_CONSTRUCT_OBJECTS
        public override void Accept(IVisitor visitor)
        { visitor.visit_PolyBeam(this); }
        #endregion


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // Nothing is released at this level; both branches just pass the flag on to Beam.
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
    };  // ~PolyBeam
};  // ~Autodesk.AdvanceSteel.Modelling
