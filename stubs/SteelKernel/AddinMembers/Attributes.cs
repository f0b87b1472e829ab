// Stand-in for the steel kernel's attribute statuses (whether the user may change an attribute of an object).
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>The attributes of model objects whose status the kernel keeps.</summary>
    public enum eObjectsAttribute
    {
        kAnchorLength,
        kAnchorOrientation,
        kAs_Member_Assembly_1,
        kAssemblyType,
        kCoating,
        kConstructionItem,
        kContourGap,
        kContourRadius,
        kCopeAngle,
        kCopeMilledDepth,
        kCopeMilledLength,
        kCopeOutCut,
        kCopeRadius,
        kCopeType,
        kDimension1,
        kDimension2,
        kDimension3,
        kDimension4,
        kDimension5,
        kDimension6,
        kExtraLength,
        kGrade,
        kHoleDirection,
        kHoleLength,
        kHoleNut,
        kHoleNutSquare,
        kHolePosition,
        kHoleSize,
        kHoleTolerance,
        kHoleType,
        kInverted,
        kLengthX,
        kLengthY,
        kNotchGap,
        kNotchRadius,
        kNotchZClip,
        kPreloaded,
        kRole,
        kShortenBoth,
        kShortenEnd,
        kShortenStart,
        kSize,
        kSpacingX,
        kSpacingY,
        kWeldAngle,
        kWeldAxisOffset,
        kWeldDiameter,
        kWeldGap,
        kWeldHeight,
        kWeldLHSpacing,
        kWeldLength,
        kWeldPitch,
        kWeldPrepAngle,
        kWeldPrepDepth,
        kWeldPrepFlat,
        kWeldRadius,
        kWeldSquare,
        kWeldThickness,
        kWeldType,
        kWeldUpType,
        kWeldWallThickness,
        kWeldWidth
    }
}

public static unsafe class AttributeMembers
{
    extension(ActiveConstructionElement ace)
    {
        /// <summary>1 when the attribute may be changed (the status stored for it, editable when none is).</summary>
        public int getAttributeStatus(Autodesk.AdvanceSteel.Modelling.eObjectsAttribute attribute)
        {
            return Kernel.R(Kernel.Get(ace.GetFilerObject(), "AttributeStatus", Kernel.V(attribute)), 1);
        }
    }
}
