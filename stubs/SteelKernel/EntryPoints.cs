// Stand-in for the steel kernel's native entry points the managed layer calls (generated from
// the call sites): a setter stores its arguments on the object, the matching getter returns them.
using System;
using System.Collections.Generic;

internal static unsafe partial class Module1
{
    public static int Node__DetectJoint(ASObjectsAPI.Node* a0)
    {
        object[] found = Kernel.Get(a0, "DetectJoint");
        return Kernel.At(found, 0, default(int));
    }

    public static int Node_get_Status(ASObjectsAPI.Node* a0)
    {
        object[] found = Kernel.Get(a0, "Status");
        return Kernel.At(found, 0, default(int));
    }

    public static void Node_set_Status(ASObjectsAPI.Node* a0, ASObjectsAPI.Node.eNodeStatus a1)
    {
        Kernel.Set(a0, "Status", Kernel.V(a1));
    }

    public static double Node_get_FlagPoleLength(ASObjectsAPI.Node* a0)
    {
        object[] found = Kernel.Get(a0, "FlagPoleLength");
        return Kernel.At(found, 0, default(double));
    }

    public static double Node_get_CircleRadius(ASObjectsAPI.Node* a0)
    {
        object[] found = Kernel.Get(a0, "CircleRadius");
        return Kernel.At(found, 0, default(double));
    }

    public static void NodeElemKey_set_ElementIndex(ASObjectsAPI.NodeElemKey* a0, int a1)
    {
        Kernel.Set(a0, "ElementIndex", Kernel.V(a1));
    }

    public static void NodeElemKey_set_ElementEnd(ASObjectsAPI.NodeElemKey* a0, ASObjectsAPI.Node.eNodeElemEnd a1)
    {
        Kernel.Set(a0, "ElementEnd", Kernel.V(a1));
    }

    public static void btl(NativeBlock32* a0)
    {
        Kernel.Set(null, "Release", Kernel.Snap(a0, sizeof(NativeBlock32)));
    }

    public static long eck(ASObjectsAPI.Document* a0)
    {
        object[] found = Kernel.Get(a0, "BuildingManagerObjectIdAsOldId");
        return Kernel.At(found, 0, default(long));
    }

    public static ASObjectsAPI.FilerObject* cyi(ASObjectsAPI.Connection* a0, int a1)
    {
        List<IntPtr> means = ObjectsApiEntry.Means(a0);
        return a1 >= 0 && a1 < means.Count ? (ASObjectsAPI.FilerObject*)means[a1] : null;
    }

    /// <summary>The element (a bolt or weld pattern) joins the connection's means; its connection is this one from now on.</summary>
    public static void cyh(ASObjectsAPI.Connection* a0, ASObjectsAPI.AtomicElement* a1, ASObjectsAPI.AtomicElement.eAssemblyLocation a2)
    {
        List<IntPtr> means = ObjectsApiEntry.Means(a0);
        if (!means.Contains((IntPtr)a1))
            Kernel.Set(a0, "Means", new List<IntPtr>(means) { (IntPtr)a1 });
        Kernel.Set(a0, "AssembleLocation", Kernel.P(a1), Kernel.V(a2));
        Kernel.Set(a1, "Connection", Kernel.P(a0));
    }

    public static int cyg(ASObjectsAPI.Connection* a0, ASObjectsAPI.FilerObject* a1)
    {
        List<IntPtr> means = new List<IntPtr>(ObjectsApiEntry.Means(a0));
        if (!means.Remove((IntPtr)a1))
            return 0;
        Kernel.Set(a0, "Means", means);
        Kernel.Set(a1, "Connection", Kernel.P(null));
        return 1;
    }

    public static int cyf(ASObjectsAPI.Connection* a0, ASObjectsAPI.AtomicElement* a1)
    {
        return ObjectsApiEntry.Means(a0).IndexOf((IntPtr)a1);
    }

    public static int cye(ASObjectsAPI.Connection* a0)
    {
        return ObjectsApiEntry.Means(a0).Count;
    }

    public static int cyd(ASObjectsAPI.Connection* a0, int a1, ASObjectsAPI.AtomicElement* a2)
    {
        Kernel.Set(a0, "AssembleLocation", Kernel.P(a2), Kernel.V(a1));
        return 1;
    }

    public static int cyc(ASObjectsAPI.Connection* a0, ASObjectsAPI.AtomicElement* a1)
    {
        object[] found = Kernel.Get(a0, "AssembleLocation", Kernel.P(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static int cyb(ASObjectsAPI.Connection* a0)
    {
        object[] found = Kernel.Get(a0, "CommonLocation");
        return Kernel.At(found, 0, default(int));
    }

    public static void cya(ASObjectsAPI.Connection* a0, ASObjectsAPI.Connection.eType a1)
    {
        Kernel.Set(a0, "ConnectionType", Kernel.V(a1));
    }

    public static double eis(ASObjectsAPI.MainAlias* a0, int a1, long a2)
    {
        return ObjectsApiEntry.SteelWeight(a0);
    }

    public static int eir(ASObjectsAPI.MainAlias* a0)
    {
        object[] found = Kernel.Get(a0, "ASID");
        return Kernel.At(found, 0, default(int));
    }

    public static int eiq(ASObjectsAPI.MainAlias* a0)
    {
        object[] found = Kernel.Get(a0, "ApprovalStatus");
        return Kernel.At(found, 0, default(int));
    }

    public static int ehs(ASObjectsAPI.MainAlias* a0)
    {
        object[] found = Kernel.Get(a0, "GalvanizingConstructionClass");
        return Kernel.At(found, 0, default(int));
    }

    public static int ehq(ASObjectsAPI.MainAlias* a0)
    {
        object[] found = Kernel.Get(a0, "GalvanizingDetailClass");
        return Kernel.At(found, 0, default(int));
    }

    public static int eho(ASObjectsAPI.MainAlias* a0)
    {
        object[] found = Kernel.Get(a0, "GalvanizingConfidence");
        return Kernel.At(found, 0, default(int));
    }

    public static void MaterialResolverManager_PauseMaterialResolver()
    {
    }

    public static void MaterialResolverManager_ResumeMaterialResolver()
    {
    }

    public static ASObjectsAPI.FilerObject* cyj(ASObjectsAPI.ConnectionConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "Connection");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    /// <summary>The number of passive construction objects (joints) the element drives.</summary>
    public static int dpb(ASObjectsAPI.ActiveConstructionElement* a0)
    {
        return ObjectsApiEntry.Driven(a0, true).Count;
    }

    public static ASObjectsAPI.PassiveConstructionObject* dpa(ASObjectsAPI.ActiveConstructionElement* a0, int a1)
    {
        List<IntPtr> driven = ObjectsApiEntry.Driven(a0, true);
        return a1 >= 0 && a1 < driven.Count ? (ASObjectsAPI.PassiveConstructionObject*)driven[a1] : null;
    }

    public static int edi(ASObjectsAPI.FeatureObject* a0)
    {
        object[] found = Kernel.Get(a0, "ObjectIndex");
        return Kernel.At(found, 0, default(int));
    }

    public static void edh(ASObjectsAPI.FeatureObject* a0, int a1)
    {
        Kernel.Set(a0, "ObjectIndex", Kernel.V(a1));
    }

    public static bool edg(ASObjectsAPI.FeatureObject* a0)
    {
        object[] found = Kernel.Get(a0, "UseGap");
        return Kernel.At(found, 0, default(bool));
    }

    public static void edf(ASObjectsAPI.FeatureObject* a0, bool a1)
    {
        Kernel.Set(a0, "UseGap", Kernel.V(a1));
    }

    public static bool edc(ASObjectsAPI.FeatureObject* a0)
    {
        object[] found = Kernel.Get(a0, "IsFromFitter");
        return Kernel.At(found, 0, default(bool));
    }

    public static bool diq(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "IsVisible");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dir(ASObjectsAPI.PlateFeatWeldPreparation* a0, bool a1)
    {
        Kernel.Set(a0, "IsVisible", Kernel.V(a1));
    }

    public static double dio(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "StartOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void dip(ASObjectsAPI.PlateFeatWeldPreparation* a0, double a1)
    {
        Kernel.Set(a0, "StartOffset", Kernel.V(a1));
    }

    public static double dim(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "EndOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void din(ASObjectsAPI.PlateFeatWeldPreparation* a0, double a1)
    {
        Kernel.Set(a0, "EndOffset", Kernel.V(a1));
    }

    public static double dik(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "DistanceOnX");
        return Kernel.At(found, 0, default(double));
    }

    public static void dil(ASObjectsAPI.PlateFeatWeldPreparation* a0, double a1)
    {
        Kernel.Set(a0, "DistanceOnX", Kernel.V(a1));
    }

    public static double dii(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "DistanceOnY");
        return Kernel.At(found, 0, default(double));
    }

    public static void dij(ASObjectsAPI.PlateFeatWeldPreparation* a0, double a1, bool a2)
    {
        Kernel.Set(a0, "DistanceOnY", Kernel.V(a1), Kernel.V(a2));
    }

    public static int dig(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "PlateSide");
        return Kernel.At(found, 0, default(int));
    }

    public static void dih(ASObjectsAPI.PlateFeatWeldPreparation* a0, int a1)
    {
        Kernel.Set(a0, "PlateSide", Kernel.V(a1));
    }

    public static bool dif(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "UseEqualisationOnRight");
        return Kernel.At(found, 0, default(bool));
    }

    public static bool die(ASObjectsAPI.PlateFeatWeldPreparation* a0)
    {
        object[] found = Kernel.Get(a0, "UseEqualisationOnLeft");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dic(ASObjectsAPI.PlateFeatWeldPreparation* a0, bool a1, bool a2)
    {
        Kernel.Set(a0, "UseEqualisationOnLeft", Kernel.V(a1), Kernel.V(a2));
    }

    public static void dib(ASObjectsAPI.PlateFeatWeldPreparation* a0, bool a1, bool a2)
    {
        Kernel.Set(a0, "UseEqualisationOnRight", Kernel.V(a1), Kernel.V(a2));
    }

    public static void cyx(ASObjectsAPI.Connector* a0, ASObjectsAPI.Arranger.eArrangerType a1)
    {
        Kernel.Set(a0, "ArrangerType", Kernel.V(a1));
    }

    public static double cyu(ASObjectsAPI.Connector* a0)
    {
        object[] found = Kernel.Get(a0, "Diameter");
        return Kernel.At(found, 0, default(double));
    }

    public static void cyv(ASObjectsAPI.Connector* a0, double a1)
    {
        Kernel.Set(a0, "Diameter", Kernel.V(a1));
    }

    public static double cys(ASObjectsAPI.Connector* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    public static void cyt(ASObjectsAPI.Connector* a0, double a1)
    {
        Kernel.Set(a0, "Length", Kernel.V(a1));
    }

    public static double cyr(ASObjectsAPI.Connector* a0)
    {
        object[] found = Kernel.Get(a0, "HeadDiameter");
        return Kernel.At(found, 0, default(double));
    }

    public static double cyq(ASObjectsAPI.Connector* a0)
    {
        object[] found = Kernel.Get(a0, "HeadHeight");
        return Kernel.At(found, 0, default(double));
    }

    /// <summary>The studs join the object, as a bolt pattern does: it drives them from now on (no weld point is made).</summary>
    public static ASObjectsAPI.FilerObject* cym(ASObjectsAPI.Connector* a0, ASObjectsAPI.FilerObject* a1, AstGeomMatrix3d* a2)
    {
        ObjectsApiEntry.Connect(a0, a1);
        return null;
    }

    public static int Grid__getNumElements(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "NumElements");
        return Kernel.At(found, 0, default(int));
    }

    public static int Grid_GetNumSequences(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "NumSequences");
        return Kernel.At(found, 0, default(int));
    }

    public static int Grid_AddSequence(ASObjectsAPI.Grid* a0, int a1, double a2)
    {
        object[] found = Kernel.Get(a0, "AddSequence", Kernel.V(a1), Kernel.V(a2));
        return Kernel.At(found, 0, default(int));
    }

    public static int Grid_get_GridType(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "GridType");
        return Kernel.At(found, 0, default(int));
    }

