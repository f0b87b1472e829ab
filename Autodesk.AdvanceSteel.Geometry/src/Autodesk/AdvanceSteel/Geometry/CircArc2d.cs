/*
 * Wraps a native two-dimensional circular arc held in the inherited m_pNative pointer. Every Set
 * overload, property and the Native accessor casts that pointer to AstGeomCircArc2d* and forwards
 * to a Module1 routine, so no arc data is kept on the managed side. The shorter Set overloads fill
 * in fixed defaults and reach the same native routine as the longest one. Each Set returns this so
 * calls can be chained. Getters query the native object on every access, so they reflect the
 * latest Set or Radius assignment.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class CircArc2d : Curve2d
    {
        
        /// <summary>
        /// Type casts the native integer straight to this enum, so member order is the mapping: 0
        /// is FullCircle, 1 SimpleArc, 2 BadArc. Reordering the members would change how native
        /// results are read.
        /// </summary>
        public enum ArcType
        {
            FullCircle,
            SimpleArc,
            BadArc
        }
        /// <summary>
        /// Same as the four-argument overload with dBulgeFlag set to true.
        /// </summary>
        public unsafe CircArc2d Set(Point2d ptStart, Point2d ptEnd, double dBulge)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtStart = ptStart;
            Point2d dPtEnd = ptEnd;
            double dBulge1 = dBulge;
            Module1.oq(astGeomCircArc2dPtr, dPtStart.Native, dPtEnd.Native, dBulge1, true);
            return this;
        }

        /// <summary>
        /// Passes dBulgeFlag through unchanged with both end points and the bulge. The three-point
        /// overload below reaches a different Module1.oq overload, chosen by argument types.
        /// </summary>
        public unsafe CircArc2d Set(Point2d ptStart, Point2d ptEnd, double dBulge, [MarshalAs(UnmanagedType.U1)] bool dBulgeFlag)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtStart = ptStart;
            Point2d dPtEnd = ptEnd;
            double dBulge1 = dBulge;
            Module1.oq(astGeomCircArc2dPtr, dPtStart.Native, dPtEnd.Native, dBulge1, dBulgeFlag);
            return this;
        }

        public unsafe CircArc2d Set(Point2d ptStart, Point2d ptOnArc, Point2d ptEnd)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtStart = ptStart;
            Point2d dPtOnArc = ptOnArc;
            Point2d dPtEnd = ptEnd;
            Module1.oq(astGeomCircArc2dPtr, dPtStart.Native, dPtOnArc.Native, dPtEnd.Native);
            return this;
        }

        /// <summary>
        /// Equivalent to the six-argument overload with vReference set to Vector2d.kXAxis and
        /// bIsClockWise set to false.
        /// </summary>
        public unsafe CircArc2d Set(Point2d ptCenter, double dRadius, double dAng1, double dAng2)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtCtr1 = ptCenter;
            double dRadius1 = dRadius;
            double dAngStart = dAng1;
            double dAngEnd = dAng2;
            Vector2d vRef = Vector2d.kXAxis;
            Module1.oq(astGeomCircArc2dPtr, dPtCtr1.Native, dRadius1, dAngStart, dAngEnd, vRef.Native, false);
            return this;
        }

        /// <summary>
        /// Equivalent to the six-argument overload with bIsClockWise set to false.
        /// </summary>
        public unsafe CircArc2d Set(Point2d ptCenter, double dRadius, double dAng1, double dAng2, Vector2d vReference)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtCtr1 = ptCenter;
            double dRadius1 = dRadius;
            double dAngStart = dAng1;
            double dAngEnd = dAng2;
            Vector2d vReference1 = vReference;
            Module1.oq(astGeomCircArc2dPtr, dPtCtr1.Native, dRadius1, dAngStart, dAngEnd, vReference1.Native, false);
            return this;
        }

        public unsafe CircArc2d Set(Point2d ptCenter, double dRadius, double dAng1, double dAng2, Vector2d vReference, [MarshalAs(UnmanagedType.U1)] bool bIsClockWise)
        {
            AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
            Point2d dPtCtr1 = ptCenter;
            double dRadius1 = dRadius;
            double dAngStart = dAng1;
            double dAngEnd = dAng2;
            Vector2d vReference1 = vReference;
            Module1.oq(astGeomCircArc2dPtr, dPtCtr1.Native, dRadius1, dAngStart, dAngEnd, vReference1.Native, bIsClockWise);
            return this;
        }

        /// <summary>
        /// Each read queries the native arc again and wraps the result in a new Point2d.
        /// </summary>
        public unsafe Point2d Center => new Point2d(Module1.pf((AstGeomCircArc2d*) this.m_pNative));

        public unsafe double Radius
        {
            get => Module1.pe((AstGeomCircArc2d*) this.m_pNative);
            // Writes straight into the native arc with no range check here, so a zero or negative
            // value reaches Module1.pd as given.
            set
            {
                AstGeomCircArc2d* astGeomCircArc2dPtr = (AstGeomCircArc2d*) this.m_pNative;
                double dVal = value;
                Module1.pd(astGeomCircArc2dPtr, dVal);
            }
        }

        public unsafe double StartAngle => Module1.pc((AstGeomCircArc2d*) this.m_pNative);

        public unsafe double EndAngle => Module1.pb((AstGeomCircArc2d*) this.m_pNative);

        public unsafe double IncludedAngle => Module1.ot((AstGeomCircArc2d*) this.m_pNative);

        public unsafe bool IsClockWise
        {
            [return: MarshalAs(UnmanagedType.U1)] get => Module1.pa((AstGeomCircArc2d*) this.m_pNative);
        }

        public unsafe Vector2d StartVector => new Vector2d(Module1.ow((AstGeomCircArc2d*) this.m_pNative));

        /// <summary>
        /// A plain enum cast does not validate, so a native value outside 0..2 yields an unnamed
        /// ArcType value rather than an exception.
        /// </summary>
        public unsafe CircArc2d.ArcType Type => (CircArc2d.ArcType) Module1.os((AstGeomCircArc2d*) this.m_pNative);

        public unsafe AstGeomCircArc2d* Native
        {
            get => (AstGeomCircArc2d*)this.m_pNative;
            // The setter passes the current native pointer and the new value to Module1.op and
            // leaves m_pNative itself unchanged, so the getter still returns the same address
            // afterwards.
            set => Module1.op((AstGeomCircArc2d*) this.m_pNative, value);
        }

        /// <summary>
        /// Both branches forward the disposing flag unchanged to Curve2d.Dispose; this class adds
        /// no cleanup of its own.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
