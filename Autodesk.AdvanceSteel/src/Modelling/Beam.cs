/*
 * Wraps a native beam and exposes its weights, paint area, lengths, system-line end points,
 * section offsets, reference axis, rotation angle, shrink value and deviation. Nearly every
 * native-backed member casts m_pFilerObject to the native Beam type and calls Module1 only when
 * that pointer is non-null. Otherwise getters return a fixed fallback and setters do nothing. The
 * exception is the Offsets getter, which hands off to StoredOffsets. Short overloads of GetLength,
 * GetPointAtStart, GetPointAtEnd, GetLengthOffset and GetSystemlineCurve fill in default arguments
 * and forward to their fuller forms. Managed enums are cast one-to-one to the native Beam enums,
 * so their numbering must stay aligned.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class Beam : MainAlias
    {
        /// <summary>
        /// The numeric values are passed to native code, so members must not be reordered.
        /// </summary>
        public enum eEnd
        {
            /// <summary>
            /// The values are kMid 0, kStart 1, kEnd 2 and kNoEnd 3, and the three aliases reuse
            /// them. For example, kEndAtStart equals kStart, so one switch cannot list both as
            /// separate cases.
            /// </summary>
            kMid,
            kStart,
            kEnd,
            kNoEnd,
            kEndAtStart = kStart,
            kEndAtEnd = kEnd,
            kEndUndefined = kNoEnd
        }

        public enum eGeomId
        {
            /// <summary>
            /// kCountGId is 2, equal to the number of members declared before it.
            /// </summary>
            kStartGId,
            kEndGId,
            kCountGId
        }

        /// <summary>
        /// kUpperWeb, kSysWeb and kLowerWeb sit at 101, 104 and 107, which is 100 plus kUpperSys,
        /// kSysSys and kLowerSys.
        /// </summary>
        public enum eRefAxis
        {
            /// <summary>
            /// The first nine members run 0..8 in rows (upper, mid, lower) of three columns (left,
            /// sys, right), so row*3+column gives the value. For example, kMidRight is 1*3+2 = 5,
            /// and kContourCenter follows at 9.
            /// </summary>
            kUpperLeft,
            kUpperSys,
            kUpperRight,
            kMidLeft,
            kSysSys,
            kMidRight,
            kLowerLeft,
            kLowerSys,
            kLowerRight,
            kContourCenter,
            kUpperWeb = 101,
            kSysWeb = 104,
            kLowerWeb = 107
        }

        /// <summary>
        /// kUpper starts at 1, so kLower is 2 and 0 is not a member.
        /// </summary>
        public enum eSide
        {
            kUpper = 1,
            kLower
        }

        public enum eTag
        {
            /// <summary>
            /// Values 0..2 are cast directly to the native Beam.eTag in SetUpDownTag and
            /// GetTaggedUpDown.
            /// </summary>
            kThisSide,
            kOtherSide,
            kOrigin
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Only an exact kBeam match answers here; other kinds fall through to MainAlias and
            // then AtomicElement.
            if (objType == FilerObject.eObjectType.kBeam)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        protected unsafe Beam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected Beam()
        {
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Returns 0.0 when the wrapper is detached, the same as an unpainted or zero area.
        /// </summary>
        public unsafe double GetPaintArea()
        {
            double result = 0.0;
            if (m_pFilerObject != null)
            {
                result = Module1.dvu((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
            }
            return result;
        }

        /// <summary>
        /// The code parameter goes to native code unchecked; a detached wrapper returns 0.
        /// </summary>
        public unsafe double GetWeight(int code)
        {
            double result = 0.0;
            if (m_pFilerObject != null)
            {
                result = Module1.dvt((ASObjectsAPI.Beam*)(void*)m_pFilerObject, code);
            }
            return result;
        }

        /// <summary>
        /// Reads from its own native call, separate from GetWeight, and gives 0.0 when detached.
        /// </summary>
        public unsafe double GetWeightPerMeter()
        {
            double result = 0.0;
            if (m_pFilerObject != null)
            {
                result = Module1.dvs((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
            }
            return result;
        }

        /// <summary>
        /// Returns the native result code, or 0 when the wrapper is detached.
        /// </summary>
        public unsafe int SetXRotation(double angle)
        {
            int result = 0;
            if (m_pFilerObject != null)
            {
                // The angle is passed on unchanged, with no unit conversion or range check in this
                // wrapper.
                result = Module1.dvr((ASObjectsAPI.Beam*)(void*)m_pFilerObject, angle);
            }
            return result;
        }

        /// <summary>
        /// Sends the point and the tag to native code in one call. A detached wrapper ignores the
        /// request with no result to check.
        /// </summary>
        public unsafe void SetUpDownTag(Point3d pPnt, eTag tag)
        {
            if (m_pFilerObject != null)
            {
                Module1.dvq((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (AstGeomPoint3d*)(void*)pPnt.Native, (ASObjectsAPI.Beam.eTag)tag);
            }
        }

        public unsafe eSide GetTaggedUpDown(eTag tag)
        {
            // Defaults to 1 (kUpper) when detached, so a detached beam looks like an upper-tagged
            // beam.
            int result = 1;
            if (m_pFilerObject != null)
            {
                // The native side value is cast to eSide unchecked, so a native 0 would give a
                // value that is not an eSide member.
                result = (int)Module1.dvp((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (ASObjectsAPI.Beam.eTag)tag);
            }
            return (eSide)result;
        }

        public double GetLength()
        {
            // The parameterless overload always measures in the kNormal body context.
            return GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kNormal);
        }

        /// <summary>
        /// Read-only, and fed by a different native call than GetLength, which takes a body
        /// context. Returns 0.0 when detached.
        /// </summary>
        public unsafe double SysLength
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.dvf((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return result;
            }
        }

        public Point3d GetPointAtStart()
        {
            // The zero-argument forms pass 0.0 to the overloads that take a double.
            return GetPointAtStart(0.0);
        }

        /// <summary>
        /// Mirrors GetPointAtStart: the zero-argument form passes 0.0 to the overload that takes a
        /// double.
        /// </summary>
        public Point3d GetPointAtEnd()
        {
            return GetPointAtEnd(0.0);
        }

        /// <summary>
        /// The offsets of the beam's section from its system line.
        /// </summary>
        public unsafe Vector2d Offsets
        {
            // The getter does no detached check of its own here and leaves that to StoredOffsets.
            // The setter checks m_pFilerObject and drops the write when it is null.
            get => StoredOffsets();
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.duz((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (AstGeomVector2d*)(void*)value.Native);
                }
            }
        }

        public unsafe eRefAxis RefAxis
        {
            get
            {
                // Defaults to 4, which is kSysSys, when detached.
                int result = 4;
                if (m_pFilerObject != null)
                {
                    result = (int)Module1.dut((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return (eRefAxis)result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    // The value is cast straight to the native enum, so the web members 101, 104
                    // and 107 pass through unchanged.
                    Module1.duu((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (ASObjectsAPI.Beam.eRefAxis)value);
                }
            }
        }

        /// <summary>
        /// The getter and setter use separate native calls. Reads give 0.0 when detached, and
        /// writes are dropped.
        /// </summary>
        public unsafe double Angle
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.duw((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.duv((ASObjectsAPI.Beam*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Read-only, with 0.0 when detached; nothing in this wrapper sets it.
        /// </summary>
        public unsafe double ShrinkValue
        {
            get
            {
                double result = 0.0;
                if (m_pFilerObject != null)
                {
                    result = Module1.duf((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return result;
            }
        }

        /// <summary>
        /// Like GetLength, this measures in the kNormal body context when none is given.
        /// </summary>
        public void GetLengthOffset(out double dStart, out double dEnd)
        {
            GetLengthOffset(out dStart, out dEnd, Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kNormal);
        }

        /// <summary>
        /// Both offsets are passed in a single native call.
        /// </summary>
        public unsafe void SetLengthOffset(double dStart, double dEnd)
        {
            if (m_pFilerObject != null)
            {
                Module1.dur((ASObjectsAPI.Beam*)(void*)m_pFilerObject, dStart, dEnd);
            }
        }

        /// <summary>
        /// Reads false when detached, which is also the unmirrored answer. Writes to a detached
        /// wrapper are dropped.
        /// </summary>
        public unsafe bool CrossSectionMirrored
        {
            get
            {
                bool result = false;
                if (m_pFilerObject != null)
                {
                    result = Module1.duq((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.dup((ASObjectsAPI.Beam*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Returns false both on native failure and when detached.
        /// </summary>
        public unsafe bool SetSysStart(Point3d ptStart)
        {
            bool result = false;
            if (m_pFilerObject != null)
            {
                result = Module1.duo((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (AstGeomPoint3d*)(void*)ptStart.Native);
            }
            return result;
        }

        /// <summary>
        /// Works like SetSysStart: false both on native failure and when the wrapper is detached.
        /// </summary>
        public unsafe bool SetSysEnd(Point3d ptEnd)
        {
            bool result = false;
            if (m_pFilerObject != null)
            {
                result = Module1.dun((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (AstGeomPoint3d*)(void*)ptEnd.Native);
            }
            return result;
        }

        public unsafe void SetStartEndPoints(Point3d ptStart, Point3d ptEnd)
        {
            if (m_pFilerObject != null)
            {
                // Both points go to native code in one call, so the ends are not set one after the
                // other.
                Module1.dum((ASObjectsAPI.Beam*)(void*)m_pFilerObject, (AstGeomPoint3d*)(void*)ptStart.Native, (AstGeomPoint3d*)(void*)ptEnd.Native);
            }
        }

        public unsafe double Deviation
        {
            get
            {
                // Returns straight from inside the branch instead of through a result variable,
                // with the same outcome: 0.0 when detached.
                if (m_pFilerObject != null)
                {
                    return Module1.dul((ASObjectsAPI.Beam*)(void*)m_pFilerObject);
                }
                return 0.0;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.duk((ASObjectsAPI.Beam*)(void*)m_pFilerObject, value);
                }
            }
        }

        public void GetSystemlineCurve(out Curve3d sysCurve)
        {
            // The defaults are bInWCS = false and true for the third argument.
            GetSystemlineCurve(out sysCurve, false, true);
        }

        public void GetSystemlineCurve(out Curve3d sysCurve, bool bInWCS)
        {
            // Keeps the third argument at true and lets only bInWCS vary.
            GetSystemlineCurve(out sysCurve, bInWCS, true);
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_Beam((Beam)this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // With disposing true, base.Dispose(true) runs in finally even if Destroy throws. With
            // false, only base.Dispose(false) runs.
            if (disposing)
            {
                try
                {
                    Destroy();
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