    public static void Grid__setNumElementPerSequence(ASObjectsAPI.Grid* a0, int a1, int a2)
    {
        Kernel.Set(a0, "NumElementPerSequence", Kernel.V(a1), Kernel.V(a2));
    }

    public static double Grid__getDeltaXInSequence(ASObjectsAPI.Grid* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "DeltaXInSequence", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void Grid__setDeltaXInSequence(ASObjectsAPI.Grid* a0, int a1, double a2)
    {
        Kernel.Set(a0, "DeltaXInSequence", Kernel.V(a1), Kernel.V(a2));
    }

    public static void Grid__updateLength(ASObjectsAPI.Grid* a0, double a1)
    {
        Kernel.Set(a0, "updateLength", Kernel.V(a1));
    }

    public static void Grid__updateWidth(ASObjectsAPI.Grid* a0, double a1)
    {
        Kernel.Set(a0, "updateWidth", Kernel.V(a1));
    }

    public static bool Grid_get_AxisFrame(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "AxisFrame");
        return Kernel.At(found, 0, default(bool));
    }

    public static void Grid_set_AxisFrame(ASObjectsAPI.Grid* a0, bool a1)
    {
        Kernel.Set(a0, "AxisFrame", Kernel.V(a1));
    }

    public static int Grid_get_NumberingType(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "NumberingType");
        return Kernel.At(found, 0, default(int));
    }

    public static void Grid_set_NumberingType(ASObjectsAPI.Grid* a0, ASObjectsAPI.Grid.eNumberingType a1)
    {
        Kernel.Set(a0, "NumberingType", Kernel.V(a1));
    }

    public static void Grid__setTextLocation(ASObjectsAPI.Grid* a0, ASObjectsAPI.GridElement.eLocation a1)
    {
        Kernel.Set(a0, "TextLocation", Kernel.V(a1));
    }

    public static bool Grid_get_VerticalSeries(ASObjectsAPI.Grid* a0)
    {
        object[] found = Kernel.Get(a0, "VerticalSeries");
        return Kernel.At(found, 0, default(bool));
    }

    public static void Grid_set_VerticalSeries(ASObjectsAPI.Grid* a0, bool a1)
    {
        Kernel.Set(a0, "VerticalSeries", Kernel.V(a1));
    }

    public static int egk(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "GratingType");
        return Kernel.At(found, 0, default(int));
    }

    public static void egj(ASObjectsAPI.Grating* a0, ASObjectsAPI.Grating.eGratingType a1)
    {
        Kernel.Set(a0, "GratingType", Kernel.V(a1));
    }

    public static bool egi(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "IsUsingStandardHatch");
        return Kernel.At(found, 0, default(bool));
    }

    public static void egh(ASObjectsAPI.Grating* a0, bool a1)
    {
        Kernel.Set(a0, "IsUsingStandardHatch", Kernel.V(a1));
    }

    public static int egd(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ConnectorType");
        return Kernel.At(found, 0, default(int));
    }

    public static void egc(ASObjectsAPI.Grating* a0, ASObjectsAPI.Grating.eConnectorType a1)
    {
        Kernel.Set(a0, "ConnectorType", Kernel.V(a1));
    }

    public static int efz(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ConnectorQuantity");
        return Kernel.At(found, 0, default(int));
    }

    public static void efy(ASObjectsAPI.Grating* a0, int a1)
    {
        Kernel.Set(a0, "ConnectorQuantity", Kernel.V(a1));
    }

    public static bool efx(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "IsTopOnUpperPlane");
        return Kernel.At(found, 0, default(bool));
    }

    public static void efw(ASObjectsAPI.Grating* a0, bool a1)
    {
        Kernel.Set(a0, "IsTopOnUpperPlane", Kernel.V(a1));
    }

    public static void efu(ASObjectsAPI.Grating* a0, AstGeomVector3d* a1)
    {
        Kernel.Set(a0, "Direction", Kernel.Snap(a1, sizeof(AstGeomVector3d)));
    }

    public static void eft(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "RotateDirectionBy", Kernel.V(a1));
    }

    public static bool efs(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "IsMatCoatDbDefined");
        return Kernel.At(found, 0, default(bool));
    }

    public static void efr(ASObjectsAPI.Grating* a0, bool a1)
    {
        Kernel.Set(a0, "IsMatCoatDbDefined", Kernel.V(a1));
    }

    public static double efk(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "WidthExtensionLeft");
        return Kernel.At(found, 0, default(double));
    }

    public static void efj(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "WidthExtensionLeft", Kernel.V(a1));
    }

    public static double efi(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "WidthExtensionRight");
        return Kernel.At(found, 0, default(double));
    }

    public static void efh(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "WidthExtensionRight", Kernel.V(a1));
    }

    public static bool efg(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "IsUsingStandardED");
        return Kernel.At(found, 0, default(bool));
    }

    public static void eff(ASObjectsAPI.Grating* a0, bool a1)
    {
        Kernel.Set(a0, "IsUsingStandardED", Kernel.V(a1));
    }

    public static double efe(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "EDValue");
        return Kernel.At(found, 0, default(double));
    }

    public static void efd(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "EDValue", Kernel.V(a1));
    }

    public static double efc(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "OEDValue");
        return Kernel.At(found, 0, default(double));
    }

    public static int efb(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ConnectorKey");
        return Kernel.At(found, 0, default(int));
    }

    public static void efa(ASObjectsAPI.Grating* a0, int a1)
    {
        Kernel.Set(a0, "ConnectorKey", Kernel.V(a1));
    }

    public static void eev(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "LengthOnSpanDirection", Kernel.V(a1));
    }

    public static void eeu(ASObjectsAPI.Grating* a0, double a1)
    {
        Kernel.Set(a0, "WidthOnSpanDirection", Kernel.V(a1));
    }

    public static double eet(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ExactPaintArea");
        return Kernel.At(found, 0, default(double));
    }

    public static int ees(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "BearingBarQuantity");
        return Kernel.At(found, 0, default(int));
    }

    public static int eer(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "CrossBarQuantity");
        return Kernel.At(found, 0, default(int));
    }

    public static double eeq(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "BearingBarSpacingDistance");
        return Kernel.At(found, 0, default(double));
    }

    public static double eep(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "CrossBarSpacingDistance");
        return Kernel.At(found, 0, default(double));
    }

    public static int eeo(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "BearingBarSpacing");
        return Kernel.At(found, 0, default(int));
    }

    public static int een(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "CrossBarSpacing");
        return Kernel.At(found, 0, default(int));
    }

    public static double eem(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ThicknessOfABearingBar");
        return Kernel.At(found, 0, default(double));
    }

    public static double eel(ASObjectsAPI.Grating* a0)
    {
        object[] found = Kernel.Get(a0, "ThicknessOfACrossBar");
        return Kernel.At(found, 0, default(double));
    }

    public static int etm(ASObjectsAPI.PlateFeatVertex* a0)
    {
        object[] found = Kernel.Get(a0, "ContourIndex");
        return Kernel.At(found, 0, default(int));
    }

    public static void etn(ASObjectsAPI.PlateFeatVertex* a0, short a1)
    {
        Kernel.Set(a0, "ContourIndex", Kernel.V(a1));
    }

    public static int etk(ASObjectsAPI.PlateFeatVertex* a0)
    {
        object[] found = Kernel.Get(a0, "VertexIndex");
        return Kernel.At(found, 0, default(int));
    }

    public static void etl(ASObjectsAPI.PlateFeatVertex* a0, short a1)
    {
        Kernel.Set(a0, "VertexIndex", Kernel.V(a1));
    }

    public static bool dwb(ASObjectsAPI.BoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "IsInverted");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dwa(ASObjectsAPI.BoltPattern* a0, bool a1)
    {
        Kernel.Set(a0, "IsInverted", Kernel.V(a1));
    }

    public static double emx(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "ScrewDiameter");
        return Kernel.At(found, 0, default(double));
    }

    public static void emw(ASObjectsAPI.ScrewBoltPattern* a0, double a1)
    {
        Kernel.Set(a0, "ScrewDiameter", Kernel.V(a1));
    }

    public static bool emv(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "IgnoreMaxGap");
        return Kernel.At(found, 0, default(bool));
    }

    public static void emu(ASObjectsAPI.ScrewBoltPattern* a0, bool a1)
    {
        Kernel.Set(a0, "IgnoreMaxGap", Kernel.V(a1));
    }

    /// <summary>The grip: as set, else the thickness of the plates the pattern joins.</summary>
    public static double emt(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "BindingLength");
        return found == null ? ObjectsApiEntry.JoinedThickness(a0) : Kernel.At(found, 0, default(double));
    }

    public static void ems(ASObjectsAPI.ScrewBoltPattern* a0, double a1)
    {
        Kernel.Set(a0, "BindingLength", Kernel.V(a1));
    }

    public static double emr(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "BindingLengthAddition");
        return Kernel.At(found, 0, default(double));
    }

    public static void emq(ASObjectsAPI.ScrewBoltPattern* a0, double a1)
    {
        Kernel.Set(a0, "BindingLengthAddition", Kernel.V(a1));
    }

    public static double emp(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "HoleTolerance");
        return Kernel.At(found, 0, default(double));
    }

    public static void emo(ASObjectsAPI.ScrewBoltPattern* a0, double a1, bool a2)
    {
        Kernel.Set(a0, "HoleTolerance", Kernel.V(a1), Kernel.V(a2));
    }

    public static int emh(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "AssemblyLocation");
        return Kernel.At(found, 0, default(int));
    }

    public static void emg(ASObjectsAPI.ScrewBoltPattern* a0, int a1)
    {
        Kernel.Set(a0, "AssemblyLocation", Kernel.V(a1));
    }

    /// <summary>The pattern's type, by its kind: anchors, circular, rectangular (finite, infinite, infinite from the middle).</summary>
    public static int eme(ASObjectsAPI.ScrewBoltPattern* a0)
    {
        switch ((Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType)Kernel.Obj(a0).Kind)
        {
            case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kAnchorPattern: return (int)Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern.eScrewBoltType.kAnchor;
            case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kCircleScrewBoltPattern: return (int)Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern.eScrewBoltType.kCircularPattern;
            case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kInfinitRectScrewBoltPattern: return (int)Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern.eScrewBoltType.kRectangularAngle;
            case Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kInfinitMidScrewBoltPattern: return (int)Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern.eScrewBoltType.kRectangularOnEdge;
            default: return (int)Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern.eScrewBoltType.kRectangularNoAngle;
        }
    }

    public static double dmw(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "ThreadLength");
        return Kernel.At(found, 0, default(double));
    }

    public static double dmv(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "AnchorUnfoldedLength");
        return Kernel.At(found, 0, default(double));
    }

    public static int dmu(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "OrientationType");
        return Kernel.At(found, 0, default(int));
    }

    public static void dmt(ASObjectsAPI.AnchorPattern* a0, ASObjectsAPI.AnchorPattern.eOrientationType a1)
    {
        Kernel.Set(a0, "OrientationType", Kernel.V(a1));
    }

    public static int dmj(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "AnchorType");
        return Kernel.At(found, 0, default(int));
    }

    public static double dmi(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "MaxTopDiameter");
        return Kernel.At(found, 0, default(double));
    }

    public static double dmh(ASObjectsAPI.AnchorPattern* a0)
    {
        object[] found = Kernel.Get(a0, "MaxBottomDiameter");
        return Kernel.At(found, 0, default(double));
    }

    public static int dgt(ASObjectsAPI.PlateFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "ContourIndex");
        return Kernel.At(found, 0, default(int));
    }

    public static void dgu(ASObjectsAPI.PlateFeatEdge* a0, short a1)
    {
        Kernel.Set(a0, "ContourIndex", Kernel.V(a1));
    }

    public static int dgr(ASObjectsAPI.PlateFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "EdgeIndex");
        return Kernel.At(found, 0, default(int));
    }

    public static void dgs(ASObjectsAPI.PlateFeatEdge* a0, short a1)
    {
        Kernel.Set(a0, "EdgeIndex", Kernel.V(a1));
    }

    public static double cvh(ASObjectsAPI.BeamNotchEx* a0)
    {
        object[] found = Kernel.Get(a0, "XAngle");
        return Kernel.At(found, 0, default(double));
    }

    public static void cvg(ASObjectsAPI.BeamNotchEx* a0, double a1)
    {
        Kernel.Set(a0, "XAngle", Kernel.V(a1));
    }

    public static int cvf(ASObjectsAPI.BeamNotchEx* a0)
    {
        object[] found = Kernel.Get(a0, "XRotation");
        return Kernel.At(found, 0, default(int));
    }

    public static void cve(ASObjectsAPI.BeamNotchEx* a0, ASObjectsAPI.BeamNotchEx.eXRotation a1)
    {
        Kernel.Set(a0, "XRotation", Kernel.V(a1));
    }

    public static double cvd(ASObjectsAPI.BeamNotchEx* a0)
    {
        object[] found = Kernel.Get(a0, "ZAngle");
        return Kernel.At(found, 0, default(double));
    }

    public static void cvc(ASObjectsAPI.BeamNotchEx* a0, double a1)
    {
        Kernel.Set(a0, "ZAngle", Kernel.V(a1));
    }

    public static double cvb(ASObjectsAPI.BeamNotchEx* a0)
    {
        object[] found = Kernel.Get(a0, "AxisAngle");
        return Kernel.At(found, 0, default(double));
    }

    public static void cva(ASObjectsAPI.BeamNotchEx* a0, double a1)
    {
        Kernel.Set(a0, "AxisAngle", Kernel.V(a1));
    }

    public static double dvu(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "PaintArea");
        return Kernel.At(found, 0, default(double));
    }

    public static double dvt(ASObjectsAPI.Beam* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "Weight", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static double dvs(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "WeightPerMeter");
        return Kernel.At(found, 0, default(double));
    }

    public static int dvr(ASObjectsAPI.Beam* a0, double a1)
    {
        Kernel.Set(a0, "XRotation", Kernel.V(a1));
        return 1;
    }

    public static void dvq(ASObjectsAPI.Beam* a0, AstGeomPoint3d* a1, ASObjectsAPI.Beam.eTag a2)
    {
        Kernel.Set(a0, "UpDownTag", Kernel.Snap(a1, sizeof(AstGeomPoint3d)), Kernel.V(a2));
    }

    public static int dvp(ASObjectsAPI.Beam* a0, ASObjectsAPI.Beam.eTag a1)
    {
        object[] found = Kernel.Get(a0, "TaggedUpDown", Kernel.V(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static void duz(ASObjectsAPI.Beam* a0, AstGeomVector2d* a1)
    {
        Kernel.Set(a0, "Offsets", Kernel.Snap(a1, sizeof(AstGeomVector2d)));
    }

    public static int dut(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "RefAxis");
        return Kernel.At(found, 0, default(int));
    }

    public static void duu(ASObjectsAPI.Beam* a0, ASObjectsAPI.Beam.eRefAxis a1)
    {
        Kernel.Set(a0, "RefAxis", Kernel.V(a1));
    }

    public static double duw(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "Angle");
        return Kernel.At(found, 0, default(double));
    }

    public static void duv(ASObjectsAPI.Beam* a0, double a1)
    {
        Kernel.Set(a0, "Angle", Kernel.V(a1));
    }

    public static double duf(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "ShrinkValue");
        return Kernel.At(found, 0, default(double));
    }

    public static void dur(ASObjectsAPI.Beam* a0, double a1, double a2)
    {
        Kernel.Set(a0, "LengthOffset", Kernel.V(a1), Kernel.V(a2));
    }

    public static bool duq(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "CrossSectionMirrored");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dup(ASObjectsAPI.Beam* a0, bool a1)
    {
        Kernel.Set(a0, "CrossSectionMirrored", Kernel.V(a1));
    }

    public static double dul(ASObjectsAPI.Beam* a0)
    {
        object[] found = Kernel.Get(a0, "Deviation");
        return Kernel.At(found, 0, default(double));
    }

    public static void duk(ASObjectsAPI.Beam* a0, double a1)
    {
        Kernel.Set(a0, "Deviation", Kernel.V(a1));
    }

    public static double egw(ASObjectsAPI.InfinitRectScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "Wx");
        return Kernel.At(found, 0, default(double));
    }

    public static void egv(ASObjectsAPI.InfinitRectScrewBoltPattern* a0, double a1)
    {
        Kernel.Set(a0, "Wx", Kernel.V(a1));
    }

    public static double egu(ASObjectsAPI.InfinitRectScrewBoltPattern* a0)
    {
        object[] found = Kernel.Get(a0, "Wy");
        return Kernel.At(found, 0, default(double));
    }

    public static void egt(ASObjectsAPI.InfinitRectScrewBoltPattern* a0, double a1)
    {
        Kernel.Set(a0, "Wy", Kernel.V(a1));
    }

    public static int erc(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "WeldType", Kernel.V(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static void erb(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, ASObjectsAPI.WeldPattern.eWeldType a2)
    {
        Kernel.Set(a0, "WeldType", Kernel.V(a1), Kernel.V(a2));
    }

    public static bool eqz(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "IsClosed");
        return Kernel.At(found, 0, default(bool));
    }

    public static void era(ASObjectsAPI.WeldPattern* a0, bool a1)
    {
        Kernel.Set(a0, "IsClosed", Kernel.V(a1));
    }

    public static double eqr(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "Thickness");
        return Kernel.At(found, 0, default(double));
    }

    public static double eqr(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "SeamThickness", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void eqs(ASObjectsAPI.WeldPattern* a0, double a1)
    {
        Kernel.Set(a0, "Thickness", Kernel.V(a1));
    }

    public static void eqs(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, double a2)
    {
        Kernel.Set(a0, "SeamThickness", Kernel.V(a1), Kernel.V(a2));
    }

    public static double eqy(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    public static int eqw(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "AssemblyLocation");
        return Kernel.At(found, 0, default(int));
    }

    public static void eqx(ASObjectsAPI.WeldPattern* a0, int a1)
    {
        Kernel.Set(a0, "AssemblyLocation", Kernel.V(a1));
    }

    public static double eql(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "SeamDistance");
        return Kernel.At(found, 0, default(double));
    }

    public static void eqm(ASObjectsAPI.WeldPattern* a0, double a1)
    {
        Kernel.Set(a0, "SeamDistance", Kernel.V(a1));
    }

    public static double eqj(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "SingleSeamLength");
        return Kernel.At(found, 0, default(double));
    }

    public static void eqk(ASObjectsAPI.WeldPattern* a0, double a1)
    {
        Kernel.Set(a0, "SingleSeamLength", Kernel.V(a1));
    }

    public static int eqp(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "FaceShape", Kernel.V(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static void eqq(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, ASObjectsAPI.WeldPattern.eWeldSurface a2)
    {
        Kernel.Set(a0, "FaceShape", Kernel.V(a1), Kernel.V(a2));
    }

    public static int eqn(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "SeamExecuting", Kernel.V(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static void eqo(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, ASObjectsAPI.WeldPattern.eExecType a2)
    {
        Kernel.Set(a0, "SeamExecuting", Kernel.V(a1), Kernel.V(a2));
    }

    public static int eqf(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "IsCombiWelding");
        return Kernel.At(found, 0, default(int));
    }

    public static int eqe(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "IsLowerWeldingChangeable");
        return Kernel.At(found, 0, default(int));
    }

    public static double eqd(ASObjectsAPI.WeldPattern* a0)
    {
        object[] found = Kernel.Get(a0, "Pitch");
        return Kernel.At(found, 0, default(double));
    }

    public static void eqc(ASObjectsAPI.WeldPattern* a0, double a1)
    {
        Kernel.Set(a0, "Pitch", Kernel.V(a1));
    }

    public static double epz(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "MainRootOpening", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void epy(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, double a2)
    {
        Kernel.Set(a0, "MainRootOpening", Kernel.V(a1), Kernel.V(a2));
    }

    public static double epx(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "MainEffectiveThroat", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void epw(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, double a2)
    {
        Kernel.Set(a0, "MainEffectiveThroat", Kernel.V(a1), Kernel.V(a2));
    }

    public static double epv(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1)
    {
        object[] found = Kernel.Get(a0, "MainPreparationDepth", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void epu(ASObjectsAPI.WeldPattern* a0, ASObjectsAPI.WeldPattern.eSeamPosition a1, double a2)
    {
        Kernel.Set(a0, "MainPreparationDepth", Kernel.V(a1), Kernel.V(a2));
    }

    public static double dhf(ASObjectsAPI.PlateFeatShortening* a0)
    {
        object[] found = Kernel.Get(a0, "SuctionDistance");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhg(ASObjectsAPI.PlateFeatShortening* a0, double a1)
    {
        Kernel.Set(a0, "SuctionDistance", Kernel.V(a1));
    }

    public static double dhd(ASObjectsAPI.PlateFeatShortening* a0)
    {
        object[] found = Kernel.Get(a0, "Distance");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhe(ASObjectsAPI.PlateFeatShortening* a0, double a1)
    {
        Kernel.Set(a0, "Distance", Kernel.V(a1));
    }

    public static double dhb(ASObjectsAPI.PlateFeatShortening* a0)
    {
        object[] found = Kernel.Get(a0, "Angle");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhc(ASObjectsAPI.PlateFeatShortening* a0, double a1)
    {
        Kernel.Set(a0, "Angle", Kernel.V(a1));
    }

    public static double dgz(ASObjectsAPI.PlateFeatShortening* a0)
    {
        object[] found = Kernel.Get(a0, "StraightCutOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void dha(ASObjectsAPI.PlateFeatShortening* a0, double a1)
    {
        Kernel.Set(a0, "StraightCutOffset", Kernel.V(a1));
    }

    public static bool dgx(ASObjectsAPI.PlateFeatShortening* a0)
    {
        object[] found = Kernel.Get(a0, "IsCutStraight");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dgy(ASObjectsAPI.PlateFeatShortening* a0, bool a1)
    {
        Kernel.Set(a0, "IsCutStraight", Kernel.V(a1));
    }

    public static double dhy(ASObjectsAPI.PlateFeatWeldFillet* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhz(ASObjectsAPI.PlateFeatWeldFillet* a0, double a1, bool a2)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1), Kernel.V(a2));
    }

    public static double dhw(ASObjectsAPI.PlateFeatWeldFillet* a0)
    {
        object[] found = Kernel.Get(a0, "Increment");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhx(ASObjectsAPI.PlateFeatWeldFillet* a0, double a1)
    {
        Kernel.Set(a0, "Increment", Kernel.V(a1));
    }

    public static int dhu(ASObjectsAPI.PlateFeatWeldFillet* a0)
    {
        object[] found = Kernel.Get(a0, "FilletType");
        return Kernel.At(found, 0, default(int));
    }

    public static void dhv(ASObjectsAPI.PlateFeatWeldFillet* a0, ASObjectsAPI.FilerObject.eFilletTypes a1)
    {
        Kernel.Set(a0, "FilletType", Kernel.V(a1));
    }

    public static double cud(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Gap");
        return Kernel.At(found, 0, default(double));
    }

    public static void cue(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Gap", Kernel.V(a1));
    }

    public static double cub(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Width");
        return Kernel.At(found, 0, default(double));
    }

    public static void cuc(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Width", Kernel.V(a1));
    }

    public static double ctz(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    public static void cua(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Length", Kernel.V(a1));
    }

    public static double ctx(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "LengthIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void cty(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "LengthIncrement", Kernel.V(a1));
    }

    public static double ctv(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void ctw(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1));
    }

    public static double ctt(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "RadIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void ctu(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "RadIncrement", Kernel.V(a1));
    }

    public static int ctr(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "BoringOut");
        return Kernel.At(found, 0, default(int));
    }

    public static void cts(ASObjectsAPI.BeamMultiContourNotch* a0, int a1)
    {
        Kernel.Set(a0, "BoringOut", Kernel.V(a1));
    }

    public static void ctk(ASObjectsAPI.BeamMultiContourNotch* a0, ASObjectsAPI.FilerObject.eContourTypes a1)
    {
        Kernel.Set(a0, "ContourType", Kernel.V(a1));
    }

    public static int cth(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "End");
        return Kernel.At(found, 0, default(int));
    }

    public static void cti(ASObjectsAPI.BeamMultiContourNotch* a0, ASObjectsAPI.Beam.eEnd a1)
    {
        Kernel.Set(a0, "End", Kernel.V(a1));
    }

    public static int ctj(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "ClipType");
        return Kernel.At(found, 0, default(int));
    }

    public static void cte(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "AddUpperClip", Kernel.V(a1));
    }

    public static void ctd(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
    }

    public static double ctc(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "UpperClip");
        return Kernel.At(found, 0, default(double));
    }

    public static void ctb(ASObjectsAPI.BeamMultiContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "AddLowerClip", Kernel.V(a1));
    }

    public static void cta(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
    }

    public static double csz(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "LowerClip");
        return Kernel.At(found, 0, default(double));
    }

    public static short css(ASObjectsAPI.BeamMultiContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfEcs");
        return Kernel.At(found, 0, default(short));
    }

    public static void csy(ASObjectsAPI.BeamMultiContourNotch* a0, bool a1)
    {
        Kernel.Set(a0, "UseGap", Kernel.V(a1));
    }

    public static double cux(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "ReferenceLength");
        return Kernel.At(found, 0, default(double));
    }

    public static void cuw(ASObjectsAPI.BeamNotch* a0, double a1)
    {
        Kernel.Set(a0, "ReferenceLength", Kernel.V(a1));
    }

    public static double cuv(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "ReferenceDepth");
        return Kernel.At(found, 0, default(double));
    }

    public static void cuu(ASObjectsAPI.BeamNotch* a0, double a1)
    {
        Kernel.Set(a0, "ReferenceDepth", Kernel.V(a1));
    }

    public static int cut(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "CornerType");
        return Kernel.At(found, 0, default(int));
    }

    public static double cus(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "CornerRadius");
        return Kernel.At(found, 0, default(double));
    }

    public static void cur(ASObjectsAPI.BeamNotch* a0, ASObjectsAPI.BeamNotch.eBeamNotchCornerType a1, double a2)
    {
        Kernel.Set(a0, "Corner", Kernel.V(a1), Kernel.V(a2));
    }

    public static int cup(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "End");
        return Kernel.At(found, 0, default(int));
    }

    public static int cun(ASObjectsAPI.BeamNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Side");
        return Kernel.At(found, 0, default(int));
    }

    public static void epo(ASObjectsAPI.Wall* a0, AstGeomPoint3d* a1, AstGeomPoint3d* a2, bool a3)
    {
        Kernel.Set(a0, "LinearEnds", Kernel.Snap(a1, sizeof(AstGeomPoint3d)), Kernel.Snap(a2, sizeof(AstGeomPoint3d)), Kernel.V(a3));
    }

    public static double epn(ASObjectsAPI.Wall* a0)
    {
        object[] found = Kernel.Get(a0, "Height");
        return Kernel.At(found, 0, default(double));
    }

    public static void epm(ASObjectsAPI.Wall* a0, double a1, bool a2)
    {
        Kernel.Set(a0, "Height", Kernel.V(a1), Kernel.V(a2));
    }

    public static bool epl(ASObjectsAPI.Wall* a0)
    {
        object[] found = Kernel.Get(a0, "IsFree");
        return Kernel.At(found, 0, default(bool));
    }

    public static ASObjectsAPI.ProjectData* djj(ASObjectsAPI.OpenDatabase* a0)
    {
        object[] found = Kernel.Get(a0, "ProjectData");
        return (ASObjectsAPI.ProjectData*)Kernel.Ptr(found, 0);
    }

    public static ASObjectsAPI.ProjectData* djj()
    {
        object[] found = Kernel.Get(null, "ProjectData");
        return (ASObjectsAPI.ProjectData*)Kernel.Ptr(found, 0);
    }

    public static double dhr(ASObjectsAPI.PlateFeatVertFillet* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhs(ASObjectsAPI.PlateFeatVertFillet* a0, double a1)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1));
    }

    public static double dhp(ASObjectsAPI.PlateFeatVertFillet* a0)
    {
        object[] found = Kernel.Get(a0, "RadiusIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhq(ASObjectsAPI.PlateFeatVertFillet* a0, double a1)
    {
        Kernel.Set(a0, "RadiusIncrement", Kernel.V(a1));
    }

    public static double dhn(ASObjectsAPI.PlateFeatVertFillet* a0)
    {
        object[] found = Kernel.Get(a0, "Length1");
        return Kernel.At(found, 0, default(double));
    }

    public static void dho(ASObjectsAPI.PlateFeatVertFillet* a0, double a1)
    {
        Kernel.Set(a0, "Length1", Kernel.V(a1));
    }

    public static double dhl(ASObjectsAPI.PlateFeatVertFillet* a0)
    {
        object[] found = Kernel.Get(a0, "Length2");
        return Kernel.At(found, 0, default(double));
    }

    public static void dhm(ASObjectsAPI.PlateFeatVertFillet* a0, double a1)
    {
        Kernel.Set(a0, "Length2", Kernel.V(a1));
    }

    public static int dhj(ASObjectsAPI.PlateFeatVertFillet* a0)
    {
        object[] found = Kernel.Get(a0, "FilletType");
        return Kernel.At(found, 0, default(int));
    }

    public static void dhk(ASObjectsAPI.PlateFeatVertFillet* a0, ASObjectsAPI.FilerObject.eFilletTypes a1)
    {
        Kernel.Set(a0, "FilletType", Kernel.V(a1));
    }

    public static double cwb(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "InsLength");
        return Kernel.At(found, 0, default(double));
    }

    public static void cwc(ASObjectsAPI.BeamShortening* a0, double a1)
    {
        Kernel.Set(a0, "InsLength", Kernel.V(a1));
    }

    public static double cvz(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "CutStraightOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void cwa(ASObjectsAPI.BeamShortening* a0, double a1)
    {
        Kernel.Set(a0, "CutStraightOffset", Kernel.V(a1));
    }

    public static double cvx(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "CutStraightRelativeOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void cvy(ASObjectsAPI.BeamShortening* a0, double a1)
    {
        Kernel.Set(a0, "CutStraightRelativeOffset", Kernel.V(a1));
    }

    public static int cvp(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "CutStraight");
        return Kernel.At(found, 0, default(int));
    }

    public static void cvq(ASObjectsAPI.BeamShortening* a0, bool a1)
    {
        Kernel.Set(a0, "CutStraight", Kernel.V(a1));
    }

    public static int cvn(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "CutStraightType");
        return Kernel.At(found, 0, default(int));
    }

    public static void cvo(ASObjectsAPI.BeamShortening* a0, int a1)
    {
        Kernel.Set(a0, "CutStraightType", Kernel.V(a1));
    }

    public static int cvr(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "End");
        return Kernel.At(found, 0, default(int));
    }

    public static void cvs(ASObjectsAPI.BeamShortening* a0, ASObjectsAPI.Beam.eEnd a1)
    {
        Kernel.Set(a0, "End", Kernel.V(a1));
    }

    public static double cvv(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "AngleOnY");
        return Kernel.At(found, 0, default(double));
    }

    public static void cvw(ASObjectsAPI.BeamShortening* a0, double a1)
    {
        Kernel.Set(a0, "AngleOnY", Kernel.V(a1));
    }

    public static double cvt(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "AngleOnZ");
        return Kernel.At(found, 0, default(double));
    }

    public static void cvu(ASObjectsAPI.BeamShortening* a0, double a1)
    {
        Kernel.Set(a0, "AngleOnZ", Kernel.V(a1));
    }

    public static short cvm(ASObjectsAPI.BeamShortening* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfEcs");
        return Kernel.At(found, 0, default(short));
    }

    public static double csk(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "StartOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void csl(ASObjectsAPI.BeamFeatEdge* a0, double a1)
    {
        Kernel.Set(a0, "StartOffset", Kernel.V(a1));
    }

    public static double csi(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "EndOffset");
        return Kernel.At(found, 0, default(double));
    }

    public static void csj(ASObjectsAPI.BeamFeatEdge* a0, double a1)
    {
        Kernel.Set(a0, "EndOffset", Kernel.V(a1));
    }

    public static double csg(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "SecEdgeLength");
        return Kernel.At(found, 0, default(double));
    }

    public static void csh(ASObjectsAPI.BeamFeatEdge* a0, double a1)
    {
        Kernel.Set(a0, "SecEdgeLength", Kernel.V(a1));
    }

    public static double cse(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void csf(ASObjectsAPI.BeamFeatEdge* a0, double a1)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1));
    }

    public static void csd(ASObjectsAPI.BeamFeatEdge* a0, ASObjectsAPI.FilerObject.eFilletTypes a1)
    {
        Kernel.Set(a0, "FilletType", Kernel.V(a1));
    }

    public static double csb(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "Increment");
        return Kernel.At(found, 0, default(double));
    }

    public static void csc(ASObjectsAPI.BeamFeatEdge* a0, double a1)
    {
        Kernel.Set(a0, "Increment", Kernel.V(a1));
    }

    public static int csa(ASObjectsAPI.BeamFeatEdge* a0)
    {
        object[] found = Kernel.Get(a0, "Status");
        return Kernel.At(found, 0, default(int));
    }

    public static void crz(ASObjectsAPI.BeamFeatEdge* a0, AstGeomPoint3d* a1)
    {
        Kernel.Set(a0, "Position", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
    }

    public static ASObjectsAPI.FilerObject* PlateFoldRelation_get_FoldedPlateParent(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "FoldedPlateParent");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static ASObjectsAPI.FilerObject* PlateFoldRelation_get_DrivenPlate(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "DrivenPlate");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static ASObjectsAPI.FilerObject* PlateFoldRelation_get_DriverPlate(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "DriverPlate");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static double PlateFoldRelation_get_Angle(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "Angle");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateFoldRelation_set_Angle(ASObjectsAPI.PlateFoldRelation* a0, double a1)
    {
        Kernel.Set(a0, "Angle", Kernel.V(a1));
    }

    public static double PlateFoldRelation_get_Justification(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "Justification");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateFoldRelation_set_Justification(ASObjectsAPI.PlateFoldRelation* a0, double a1)
    {
        Kernel.Set(a0, "Justification", Kernel.V(a1));
    }

    public static double PlateFoldRelation_get_Radius(ASObjectsAPI.PlateFoldRelation* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateFoldRelation_set_Radius(ASObjectsAPI.PlateFoldRelation* a0, double a1, bool a2)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1), Kernel.V(a2));
    }

    public static void dor(ASObjectsAPI.PolyBeam* a0, AstGeomPolyline3d* a1)
    {
        Kernel.Set(a0, "Polyline", Kernel.Keep(a1));
    }

    public static int dop(ASObjectsAPI.PolyBeam* a0)
    {
        object[] found = Kernel.Get(a0, "Orientation");
        return Kernel.At(found, 0, default(int));
    }

    public static void doo(ASObjectsAPI.PolyBeam* a0, ASObjectsAPI.PolyBeam.eOrientation a1)
    {
        Kernel.Set(a0, "Orientation", Kernel.V(a1));
    }

    public static double dgn(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "Gap");
        return Kernel.At(found, 0, default(double));
    }

    public static void dgo(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "Gap", Kernel.V(a1));
    }

    public static double dgl(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "Width");
        return Kernel.At(found, 0, default(double));
    }

    public static void dgm(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "Width", Kernel.V(a1));
    }

    public static double dgj(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    public static void dgk(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "Length", Kernel.V(a1));
    }

    public static double dgh(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "LengthIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void dgi(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "LengthIncrement", Kernel.V(a1));
    }

    public static double dgf(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void dgg(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1));
    }

    public static double dgd(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "RadIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void dge(ASObjectsAPI.PlateFeatContour* a0, double a1)
    {
        Kernel.Set(a0, "RadIncrement", Kernel.V(a1));
    }

    public static int dgb(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "BoringOut");
        return Kernel.At(found, 0, default(int));
    }

    public static void dgc(ASObjectsAPI.PlateFeatContour* a0, int a1)
    {
        Kernel.Set(a0, "BoringOut", Kernel.V(a1));
    }

    public static void dfw(ASObjectsAPI.PlateFeatContour* a0, ASObjectsAPI.FilerObject.eContourTypes a1)
    {
        Kernel.Set(a0, "ContourType", Kernel.V(a1));
    }

    public static short dfv(ASObjectsAPI.PlateFeatContour* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfEcs");
        return Kernel.At(found, 0, default(short));
    }

    public static double etg(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Gap");
        return Kernel.At(found, 0, default(double));
    }

    public static void eth(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Gap", Kernel.V(a1));
    }

    public static double ete(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Width");
        return Kernel.At(found, 0, default(double));
    }

    public static void etf(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Width", Kernel.V(a1));
    }

    public static double etc(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    public static void etd(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Length", Kernel.V(a1));
    }

    public static double eta(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "LengthIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void etb(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "LengthIncrement", Kernel.V(a1));
    }

    public static double esy(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "Radius");
        return Kernel.At(found, 0, default(double));
    }

    public static void esz(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "Radius", Kernel.V(a1));
    }

    public static double esw(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "RadIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void esx(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "RadIncrement", Kernel.V(a1));
    }

    public static void esp(ASObjectsAPI.PlateContourNotch* a0, ASObjectsAPI.FilerObject.eContourTypes a1)
    {
        Kernel.Set(a0, "ContourType", Kernel.V(a1));
    }

    public static int esk(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "ClipType");
        return Kernel.At(found, 0, default(int));
    }

    public static int esm(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "BoringOut");
        return Kernel.At(found, 0, default(int));
    }

    public static void esn(ASObjectsAPI.PlateContourNotch* a0, int a1)
    {
        Kernel.Set(a0, "BoringOut", Kernel.V(a1));
    }

    public static bool ess(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "IsStraightCut");
        return Kernel.At(found, 0, default(bool));
    }

    public static void esr(ASObjectsAPI.PlateContourNotch* a0, bool a1)
    {
        Kernel.Set(a0, "IsStraightCut", Kernel.V(a1));
    }

    public static void esl(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "AddUpperClip", Kernel.V(a1));
    }

    public static void esi(ASObjectsAPI.PlateContourNotch* a0)
    {
    }

    public static double esj(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "UpperClip");
        return Kernel.At(found, 0, default(double));
    }

    public static void esh(ASObjectsAPI.PlateContourNotch* a0, double a1)
    {
        Kernel.Set(a0, "AddLowerClip", Kernel.V(a1));
    }

    public static void esg(ASObjectsAPI.PlateContourNotch* a0)
    {
    }

    public static double esf(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "LowerClip");
        return Kernel.At(found, 0, default(double));
    }

    public static short esb(ASObjectsAPI.PlateContourNotch* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfEcs");
        return Kernel.At(found, 0, default(short));
    }

    public static double dly(ASObjectsAPI.ExtendedHole* a0)
    {
        object[] found = Kernel.Get(a0, "Alpha_e");
        return Kernel.At(found, 0, default(double));
    }

    public static void dlx(ASObjectsAPI.ExtendedHole* a0, double a1)
    {
        Kernel.Set(a0, "Alpha_e", Kernel.V(a1));
    }

    public static double dlw(ASObjectsAPI.ExtendedHole* a0)
    {
        object[] found = Kernel.Get(a0, "SunkDepth");
        return Kernel.At(found, 0, default(double));
    }

    public static void dlv(ASObjectsAPI.ExtendedHole* a0, double a1)
    {
        Kernel.Set(a0, "SunkDepth", Kernel.V(a1));
    }

    public static double dlu(ASObjectsAPI.ExtendedHole* a0)
    {
        object[] found = Kernel.Get(a0, "HeadDiameter");
        return Kernel.At(found, 0, default(double));
    }

    public static void dlt(ASObjectsAPI.ExtendedHole* a0, double a1)
    {
        Kernel.Set(a0, "HeadDiameter", Kernel.V(a1));
    }

    public static bool dls(ASObjectsAPI.ExtendedHole* a0)
    {
        object[] found = Kernel.Get(a0, "IsTappingRight");
        return Kernel.At(found, 0, default(bool));
    }

    public static void dlr(ASObjectsAPI.ExtendedHole* a0, bool a1)
    {
        Kernel.Set(a0, "IsTappingRight", Kernel.V(a1));
    }

}

