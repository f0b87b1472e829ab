/*
 * Wraps three levels of native bolt pattern, BoltPattern, ScrewBoltPattern and AnchorPattern, each
 * adding properties that forward to native calls through the inherited m_pFilerObject pointer. A
 * getter copies that pointer into a local and calls native code only when it is non-null;
 * otherwise it returns a fixed default: -1 for counts, 0 for doubles, false for flags, and the
 * member cast from 0 for enums. Setters and Set methods do nothing on a null pointer, so writes to
 * a detached pattern are lost without an error. Type, IsKindOf and Accept are overridden at all
 * three levels.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>
    /// Base wrapper for native bolt patterns; every accessor checks m_pFilerObject first and falls
    /// back to a default when the native object is absent.
    /// </summary>
    public class BoltPattern : AtomicElement
    {
        /// <summary>
        /// An object created as AnchorPattern reports kAnchorPattern from Type, while
        /// IsKindOf(kBoltPattern) is still true for it, so use IsKindOf when a family check is
        /// wanted.
        /// </summary>
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBoltPattern;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Checks climb from the most derived class. AnchorPattern.IsKindOf(kBoltPattern) fails
            // the AnchorPattern and ScrewBoltPattern tests and then matches here, returning true.
            // Unmatched values go on up the AtomicElement side.
            if (objType == FilerObject.eObjectType.kBoltPattern)
                return true;

            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Both constructors are protected, so a BoltPattern exists only as part of a subclass; the
        /// native pointer goes to the base constructor unchanged.
        /// </summary>
        protected unsafe BoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        protected BoltPattern()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
        }

        public unsafe int NumberOfScrews
        {
            get {
                // -1 is returned when there is no native object, so callers can tell that apart
                // from a real count of zero.
                int returnValue = -1;
                // The field is read once into h, so the null test and the native call use the same
                // pointer value.
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // The pointer cast to the native BoltPattern type is not checked; it depends
                    // on the wrapped object really being a bolt pattern.
                    returnValue = (int)Module1.dwc((ASObjectsAPI.BoltPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        public unsafe bool IsInverted
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ASObjectsAPI.FilerObject* h;
                // With no native object this reads false, the same as a pattern that is not
                // inverted.
                bool returnValue = false;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (bool)Module1.dwb((ASObjectsAPI.BoltPattern*)h);
                }
                ;
                return returnValue;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                // With no native object the assignment is dropped, so setting true and then
                // reading gives false.
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dwa((ASObjectsAPI.BoltPattern*)h, (bool)value);
                }
            }
        }

        #region CPP_CONSTRUCT_OBJECTS
        public override void Accept(IVisitor visitor)
        { visitor.visit_BoltPattern(this); }
        #endregion


        /// <summary>
        /// The chain runs from AnchorPattern to ScrewBoltPattern to this method, each level passing
        /// the same disposing flag to its base.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Any native cleanup for this level runs before the base releases the shared
                    // native pointer.
                    CppDestroy();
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
    };  // ~BoltPattern

    /// <summary>
    /// Native screw bolt pattern; the doubles read 0 when the native object is missing, which
    /// cannot be told apart from a stored 0.
    /// </summary>
    public partial class ScrewBoltPattern : BoltPattern
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kScrewBoltPattern;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Matches kScrewBoltPattern here; kBoltPattern and anything above it are left to
            // BoltPattern.IsKindOf.
            if (objType == FilerObject.eObjectType.kScrewBoltPattern)
                return true;

            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Protected; AnchorPattern reaches it through its own base call.
        /// </summary>
        protected unsafe ScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        protected ScrewBoltPattern()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
        }

        public unsafe double ScrewDiameter
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.emx((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // The value goes to native code as given, with no range check here, so a
                    // negative diameter is passed on unchanged.
                    Module1.emw((ASObjectsAPI.ScrewBoltPattern*)h, (double)value);
                }
            }
        }

        public unsafe bool IgnoreMaxGap
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ASObjectsAPI.FilerObject* h;
                // IgnoreMaxGap reads false both when the flag is cleared and when there is no
                // native object.
                bool returnValue = false;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (bool)Module1.emv((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                ;
                return returnValue;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.emu((ASObjectsAPI.ScrewBoltPattern*)h, (bool)value);
                }
            }
        }

        public unsafe double BindingLength
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.emt((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.ems((ASObjectsAPI.ScrewBoltPattern*)h, (double)value);
                }
            }
        }

        /// <summary>
        /// Read and written through its own pair of native calls, apart from BindingLength; this
        /// wrapper never adds the two together.
        /// </summary>
        public unsafe double BindingLengthAddition
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.emr((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.emq((ASObjectsAPI.ScrewBoltPattern*)h, (double)value);
                }
            }
        }

        public unsafe double HoleTolerance
        {
            // Reads the pattern's own tolerance, the value that both the property setter and
            // setHoleTolerance write.
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.emp((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                ;
                return returnValue;
            }
            // The property setter changes only the pattern's own tolerance; it passes false, so
            // holes already made are not updated.
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.emo((ASObjectsAPI.ScrewBoltPattern*)h, (double)value, (bool)false);
                }
            }
        }

        /// <summary>
        /// Pass true for bForwardToAllHoles to push the tolerance to every hole of the pattern as
        /// well.
        /// </summary>
        public unsafe void setHoleTolerance(double dTol, [MarshalAs(UnmanagedType.U1)] bool bForwardToAllHoles)
        {
            // Shares its native call with the HoleTolerance setter, so HoleTolerance = x does the
            // same as setHoleTolerance(x, false).
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.emo((ASObjectsAPI.ScrewBoltPattern*)h, dTol, (bool)bForwardToAllHoles);
            }
        }

        /// <summary>
        /// Nothing is cached; every read asks native code again and every write goes straight to
        /// it.
        /// </summary>
        public unsafe AtomicElement.eAssemblyLocation AssemblyLocation
        {
            get {
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    nRes = (int)Module1.emh((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                // With no native object nRes stays 0, so the value cast from 0 is returned rather
                // than an error.
                return (AtomicElement.eAssemblyLocation)nRes;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // The enum is passed as its plain integer, so its numeric values must match
                    // the native ones.
                    Module1.emg((ASObjectsAPI.ScrewBoltPattern*)h, (int)value);
                }
            }
        }

        /// <summary>
        /// Read-only: the pattern's type comes from native code, and this class offers no setter
        /// for it.
        /// </summary>
        public unsafe ScrewBoltPattern.eScrewBoltType ScrewBoltType
        {
            get {
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    nRes = (int)Module1.eme((ASObjectsAPI.ScrewBoltPattern*)h);
                }
                // The native integer is cast without range checking; an unknown native value
                // becomes an unnamed enum value.
                return (ScrewBoltPattern.eScrewBoltType)nRes;
            }
        }

        /// <summary>
        /// The t and k names are aliases with equal values, so tCircle and kCircularPattern are
        /// both 3 and cannot both appear as case labels in one switch.
        /// </summary>
        public enum eScrewBoltType
        {/* Native values without changes */
            tFinitRect = 0,
            tInfinitRect = 1,
            tInfinitMid = 2,
            tCircle = 3,
            tAnchor = 4,
            kRectangularNoAngle = tFinitRect,
            kRectangularAngle = tInfinitRect,
            kRectangularOnEdge = tInfinitMid,
            kCircularPattern = tCircle,
            kAnchor = tAnchor
        }

        #region CPP_CONSTRUCT_OBJECTS
        /// <summary>
        /// Overrides BoltPattern.Accept, so a ScrewBoltPattern held in a BoltPattern variable still
        /// reaches visit_ScrewBoltPattern.
        /// </summary>
        public override void Accept(IVisitor visitor)
        { visitor.visit_ScrewBoltPattern(this); }
        #endregion


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // With disposing false only the base runs, so this level's CppDestroy is reached only
            // from an explicit dispose.
            if (disposing)
            {
                try
                {
                    CppDestroy();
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
    };  // ~ScrewBoltPattern

    /// <summary>
    /// Anchor pattern wrapper; adds grid counts, spacing, arranger sizes and anchor geometry on top
    /// of the screw bolt pattern.
    /// </summary>
    public partial class AnchorPattern : ScrewBoltPattern
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kAnchorPattern;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == FilerObject.eObjectType.kAnchorPattern)
                return true;

            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Internal, unlike the protected constructors of the two base classes, so code in this
        /// assembly can wrap a native anchor pattern directly.
        /// </summary>
        internal unsafe AnchorPattern(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        /// <summary>
        /// Calls the protected parameterless base constructor explicitly; no native pointer is
        /// passed.
        /// </summary>
        internal AnchorPattern() : base()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
        }

        public unsafe int Nx
        {
            get {
                // -1 signals a missing native object, as in the base NumberOfScrews.
                int returnValue = -1;
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (int)Module1.dnr((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            // The count goes to native code as given; zero or a negative value is not rejected
            // here.
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dnq((ASObjectsAPI.AnchorPattern*)h, (int)value);
                }
            }
        }

        public unsafe int Ny
        {
            get {
                // Nx and Ny both read -1 without a native object, so code multiplying them gets 1
                // rather than 0 in that case.
                int returnValue = -1;
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (int)Module1.dnp((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dno((ASObjectsAPI.AnchorPattern*)h, (int)value);
                }
            }
        }

        /// <summary>
        /// No setter; the SetArrangerLength overloads below take a value, with or without a
        /// direction, instead.
        /// </summary>
        public unsafe double Length
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dnn((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        /// <summary>
        /// nDirection is passed through to native code unchanged; its meaning is defined there.
        /// </summary>
        public unsafe void SetArrangerLength(double dVal, int nDirection)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                // Both overloads call the same native function name, and the argument count picks
                // which native overload runs.
                Module1.dnm((ASObjectsAPI.AnchorPattern*)h, (double)dVal, (int)nDirection);
            }
        }

        /// <summary>
        /// Without a direction the native overload picks how the length is applied.
        /// </summary>
        public unsafe void SetArrangerLength(double dVal)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.dnm((ASObjectsAPI.AnchorPattern*)h, (double)dVal);
            }
        }

        /// <summary>
        /// No setter; the SetArrangerHeight pair mirrors SetArrangerLength through its own native
        /// call.
        /// </summary>
        public unsafe double Height
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dnl((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        public unsafe void SetArrangerHeight(double dVal, int nDirection)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.dnk((ASObjectsAPI.AnchorPattern*)h, (double)dVal, (int)nDirection);
            }
        }

        public unsafe void SetArrangerHeight(double dVal)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.dnk((ASObjectsAPI.AnchorPattern*)h, (double)dVal);
            }
        }

        /// <summary>
        /// Dx and Dy are separate values with separate native calls; setting one does not touch the
        /// other in this wrapper.
        /// </summary>
        public unsafe double Dx
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dnj((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dni((ASObjectsAPI.AnchorPattern*)h, (double)value);
                }
            }
        }

        public unsafe double Dy
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dnh((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dng((ASObjectsAPI.AnchorPattern*)h, (double)value);
                }
            }
        }

        /// <summary>
        /// This hides BoltPattern.NumberOfScrews and calls a different native accessor, and unlike
        /// the base it is settable.
        /// </summary>
        public unsafe int NumberOfScrews
        {
            // Because the property hides rather than overrides, this getter runs only through a
            // variable typed AnchorPattern; through a BoltPattern reference the base getter is
            // called instead.
            get {
                int returnValue = -1;
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (int)Module1.dne((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dnf((ASObjectsAPI.AnchorPattern*)h, (int)value);
                }
            }
        }

        /// <summary>
        /// Same native call as the NumberOfScrews setter.
        /// </summary>
        public unsafe void SetNumberOfScrews(int nVal)
        {
            ASObjectsAPI.FilerObject* h = m_pFilerObject;
            if (h != null)
            {
                Module1.dnf((ASObjectsAPI.AnchorPattern*)h, (int)nVal);
            }
        }

        public unsafe double Radius
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dnc((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dnb((ASObjectsAPI.AnchorPattern*)h, (double)value);
                }
            }
        }

        /// <summary>
        /// Like Length and Height, ThreadLength and AnchorUnfoldedLength are read-only and return 0
        /// without a native object.
        /// </summary>
        public unsafe double ThreadLength
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dmw((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        public unsafe double AnchorUnfoldedLength
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dmv((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        /// <summary>
        /// The anchor and orientation enums are cast to and from native integers, so their numbers
        /// must not be changed.
        /// </summary>
        public enum eAnchorType
        {
            kNormal = 0,
            kHeaded = 1,
            kThreaded = 2,
            kHooked = 3,
            kJ = 4
        }

        /// <summary>
        /// kPattern has no explicit value, so it takes 7, one more than kOutsideRotated.
        /// </summary>
        public enum eOrientationType
        {
            kNormalOrientation = 0,
            kDiagonalInside = 1,
            kDiagonalOutside = 2,
            kAllOutside = 3,
            kAllInside = 4,
            kInsideRotated = 5,
            kOutsideRotated = 6,
            kPattern
        }

        public enum eBoundedSide
        {
            kUndefinedBounding = 0,
            kAll = 1,
            kLowerLeft = 2,
            /// <summary>
            /// kRight follows kLowerLeft, so it equals 3.
            /// </summary>
            kRight
        }

        public unsafe AnchorPattern.eOrientationType OrientationType
        {
            get {
                // A missing native object reads as kNormalOrientation, the member with value 0.
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    nRes = (int)Module1.dmu((ASObjectsAPI.AnchorPattern*)h);
                }
                return (AnchorPattern.eOrientationType)nRes;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // The value is cast to the native enum by number, so the managed and native
                    // members have to stay aligned.
                    Module1.dmt((ASObjectsAPI.AnchorPattern*)h, (ASObjectsAPI.AnchorPattern.eOrientationType)value);
                }
            }
        }

        /// <summary>
        /// Wx and Wy form a pair like Dx and Dy, each with its own native getter and setter and a
        /// default of 0.
        /// </summary>
        public unsafe double Wx
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dms((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dmr((ASObjectsAPI.AnchorPattern*)h, (double)value);
                }
            }
        }

        public unsafe double Wy
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dmq((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    Module1.dmp((ASObjectsAPI.AnchorPattern*)h, (double)value);
                }
            }
        }

        public unsafe AnchorPattern.eBoundedSide BoundedSide
        {
            get {
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    nRes = (int)Module1.dmn((ASObjectsAPI.AnchorPattern*)h);
                }
                // With no native object this returns kUndefinedBounding, since nRes stays 0.
                return (AnchorPattern.eBoundedSide)nRes;
            }
            set {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // Cast by number to the native enum, as OrientationType is, so kRight is sent
                    // as 3.
                    Module1.dmm((ASObjectsAPI.AnchorPattern*)h, (ASObjectsAPI.AnchorPattern.eBoundedSide)value);
                }
            }
        }

        /// <summary>
        /// The enum comes from the Arrangement namespace, so these values follow
        /// Arranger.eArrangerType rather than an enum of this class.
        /// </summary>
        public unsafe Arrangement.Arranger.eArrangerType ArrangerType
        {
            get
            {
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // A missing native object yields the arranger type whose value is 0.
                    nRes = (int)Module1.dml((ASObjectsAPI.AnchorPattern*)h);
                }
                return (Arrangement.Arranger.eArrangerType)nRes;
            }
            set
            {
                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    // The managed arranger type is cast by number to the native one; a number with
                    // no native member is passed on unchanged.
                    Module1.dmk((ASObjectsAPI.AnchorPattern*)h, (ASObjectsAPI.Arranger.eArrangerType)value);
                }
            }
        }

        public unsafe AnchorPattern.eAnchorType AnchorType
        {
            get {
                int nRes = 0;

                ASObjectsAPI.FilerObject* h = m_pFilerObject;
                if (h != null)
                {
                    nRes = (int)Module1.dmj((ASObjectsAPI.AnchorPattern*)h);
                }
                // Read-only; with no native object it returns kNormal, and an unknown native
                // number becomes an unnamed eAnchorType value.
                return (AnchorPattern.eAnchorType)nRes;
            }
        }

        /// <summary>
        /// Read-only, as is MaxBottomDiameter; both return 0 when there is no native object.
        /// </summary>
        public unsafe double MaxTopDiameter
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dmi((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        public unsafe double MaxBottomDiameter
        {
            get {
                ASObjectsAPI.FilerObject* h;
                double returnValue = (double)0;
                h = m_pFilerObject;
                if (h != null)
                {
                    returnValue = (double)Module1.dmh((ASObjectsAPI.AnchorPattern*)h);
                }
                ;
                return returnValue;
            }
        }

        #region CPP_CONSTRUCT_OBJECTS
        /// <summary>
        /// An anchor pattern seen through a ScrewBoltPattern or BoltPattern variable still
        /// dispatches to visit_AnchorPattern.
        /// </summary>
        public override void Accept(IVisitor visitor)
        { visitor.visit_AnchorPattern(this); }
        #endregion


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // This level calls no CppDestroy; the try block is empty, so disposal moves straight
            // on to ScrewBoltPattern.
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
    };  // ~AnchorPattern
}
