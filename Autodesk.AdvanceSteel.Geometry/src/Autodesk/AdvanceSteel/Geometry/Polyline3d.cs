/*
 * Wraps one native polyline, held as a pointer in m_pNative, so managed code can build, edit,
 * measure and transform it. Each member passes that pointer and the Native form of its arguments
 * to a matching native function. Results come back as managed values: Curve3d, Vector3d, Point3d
 * and VertexInfo arrays, or eValidity. All edits change the same native object in place. Dispose()
 * and the finalizer both end in Release, and Dispose() also suppresses finalization so the
 * finalizer does not run after an explicit dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    public partial class Polyline3d : IDisposable
    {
        /// <summary>
        /// The one native object every member works on; no member here assigns this field, so the
        /// same pointer is used for the wrapper's whole life.
        /// </summary>
        unsafe private AstGeomPolyline3d* m_pNative;

        private void Destroy()
        {
            // The explicit-dispose path, reached from Dispose(true); it ends in the same Release
            // call that the finalizer path makes directly.
            Release();
        }
        unsafe public Curve3d GetCurveAt(int index)
        {
            // The native curve pointer for the segment at index is turned into a managed Curve3d
            // by GeInteropServices.MgdCurve.
            AstGeomCurve3d* pNative = mg.astgeomPolyline3d_getCurveAt(m_pNative, index);
            return GeInteropServices.MgdCurve(pNative);
        }
        unsafe public void CreateFrom(Point3d pt1, Point3d pt2, VertexInfo vInfo)
        {
            mg.astgeomPolyline3d_createFrom2(m_pNative, pt1.Native, pt2.Native, vInfo.Native);
        }
        unsafe public void Reset()
        {
            mg.astgeomPolyline3d_reset(m_pNative);
        }        
        unsafe public void TransformBy(Matrix3d matrix)
        {
            mg.astgeomPolyline3d_transformBy(m_pNative, matrix.Native);
        }
        unsafe public void Project(Plane plane, Vector3d direction)
        {
            mg.astgeomPolyline3d_project(m_pNative, plane.Native, direction.Native);
        }
        unsafe public void ArcProject(Plane plane, Point3d centerPoint, Vector3d normal, Point3d locationHint, Tol tol)
        {
            mg.astgeomPolyline3d_arcProject(m_pNative, plane.Native, centerPoint.Native, normal.Native, locationHint.Native, tol.Native);
        }
        unsafe public void Reverse()
        {
            mg.astgeomPolyline3d_reverse(m_pNative);
        }
        unsafe public void Reinitialize(int changeVertexAllowed)
        {
            // The second native argument is always 0 from this wrapper; only the first can be
            // chosen by the caller.
            mg.astgeomPolyline3d_reinitialize(m_pNative, changeVertexAllowed, 0);
        }
        unsafe public void Reinitialize()
        {
            // Same as Reinitialize(1): vertex changes are allowed by default.
            mg.astgeomPolyline3d_reinitialize(m_pNative, 1, 0);
        }
        unsafe public void RemoveLast([MarshalAs(UnmanagedType.U1)] bool bReinit)
        {
            // The bool is marshaled as one byte, matching the U1 attribute.
            mg.astgeomPolyline3d_removeLast(m_pNative, bReinit);
        }
        unsafe public int SetVertexAt(int index, Point3d pVertex)
        {
            // The native int result is returned unchanged; its meaning comes from the native
            // function.
            return mg.astgeomPolyline3d_setVertexAt(m_pNative, index, pVertex.Native);
        }
        unsafe public int SetVertexInfoAt(int index, VertexInfo vInfo)
        {
            return mg.astgeomPolyline3d_setVertexInfoAt(m_pNative, index, vInfo.Native);
        }
        unsafe public int Expand(double gap)
        {
            return mg.astgeomPolyline3d_expand(m_pNative, gap);
        }
        unsafe public int MakeCCW(Vector3d desiredNormal)
        {
            // The extra native flag is always passed as false.
            return mg.astgeomPolyline3d_makeCCW2(m_pNative, desiredNormal.Native, false);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool IsEqualTo(Polyline3d polyline, Tol tol)
        {
            // Reads the other wrapper's private pointer directly, so a null polyline throws
            // NullReferenceException before any native call.
            AstGeomPolyline3d* pOtherNative = polyline.m_pNative;
            return mg.astgeomPolyline3d_isEqualTo(m_pNative, pOtherNative, tol.Native);
        }
        unsafe public double DistanceTo(Point3d point)
        {
            return mg.astgeomPolyline3d_distanceTo(m_pNative, point.Native);
        }
        unsafe public void ReinitializeValidity()
        {
            mg.astgeomPolyline3d_reinitializeValidity(m_pNative);
        }
        unsafe public void ReinitializeNormal()
        {
            mg.astgeomPolyline3d_reinitializeNormal(m_pNative);
        }
        unsafe public void EnsureContinuity()
        {
            // The continuity tolerance is fixed at 0.1 and cannot be chosen by the caller.
            mg.astgeomPolyline3d_ensureContinuity(m_pNative, 0.1);
        }
        unsafe public bool IsClosed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Getter and setter both marshal the bool as one byte.
                return mg.astgeomPolyline3d_isClosed(m_pNative);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                mg.astgeomPolyline3d_setClosed(m_pNative, value);
            }
        }

        unsafe public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return mg.astgeomPolyline3d_isValid(m_pNative);
            }

        }
        unsafe public bool IsConvave
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return mg.astgeomPolyline3d_isConvave(m_pNative);
            }
        }
        unsafe public double Area
        {
            get
            {
                return mg.astgeomPolyline3d_area(m_pNative);
            }
        }
        unsafe public double Length
        {
            get
            {
                return mg.astgeomPolyline3d_length(m_pNative);
            }
        }

        public double Deviation { set { } }

        unsafe public Vector3d Normal
        {
            get
            {
                AstGeomVector3d* pNative = mg.astgeomPolyline3d_getNormal(m_pNative);
                // A new managed Vector3d is built around the returned native pointer on every
                // read.
                return new Vector3d(pNative);
            }
            set
            {
                mg.astgeomPolyline3d_setNormal(m_pNative, value.Native);
            }
        }
        unsafe public eValidity Validity
        {
            set
            {
                // The cast keeps the numeric value, so both enums must keep the same numbers. For
                // example, Ok (0x3) maps to 0x3 on the native side.
                mg.astgeomPolyline3d_setValidity(m_pNative, (AstGeomPolyline3d.eValidity)value);
            }
            get
            {
                return (eValidity)mg.astgeomPolyline3d_getValidity(m_pNative);
            }
        }

        unsafe public int VertexCount
        {
            get
            {
                return mg.astgeomPolyline3d_getVertexCount(m_pNative);
            }
        }

        unsafe public Point3d[] Vertices
        {
            get
            {
                // Builds a fresh managed Point3d array from the native vertex list on each read.
                return GeInteropServices.MgdPointArray(mg.astgeomPolyline3d_getVertices(m_pNative));
            }

        }
        unsafe public VertexInfo[] VertexInformation
        {
            get
            {
                // Like Vertices, this converts the native vertex info into a new managed array on
                // every call.
                return GeInteropServices.MgdVertexArray(mg.astgeomPolyline3d_getVertexInfo(m_pNative));
            }

        }

        unsafe public AstGeomPolyline3d* Native
        {
            get { return m_pNative; }
            // The setter does not replace m_pNative; it passes value to the native assign
            // function, so this wrapper keeps its own native object.
            set { mg.astgeomPolyline3d_assign(m_pNative, value); }
        }
        
        /// <summary> 
        /// The Finalize() method is called automatically when an object is destroyed.
        /// </summary>
        unsafe ~Polyline3d()
        {
            // Finalizer path: disposing is false, so Release is called directly rather than
            // through Destroy.
            Dispose(false);
        }

        /// <summary>
        /// The Dispose(True) method is used when the object is explicitly disposed in memory before it is automatically destroyed. 
        /// The Dispose(False) method is used when the object is destroyed. 
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                Release();
            }
        }

        /// <summary>
        /// The Dispose() method is used to explicitly dispose of the object in memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppresses the finalizer so Release does not run a second time after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The values are bit flags: Ok (0x3) is NormalOk (0x1) combined with Valid (0x2), and
        /// SelfIntersecting with LessVertices gives 0xC.
        /// </summary>
        public enum eValidity
        {
            Unknown = 0,
            NormalOk = 0x1,
            Valid = 0x2,
            Ok = 0x3,
            SelfIntersecting = 0x4,
            LessVertices = 0x8
        }

    }
}