internal static unsafe partial class AstObjectsWrapper
{
    public static void ASMGD_EnsureGraphicsUpdate()
    {
    }

    public static void ASMGD_ForceOnFeaturesVisibility()
    {
    }

    public static ASObjectsAPI.WorkArea* DBASTLib_GetWorkArea(ASObjectsAPI.OpenDatabase* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "WorkArea", Kernel.V(a1));
        return (ASObjectsAPI.WorkArea*)Kernel.Ptr(found, 0);
    }

    public static void WorkArea_SetMinMax(ASObjectsAPI.WorkArea* a0, AstGeomPoint3d* a1, AstGeomPoint3d* a2)
    {
        Kernel.Set(a0, "MinMax", Kernel.Snap(a1, sizeof(AstGeomPoint3d)), Kernel.Snap(a2, sizeof(AstGeomPoint3d)));
    }

    public static void WorkArea_set_MinPoint(ASObjectsAPI.WorkArea* a0, AstGeomPoint3d* a1)
    {
        Kernel.Set(a0, "MinPoint", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
    }

    public static void WorkArea_set_MaxPoint(ASObjectsAPI.WorkArea* a0, AstGeomPoint3d* a1)
    {
        Kernel.Set(a0, "MaxPoint", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
    }

    public static int WorkArea_get_LOD(ASObjectsAPI.WorkArea* a0)
    {
        object[] found = Kernel.Get(a0, "LOD");
        return Kernel.At(found, 0, default(int));
    }

    public static bool WorkArea_get_HideOutside(ASObjectsAPI.WorkArea* a0)
    {
        object[] found = Kernel.Get(a0, "HideOutside");
        return Kernel.At(found, 0, default(bool));
    }

    public static void WorkArea_set_HideOutside(ASObjectsAPI.WorkArea* a0, bool a1)
    {
        Kernel.Set(a0, "HideOutside", Kernel.V(a1));
    }

    public static void WorkArea_TransformBy(ASObjectsAPI.WorkArea* a0, AstGeomMatrix3d* a1)
    {
        Kernel.Set(a0, "TransformBy", Kernel.Snap(a1, sizeof(AstGeomMatrix3d)));
    }

    public static void WorkArea_Refresh(ASObjectsAPI.WorkArea* a0)
    {
    }

    public static void WorkArea_Disable(ASObjectsAPI.WorkArea* a0, bool a1)
    {
        Kernel.Set(a0, "Disable", Kernel.V(a1));
    }

    public static bool UserDefinedConnectionInstance_get_AllowObjectModification(ASObjectsAPI.UserDefinedConnectionInstance* a0)
    {
        object[] found = Kernel.Get(a0, "AllowObjectModification");
        return Kernel.At(found, 0, default(bool));
    }

    public static void UserDefinedConnectionInstance_set_AllowObjectModification(ASObjectsAPI.UserDefinedConnectionInstance* a0, bool a1)
    {
        Kernel.Set(a0, "AllowObjectModification", Kernel.V(a1));
    }

}

internal static unsafe partial class ObjectsApiEntry
{
    public static int IsDbConnectedToMultiuser(ASObjectsAPI.OpenDatabase* a0)
    {
        object[] found = Kernel.Get(a0, "isDbConnectedToMultiuser");
        return Kernel.At(found, 0, default(int));
    }

    public static void* AstStringCStr(AstString* a0)
    {
        object[] found = Kernel.Get(a0, "ManagedString");
        return (void*)Kernel.Ptr(found, 0);
    }

    public static bool PassiveConstructionObjectGetAutoUpdate(ASObjectsAPI.PassiveConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "AutoUpdate");
        return Kernel.At(found, 0, default(bool));
    }

    public static void PassiveConstructionObjectSetAutoUpdate(ASObjectsAPI.PassiveConstructionObject* a0, bool a1)
    {
        Kernel.Set(a0, "AutoUpdate", Kernel.V(a1));
    }

    public static void PassiveConstructionObjectUpdate(ASObjectsAPI.PassiveConstructionObject* a0)
    {
    }

    public static ASObjectsAPI.PassiveConstructionObject* PassiveConstructionObjectGetDrivingPassiveConstructionObject(ASObjectsAPI.PassiveConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "DrivingPassiveConstructionObject");
        return (ASObjectsAPI.PassiveConstructionObject*)Kernel.Ptr(found, 0);
    }

    public static bool PassiveConstructionObjectGetShouldDeleteDrivenWhenDeleteJoint(ASObjectsAPI.PassiveConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "ShouldDeleteDrivenWhenDeleteJoint");
        return Kernel.At(found, 0, default(bool));
    }

    public static void PassiveConstructionObjectSetShouldDeleteDrivenWhenDeleteJoint(ASObjectsAPI.PassiveConstructionObject* a0, bool a1)
    {
        Kernel.Set(a0, "ShouldDeleteDrivenWhenDeleteJoint", Kernel.V(a1));
    }

    public static void ConstructionElementTransformBy(ASObjectsAPI.ConstructionElement* a0, AstGeomMatrix3d* a1)
    {
        Kernel.Set(a0, "TransformBy", Kernel.Snap(a1, sizeof(AstGeomMatrix3d)));
        ObjectsApiEntry.TransformObject(a0, a1);
    }

    public static int ConstructionElementGetReprMode(ASObjectsAPI.ConstructionElement* a0)
    {
        object[] found = Kernel.Get(a0, "ReprMode");
        return Kernel.At(found, 0, default(int));
    }

    public static void ConstructionElementSetReprMode(ASObjectsAPI.ConstructionElement* a0, short a1)
    {
        Kernel.Set(a0, "ReprMode", Kernel.V(a1));
    }

    public static int ConstructionElementGetNumberOfReprModes(ASObjectsAPI.ConstructionElement* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfReprModes");
        return Kernel.At(found, 0, default(int));
    }

    public static int ConstructionElementGetNextVisibleReprMode(ASObjectsAPI.ConstructionElement* a0, short a1)
    {
        object[] found = Kernel.Get(a0, "NextVisibleReprMode", Kernel.V(a1));
        return Kernel.At(found, 0, default(int));
    }

    public static void ConstructionElementSetNextVisibleReprMode(ASObjectsAPI.ConstructionElement* a0)
    {
    }

    public static int ConstructionElementGetCompoundReprMode(ASObjectsAPI.ConstructionElement* a0)
    {
        object[] found = Kernel.Get(a0, "CompoundReprMode");
        return Kernel.At(found, 0, default(int));
    }

    public static void ConstructionElementSetCompoundReprMode(ASObjectsAPI.ConstructionElement* a0, short a1)
    {
        Kernel.Set(a0, "CompoundReprMode", Kernel.V(a1));
    }

    public static bool ConstructionElementHasDrivingPassiveConstructionObject(ASObjectsAPI.ConstructionElement* a0)
    {
        return ConstructionElementGetDrivingPassiveConstructionObject(a0) != null;
    }

    public static bool ConstructionElementIsGeometryNotEditable(ASObjectsAPI.ConstructionElement* a0)
    {
        object[] found = Kernel.Get(a0, "IsGeometryNotEditable");
        return Kernel.At(found, 0, default(bool));
    }

    public static ASObjectsAPI.PassiveConstructionObject* ConstructionElementGetDrivingPassiveConstructionObject(ASObjectsAPI.ConstructionElement* a0)
    {
        object[] found = Kernel.Get(a0, "DrivingPassiveConstructionObject");
        return (ASObjectsAPI.PassiveConstructionObject*)Kernel.Ptr(found, 0);
    }

    public static void ConstructionElementSetDrivingPassiveConstructionObject(ASObjectsAPI.ConstructionElement* a0, ASObjectsAPI.PassiveConstructionObject* a1)
    {
        Kernel.Set(a0, "DrivingPassiveConstructionObject", Kernel.P(a1));
    }

    public static void ConstructionElementDelReference(ASObjectsAPI.ConstructionElement* a0)
    {
    }

}

