using System;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenstions of <see cref="ProfileShapeType"/> enum.
    /// </summary>
    public static class ProfileShapeTypeExtensions
    {
        /// <summary>
        /// Map foreign profile shape id to <see cref="ProfileShapeType"/>.
        /// </summary>
        /// <param name="foreignProfileTypeId">Foreign profile shape id.</param>
        /// <returns>Profile shape type.</returns>
        public static ProfileShapeType GetProfileTypeByForeignId(string foreignProfileTypeId)
        {
            if (foreignProfileTypeId == null)
            {
                throw new ArgumentNullException("Profile type is null.");
            }

            // Lookup ignores case and surrounding spaces, so " hsspipe " matches. Case labels must
            // stay upper-case.
            var normalized = foreignProfileTypeId.Trim().ToUpperInvariant();
            switch (normalized)
            {
                case "HSSPIPE":
                    return ProfileShapeType.Pipe;
                case "HSSSQUARE":
                    return ProfileShapeType.SquareHollow;
                case "HSSRECT":
                    return ProfileShapeType.Rectangular;
                case "ANGLE":
                    return ProfileShapeType.L;
                case "BAR":
                    return ProfileShapeType.Bar;
                case "SQUARE-BAR":
                    return ProfileShapeType.SquareBar;
                // Both CHANNEL and "UP (U)" map to U.
                case "CHANNEL":
                    return ProfileShapeType.U;
                case "I-SHAPE":
                    return ProfileShapeType.I;
                case "UP (U)":
                    return ProfileShapeType.U;
                case "Z-SHAPE":
                    return ProfileShapeType.Z;
                case "TEE":
                    return ProfileShapeType.T;
                case "CROSSBEAM":
                    return ProfileShapeType.CrossBeam;
                case "DOUBLE-BAR":
                    return ProfileShapeType.DoubleBar;
                // Bare HSS maps to Cylinder, while HSSPIPE maps to Pipe.
                case "HSS":
                    return ProfileShapeType.Cylinder;
                // Unlisted ids throw NotImplementedException; they never map to Unknown.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Should welding circle be visible for the profile type.
        /// </summary>
        /// <returns>True if visible.</returns>
        public static bool IsWeldCirclePresent(this ProfileShapeType type)
        {
            // Open flanged sections (T, U, I, Z, CrossBeam) return false. Closed, solid and L
            // sections return true. Unknown and unlisted values return false.
            switch (type)
            {
                case ProfileShapeType.Unknown:
                    return false;
                case ProfileShapeType.T:
                    return false;
                case ProfileShapeType.U:
                    return false;
                case ProfileShapeType.CrossBeam:
                    return false;
                case ProfileShapeType.I:
                    return false;
                case ProfileShapeType.Cylinder:
                    return true;
                case ProfileShapeType.Bar:
                    return true;
                case ProfileShapeType.L:
                    return true;
                case ProfileShapeType.Rectangular:
                    return true;
                case ProfileShapeType.Pipe:
                    return true;
                case ProfileShapeType.SquareBar:
                    return true;
                case ProfileShapeType.SquareHollow:
                    return true;
                case ProfileShapeType.Z:
                    return false;
                case ProfileShapeType.DoubleBar:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Show weld triangle only above the profile line.
        /// </summary>
        /// <returns>True if triangle should be above.</returns>
        public static bool IsWeldTriangleAboveLineOnly(this ProfileShapeType type)
        {
            // Gives the same result as IsWeldCirclePresent for every listed type.
            switch (type)
            {
                case ProfileShapeType.Unknown:
                    return false;
                case ProfileShapeType.Cylinder:
                    return true;
                case ProfileShapeType.Bar:
                    return true;
                case ProfileShapeType.I:
                    return false;
                case ProfileShapeType.L:
                    return true;
                case ProfileShapeType.Rectangular:
                    return true;
                case ProfileShapeType.Pipe:
                    return true;
                case ProfileShapeType.SquareBar:
                    return true;
                case ProfileShapeType.SquareHollow:
                    return true;
                case ProfileShapeType.T:
                    return false;
                case ProfileShapeType.U:
                    return false;
                case ProfileShapeType.Z:
                    return false;
                case ProfileShapeType.DoubleBar:
                    return true;
                case ProfileShapeType.CrossBeam:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Whether this profile type has width property.
        /// </summary>
        /// <param name="profileType">Profile type.</param>
        /// <returns>True when profile type has width.</returns>
        public static bool HasWidth(this ProfileShapeType profileType)
        {
            // True for every value, including Unknown. The argument is not read.
            return true;
        }

        /// <summary>
        /// Whether this profile type has height property.
        /// </summary>
        /// <param name="profileType">Profile type.</param>
        /// <returns>True when profile type has height.</returns>
        public static bool HasHeight(this ProfileShapeType profileType)
        {
            // True for every value, including Unknown. The argument is not read.
            return true;
        }

        /// <summary>
        /// Whether this profile type has recommended thickness property.
        /// </summary>
        /// <param name="profileType">Profile type.</param>
        /// <returns>True when profile type has thickness.</returns>
        public static bool HasThickness(this ProfileShapeType profileType)
        {
            // Bar, SquareBar, Cylinder, Unknown and unlisted values return false.
            switch (profileType)
            {
                case ProfileShapeType.L:
                case ProfileShapeType.Pipe:
                case ProfileShapeType.I:
                case ProfileShapeType.Rectangular:
                case ProfileShapeType.U:
                case ProfileShapeType.T:
                case ProfileShapeType.SquareHollow:
                case ProfileShapeType.Z:
                case ProfileShapeType.DoubleBar:
                case ProfileShapeType.CrossBeam:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Whether this profile type has recommended flange thickness property.
        /// </summary>
        /// <param name="profileType">Profile type.</param>
        /// <returns>True when profile type has flange thickness.</returns>
        public static bool HasFlangeThickness(this ProfileShapeType profileType)
        {
            // Every type that returns true here also has thickness according to HasThickness.
            if (profileType == ProfileShapeType.I
                || profileType == ProfileShapeType.U
                || profileType == ProfileShapeType.Z
                || profileType == ProfileShapeType.T
                || profileType == ProfileShapeType.CrossBeam)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Square profile type has same width and height.
        /// </summary>
        public static bool IsSquare(this ProfileShapeType profileType)
        {
            // Pipe and Cylinder are not treated as square.
            return profileType == ProfileShapeType.SquareBar || profileType == ProfileShapeType.SquareHollow;
        }

        /// <summary>
        /// Is profile defined as hollow shape with inner thickness.
        /// </summary>
        public static bool IsHollow(this ProfileShapeType profileType)
        {
            // Cylinder is not hollow here, even though the foreign id HSS maps to it. All hollow
            // types also have thickness according to HasThickness.
            return profileType == ProfileShapeType.Rectangular || profileType == ProfileShapeType.Pipe || profileType == ProfileShapeType.SquareHollow;
        }
    }
}