internal static unsafe partial class Native
{
    public static void SetXYExtents(ASObjectsAPI.Camera* a0, ASObjectsAPI.Camera.eXYExtents a1, double a2, double a3)
    {
        Kernel.Set(a0, "XYExtents", Kernel.V(a1), Kernel.V(a2), Kernel.V(a3));
    }

    public static void SetZClipping(ASObjectsAPI.Camera* a0, ASObjectsAPI.Camera.eZClip a1, double a2, double a3)
    {
        Kernel.Set(a0, "ZClipping", Kernel.V(a1), Kernel.V(a2), Kernel.V(a3));
    }

    public static double GetScale(ASObjectsAPI.Camera* a0)
    {
        object[] found = Kernel.Get(a0, "Scale");
        return Kernel.At(found, 0, default(double));
    }

    public static void SetScale(ASObjectsAPI.Camera* a0, double a1)
    {
        Kernel.Set(a0, "Scale", Kernel.V(a1));
    }

    public static int GetDetailStyle(ASObjectsAPI.Camera* a0)
    {
        object[] found = Kernel.Get(a0, "DetailStyle");
        return Kernel.At(found, 0, default(int));
    }

    public static int GetDetailStyleLocation(ASObjectsAPI.Camera* a0)
    {
        object[] found = Kernel.Get(a0, "DetailStyleLocation");
        return Kernel.At(found, 0, default(int));
    }

    public static bool GetSupportsDetailingDisable(ASObjectsAPI.Camera* a0)
    {
        object[] found = Kernel.Get(a0, "SupportsDetailingDisable");
        return Kernel.At(found, 0, default(bool));
    }

    public static bool GetDisableDetailing(ASObjectsAPI.Camera* a0)
    {
        object[] found = Kernel.Get(a0, "DisableDetailing");
        return Kernel.At(found, 0, default(bool));
    }

    public static void SetDisableDetailing(ASObjectsAPI.Camera* a0, bool a1)
    {
        Kernel.Set(a0, "DisableDetailing", Kernel.V(a1));
    }

    public static void TransformBy(ASObjectsAPI.Camera* a0, AstGeomMatrix3d* a1)
    {
        Kernel.Set(a0, "transformBy", Kernel.Snap(a1, sizeof(AstGeomMatrix3d)));
    }

    public static void DestructCloneController(ASObjectsAPI.CloneController* a0)
    {
    }

    public static int DetectNode(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "DetectNode");
        return Kernel.At(found, 0, default(int));
    }

    public static void SetOutputReportId(ASObjectsAPI.UserAutoConstructionObject* a0, int a1)
    {
        Kernel.Set(a0, "OutputReportId", Kernel.V(a1));
    }

    public static int GetApprovalStatus(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "ApprovalStatus");
        return Kernel.At(found, 0, default(int));
    }

    public static bool GetUseDetailedTorsors(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "UseDetailedTorsors");
        return Kernel.At(found, 0, default(bool));
    }

    public static void SetUseDetailedTorsors(ASObjectsAPI.UserAutoConstructionObject* a0, bool a1)
    {
        Kernel.Set(a0, "UseDetailedTorsors", Kernel.V(a1));
    }

    public static int CheckStatus(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "CheckStatus");
        return Kernel.At(found, 0, default(int));
    }

    public static void SaveData(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
    }

    public static bool GetUpdateWhenDriverFeatChanged(ASObjectsAPI.UserAutoConstructionObject* a0)
    {
        object[] found = Kernel.Get(a0, "UpdateWhenDriverFeatChanged");
        return Kernel.At(found, 0, default(bool));
    }

    public static bool GetUseCompoundAsOneBeam(ASObjectsAPI.CompoundBeam* a0)
    {
        object[] found = Kernel.Get(a0, "UseCompoundAsOneBeam");
        return Kernel.At(found, 0, default(bool));
    }

    public static void SetUseCompoundAsOneBeam(ASObjectsAPI.CompoundBeam* a0, bool a1)
    {
        Kernel.Set(a0, "UseCompoundAsOneBeam", Kernel.V(a1));
    }

    public static ASObjectsAPI.FilerObject* GetJoint(ASObjectsAPI.CompoundBeam* a0)
    {
        object[] found = Kernel.Get(a0, "Joint");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static void SetLengthAt(ASObjectsAPI.BeamTapered* a0, int a1, double a2)
    {
        Kernel.Set(a0, "LengthAt", Kernel.V(a1), Kernel.V(a2));
    }

    public static double GetLengthAt(ASObjectsAPI.BeamTapered* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "LengthAt", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void SetHeightAt(ASObjectsAPI.BeamTapered* a0, int a1, double a2)
    {
        Kernel.Set(a0, "HeightAt", Kernel.V(a1), Kernel.V(a2));
    }

    public static double GetHeightAt(ASObjectsAPI.BeamTapered* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "HeightAt", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    public static void AddSegment(ASObjectsAPI.BeamTapered* a0, double a1, double a2, double a3)
    {
        Kernel.Set(a0, "AddSegment", Kernel.V(a1), Kernel.V(a2), Kernel.V(a3));
    }

    public static void RemoveSegment(ASObjectsAPI.BeamTapered* a0, int a1)
    {
        Kernel.Set(a0, "RemoveSegment", Kernel.V(a1));
    }

}

internal static unsafe partial class StorageManager_Property
{
    public static ASObjectsAPI.FilerObject.eObjectType ClassTypeFilter_Filter(ASObjectsAPI.ClassTypeFilter* a0, ASObjectsAPI.FilerObject.eObjectType a1)
    {
        return ObjectsApiEntry.ClassTypeFilterAccepts(a0, (int)a1) ? a1 : (ASObjectsAPI.FilerObject.eObjectType)(-1);
    }

    public static ASObjectsAPI.FilerObject* DatabaseIterator_Next(ASObjectsAPI.DatabaseIterator* a0)
    {
        object[] found = Kernel.Get(a0, "Next");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static int DatabaseIterator_NumberOfObjects(ASObjectsAPI.DatabaseIterator* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfObjects");
        return Kernel.At(found, 0, default(int));
    }

}

internal static unsafe partial class Plate_Methods
{
    public static int MoveBaseContourEdgeTo(ASObjectsAPI.Plate* a0, int a1, AstGeomPoint3d* a2)
    {
        object[] found = Kernel.Get(a0, "MoveBaseContourEdgeTo", Kernel.V(a1), Kernel.Snap(a2, sizeof(AstGeomPoint3d)));
        return Kernel.At(found, 0, default(int));
    }

}

internal static unsafe partial class FoldedPlate_Property
{
    public static int Get_MainFoldId(ASObjectsAPI.FoldedPlate* a0)
    {
        object[] found = Kernel.Get(a0, "MainFoldId");
        return Kernel.At(found, 0, default(int));
    }

    public static void Set_MainFoldId(ASObjectsAPI.FoldedPlate* a0, int a1)
    {
        Kernel.Set(a0, "MainFoldId", Kernel.V(a1));
    }

    public static ASObjectsAPI.FilerObject* Get_MainFold(ASObjectsAPI.FoldedPlate* a0)
    {
        object[] found = Kernel.Get(a0, "MainFold");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static void Set_MainFold(ASObjectsAPI.FoldedPlate* a0, ASObjectsAPI.PlateFold* a1)
    {
        Kernel.Set(a0, "MainFold", Kernel.P(a1));
    }

    public static int Get_Id(ASObjectsAPI.PlateFold* a0)
    {
        object[] found = Kernel.Get(a0, "Id");
        return Kernel.At(found, 0, default(int));
    }

    public static void Set_Id(ASObjectsAPI.PlateFold* a0, int a1)
    {
        Kernel.Set(a0, "Id", Kernel.V(a1));
    }

    public static ASObjectsAPI.FilerObject* Get_Parent(ASObjectsAPI.PlateFold* a0)
    {
        object[] found = Kernel.Get(a0, "Parent");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static void Set_Parent(ASObjectsAPI.PlateFold* a0, ASObjectsAPI.FoldedPlate* a1)
    {
        Kernel.Set(a0, "Parent", Kernel.P(a1));
    }

    public static ASObjectsAPI.FilerObject* Get_Driver(ASObjectsAPI.PlateFold* a0)
    {
        object[] found = Kernel.Get(a0, "Driver");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static ASObjectsAPI.FilerObject* Get_MainPlate(ASObjectsAPI.PlateFold* a0)
    {
        object[] found = Kernel.Get(a0, "MainPlate");
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

}

internal static unsafe partial class FoldedPlate_Methods
{
    public static ASObjectsAPI.FilerObject* GetFold(ASObjectsAPI.FoldedPlate* a0, AstGeomPoint3d* a1)
    {
        object[] found = Kernel.Get(a0, "Fold", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static ASObjectsAPI.FilerObject* GetFold(ASObjectsAPI.FoldedPlate* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "Fold", Kernel.V(a1));
        return (ASObjectsAPI.FilerObject*)Kernel.Ptr(found, 0);
    }

    public static void AddFold(ASObjectsAPI.FoldedPlate* a0, ASObjectsAPI.PlateFold* a1)
    {
        Kernel.Set(a0, "AddFold", Kernel.P(a1));
    }

    public static void RemoveFold(ASObjectsAPI.FoldedPlate* a0, ASObjectsAPI.PlateFold* a1)
    {
        Kernel.Set(a0, "RemoveFold", Kernel.P(a1));
    }

    public static void Update(ASObjectsAPI.FoldedPlate* a0)
    {
    }

}

internal static unsafe partial class FootingIsolated_Property
{
    public static double PlateBase_Get_Portioning(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "Portioning");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateBase_Set_Portioning(ASObjectsAPI.PlateBase* a0, double a1)
    {
        Kernel.Set(a0, "Portioning", Kernel.V(a1));
    }

    public static double PlateBase_Get_Thickness(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "Thickness");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateBase_Set_Thickness(ASObjectsAPI.PlateBase* a0, double a1)
    {
        Kernel.Set(a0, "Thickness", Kernel.V(a1));
    }

    public static int PlateBase_Get_TopIsZPositive(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "TopIsZPositive");
        return Kernel.At(found, 0, default(int));
    }

    public static void PlateBase_Set_TopIsZPositive(ASObjectsAPI.PlateBase* a0, short a1)
    {
        Kernel.Set(a0, "TopIsZPositive", Kernel.V(a1));
    }

    public static double PlateBase_Get_LowerZPos(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "LowerZPos");
        return Kernel.At(found, 0, default(double));
    }

    public static double PlateBase_Get_UpperZPos(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "UpperZPos");
        return Kernel.At(found, 0, default(double));
    }

    public static double PlateBase_Get_LengthIncrement(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "LengthIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateBase_Set_LengthIncrement(ASObjectsAPI.PlateBase* a0, double a1)
    {
        Kernel.Set(a0, "LengthIncrement", Kernel.V(a1));
    }

    public static double PlateBase_Get_RadIncrement(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "RadIncrement");
        return Kernel.At(found, 0, default(double));
    }

    public static void PlateBase_Set_RadIncrement(ASObjectsAPI.PlateBase* a0, double a1)
    {
        Kernel.Set(a0, "RadIncrement", Kernel.V(a1));
    }

    public static void PlateBase_Set_Offset(ASObjectsAPI.PlateBase* a0, AstGeomVector2d* a1)
    {
        Kernel.Set(a0, "Offset", Kernel.Snap(a1, sizeof(AstGeomVector2d)));
    }

    public static int PlateBase_IsPntInSys(ASObjectsAPI.PlateBase* a0, AstGeomPoint3d* a1)
    {
        object[] found = Kernel.Get(a0, "IsPntInSys", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
        return Kernel.At(found, 0, default(int));
    }

    public static int PlateBase_IsVertexManipulationPossible(ASObjectsAPI.PlateBase* a0)
    {
        object[] found = Kernel.Get(a0, "IsVertexManipulationPossible");
        return Kernel.At(found, 0, default(int));
    }

    public static bool PlateBase_RemoveVertexNear(ASObjectsAPI.PlateBase* a0, AstGeomPoint3d* a1)
    {
        object[] found = Kernel.Get(a0, "RemoveVertexNear", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
        return Kernel.At(found, 0, default(bool));
    }

    public static bool PlateBase_SplitEdgeNear(ASObjectsAPI.PlateBase* a0, AstGeomPoint3d* a1)
    {
        object[] found = Kernel.Get(a0, "SplitEdgeNear", Kernel.Snap(a1, sizeof(AstGeomPoint3d)));
        return Kernel.At(found, 0, default(bool));
    }

}

namespace ASObjectsAPI
{
public unsafe partial struct CADAccess
{
    internal static double ModelViewObject_GetScale(ASObjectsAPI.ModelViewObject* a0)
    {
        object[] found = Kernel.Get(a0, "Scale");
        return Kernel.At(found, 0, default(double));
    }

    internal static void ModelViewObject_SetScale(ASObjectsAPI.ModelViewObject* a0, double a1)
    {
        Kernel.Set(a0, "Scale", Kernel.V(a1));
    }

    internal static int ModelViewObject_GetDetailStyle(ASObjectsAPI.ModelViewObject* a0)
    {
        object[] found = Kernel.Get(a0, "DetailStyle");
        return Kernel.At(found, 0, default(int));
    }

    internal static int ModelViewObject_GetDetailStyleLocation(ASObjectsAPI.ModelViewObject* a0)
    {
        object[] found = Kernel.Get(a0, "DetailStyleLocation");
        return Kernel.At(found, 0, default(int));
    }

    internal static bool ModelViewObject_SupportsDetailingDisable(ASObjectsAPI.ModelViewObject* a0)
    {
        object[] found = Kernel.Get(a0, "SupportsDetailingDisable");
        return Kernel.At(found, 0, default(bool));
    }

    internal static bool ModelViewObject_GetDisableDetailing(ASObjectsAPI.ModelViewObject* a0)
    {
        object[] found = Kernel.Get(a0, "DisableDetailing");
        return Kernel.At(found, 0, default(bool));
    }

    internal static void ModelViewObject_SetDisableDetailing(ASObjectsAPI.ModelViewObject* a0, bool a1)
    {
        Kernel.Set(a0, "DisableDetailing", Kernel.V(a1));
    }

    internal static int WorkingPlane_GetWorkingPlaneLinkBehavior(ASObjectsAPI.WorkingPlane* a0)
    {
        object[] found = Kernel.Get(a0, "WorkingPlaneLinkBehavior");
        return Kernel.At(found, 0, default(int));
    }

    internal static void WorkingPlane_SetWorkingPlaneLinkBehavior(ASObjectsAPI.WorkingPlane* a0, int a1)
    {
        Kernel.Set(a0, "WorkingPlaneLinkBehavior", Kernel.V(a1));
    }

    internal static int ConnectionHoleBeam_GetEnd(ASObjectsAPI.ConnectionHoleBeam* a0)
    {
        object[] found = Kernel.Get(a0, "End");
        return Kernel.At(found, 0, default(int));
    }

}

public unsafe partial struct UnfoldedStraightBeam
{
    internal static double GetThickness(ASObjectsAPI.UnfoldedStraightBeam* a0)
    {
        object[] found = Kernel.Get(a0, "Thickness");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetThickness(ASObjectsAPI.UnfoldedStraightBeam* a0, double a1)
    {
        Kernel.Set(a0, "Thickness", Kernel.V(a1));
    }

    internal static double GetPortioning(ASObjectsAPI.UnfoldedStraightBeam* a0)
    {
        object[] found = Kernel.Get(a0, "Portioning");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetPortioning(ASObjectsAPI.UnfoldedStraightBeam* a0, double a1)
    {
        Kernel.Set(a0, "Portioning", Kernel.V(a1));
    }

    internal static int GetSectionType(ASObjectsAPI.UnfoldedStraightBeam* a0, AstGeomPolyline3d* a1)
    {
        object[] found = Kernel.Get(a0, "SectionType", Kernel.Keep(a1));
        return Kernel.At(found, 0, default(int));
    }

    internal static void SetCrossSection(ASObjectsAPI.UnfoldedStraightBeam* a0, AstGeomPolyline3d* a1)
    {
        Kernel.Set(a0, "CrossSection", Kernel.Keep(a1));
    }

    internal static int GetNumberOfVertices(ASObjectsAPI.UnfoldedStraightBeam* a0)
    {
        object[] found = Kernel.Get(a0, "NumberOfVertices");
        return Kernel.At(found, 0, default(int));
    }

    internal static void SetVertexAt(ASObjectsAPI.UnfoldedStraightBeam* a0, int a1, AstGeomPoint3d* a2)
    {
        Kernel.Set(a0, "VertexAt", Kernel.V(a1), Kernel.Snap(a2, sizeof(AstGeomPoint3d)));
    }

    internal static double GetRadiusAt(ASObjectsAPI.UnfoldedStraightBeam* a0, int a1)
    {
        object[] found = Kernel.Get(a0, "RadiusAt", Kernel.V(a1));
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetRadiusAt(ASObjectsAPI.UnfoldedStraightBeam* a0, int a1, double a2)
    {
        Kernel.Set(a0, "RadiusAt", Kernel.V(a1), Kernel.V(a2));
    }

    internal static bool IsClosed(ASObjectsAPI.UnfoldedStraightBeam* a0)
    {
        object[] found = Kernel.Get(a0, "IsClosed");
        return Kernel.At(found, 0, default(bool));
    }

}

public unsafe partial struct SpecialPart
{
    internal static double GetWeight(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "Weight");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetWeight(ASObjectsAPI.SpecialPart* a0, double a1)
    {
        Kernel.Set(a0, "Weight", Kernel.V(a1));
    }

    internal static double GetScale(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "Scale");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetScale(ASObjectsAPI.SpecialPart* a0, double a1)
    {
        Kernel.Set(a0, "Scale", Kernel.V(a1));
    }

    internal static double GetPaintArea(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "PaintArea");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetPaintArea(ASObjectsAPI.SpecialPart* a0, double a1)
    {
        Kernel.Set(a0, "PaintArea", Kernel.V(a1));
    }

    internal static double GetLength(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "Length");
        return Kernel.At(found, 0, default(double));
    }

    internal static double GetWidth(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "Width");
        return Kernel.At(found, 0, default(double));
    }

    internal static double GetHeight(ASObjectsAPI.SpecialPart* a0)
    {
        object[] found = Kernel.Get(a0, "Depth");
        return Kernel.At(found, 0, default(double));
    }

}

public unsafe partial struct StraightBeam
{
    internal static int HasValidSawCut(ASObjectsAPI.StraightBeam* a0)
    {
        object[] found = Kernel.Get(a0, "HasValidSawCut");
        return Kernel.At(found, 0, default(int));
    }

}

public unsafe partial struct BentBeamBase
{
    internal static double GetCurveOffset(ASObjectsAPI.BentBeamBase* a0)
    {
        object[] found = Kernel.Get(a0, "CurveOffset");
        return Kernel.At(found, 0, default(double));
    }

    internal static double GetOffsetCurveRadius(ASObjectsAPI.BentBeamBase* a0)
    {
        object[] found = Kernel.Get(a0, "OffsetCurveRadius");
        return Kernel.At(found, 0, default(double));
    }

    internal static double GetSystemlineRadius(ASObjectsAPI.BentBeamBase* a0)
    {
        object[] found = Kernel.Get(a0, "SystemlineRadius");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetSystemline(ASObjectsAPI.BentBeamBase* a0, AstGeomPoint3d* a1, AstGeomPoint3d* a2, AstGeomPoint3d* a3)
    {
        Kernel.Set(a0, "Systemline", Kernel.Snap(a1, sizeof(AstGeomPoint3d)), Kernel.Snap(a2, sizeof(AstGeomPoint3d)), Kernel.Snap(a3, sizeof(AstGeomPoint3d)));
    }

}

public unsafe partial struct Hole
{
    /// <summary>The hole's kind: round (kHole, 1), as every hole made here is, unless another was stored.</summary>
    internal static int GetHoleType(ASObjectsAPI.Hole* a0)
    {
        object[] found = Kernel.Get(a0, "Type");
        return Kernel.At(found, 0, 1);
    }

    internal static double GetDiameter(ASObjectsAPI.Hole* a0)
    {
        object[] found = Kernel.Get(a0, "Diameter");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetDiameter(ASObjectsAPI.Hole* a0, double a1)
    {
        Kernel.Set(a0, "Diameter", Kernel.V(a1));
    }

}

public unsafe partial struct SlottedHole
{
    internal static double GetSlotLength(ASObjectsAPI.SlottedHole* a0)
    {
        object[] found = Kernel.Get(a0, "SlotLength");
        return Kernel.At(found, 0, default(double));
    }

    internal static void SetSlotLength(ASObjectsAPI.SlottedHole* a0, double a1)
    {
        Kernel.Set(a0, "SlotLength", Kernel.V(a1));
    }

    internal static int GetSlotDirection(ASObjectsAPI.SlottedHole* a0)
    {
        object[] found = Kernel.Get(a0, "SlotDirection");
        return Kernel.At(found, 0, default(int));
    }

    internal static void SetSlotDirection(ASObjectsAPI.SlottedHole* a0, ASObjectsAPI.SlottedHole.eDirection a1)
    {
        Kernel.Set(a0, "SlotDirection", Kernel.V(a1));
    }

}

}