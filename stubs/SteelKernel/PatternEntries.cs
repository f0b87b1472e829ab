// Stand-in for the steel kernel's patterns (bolts, anchors, holes) whose elements an arranger places,
// the owners of features, and the building structure of a database.
using System;
using System.Collections.Generic;

internal static unsafe partial class Module1
{
    private static ArrangerCell Arr(void* p) { return ObjectsApiEntry.ArrangerOf(p); }

    // BoltPattern, AnchorPattern: the counts and spacings are the arranger's
    public static int dwc(ASObjectsAPI.BoltPattern* p) { return Arr(p).NumberOfElements; }

    public static int dnr(ASObjectsAPI.AnchorPattern* p) { return dpr((ASObjectsAPI.Arranger*)ObjectsApiEntry.GetArranger(p)); }

    public static void dnq(ASObjectsAPI.AnchorPattern* p, int n) { dpq(ObjectsApiEntry.GetArranger(p), n); }

    public static int dnp(ASObjectsAPI.AnchorPattern* p) { return dpp(ObjectsApiEntry.GetArranger(p)); }

    public static void dno(ASObjectsAPI.AnchorPattern* p, int n) { dpo(ObjectsApiEntry.GetArranger(p), n); }

    public static double dnn(ASObjectsAPI.AnchorPattern* p) { return dpz(ObjectsApiEntry.GetArranger(p)); }

    public static void dnm(ASObjectsAPI.AnchorPattern* p, double v, int direction) { dpy(ObjectsApiEntry.GetArranger(p), v); }

    public static void dnm(ASObjectsAPI.AnchorPattern* p, double v) { dpy(ObjectsApiEntry.GetArranger(p), v); }

    public static double dnl(ASObjectsAPI.AnchorPattern* p) { return dpx(ObjectsApiEntry.GetArranger(p)); }

    public static void dnk(ASObjectsAPI.AnchorPattern* p, double v, int direction) { dpw(ObjectsApiEntry.GetArranger(p), v); }

    public static void dnk(ASObjectsAPI.AnchorPattern* p, double v) { dpw(ObjectsApiEntry.GetArranger(p), v); }

    public static double dnj(ASObjectsAPI.AnchorPattern* p) { return Arr(p).Dx; }

    public static void dni(ASObjectsAPI.AnchorPattern* p, double v) { dpu(ObjectsApiEntry.GetArranger(p), v); }

    public static double dnh(ASObjectsAPI.AnchorPattern* p) { return Arr(p).Dy; }

    public static void dng(ASObjectsAPI.AnchorPattern* p, double v) { dps(ObjectsApiEntry.GetArranger(p), v); }

    public static int dne(ASObjectsAPI.AnchorPattern* p) { return Arr(p).NumberOfElements; }

    public static void dnf(ASObjectsAPI.AnchorPattern* p, int n) { dqa(ObjectsApiEntry.GetArranger(p), n); }

    public static double dnc(ASObjectsAPI.AnchorPattern* p) { return Arr(p).Radius; }

    public static void dnb(ASObjectsAPI.AnchorPattern* p, double r) { dpg(ObjectsApiEntry.GetArranger(p), r); }

    public static double dms(ASObjectsAPI.AnchorPattern* p) { return dpz(ObjectsApiEntry.GetArranger(p)); }

    public static void dmr(ASObjectsAPI.AnchorPattern* p, double v) { dpy(ObjectsApiEntry.GetArranger(p), v); }

    public static double dmq(ASObjectsAPI.AnchorPattern* p) { return dpx(ObjectsApiEntry.GetArranger(p)); }

    public static void dmp(ASObjectsAPI.AnchorPattern* p, double v) { dpw(ObjectsApiEntry.GetArranger(p), v); }

    public static int dmn(ASObjectsAPI.AnchorPattern* p) { return Arr(p).BoundedSide; }

    public static void dmm(ASObjectsAPI.AnchorPattern* p, ASObjectsAPI.AnchorPattern.eBoundedSide side) { dpm(ObjectsApiEntry.GetArranger(p), (ASObjectsAPI.Arranger.eBoundedSide)side); }

    public static int dml(ASObjectsAPI.AnchorPattern* p) { return Arr(p).Type; }

    /// <summary>A pattern turned into a circle keeps its element count.</summary>
    public static void dmk(ASObjectsAPI.AnchorPattern* p, ASObjectsAPI.Arranger.eArrangerType type)
    {
        ArrangerCell a = Arr(p);
        int count = a.NumberOfElements;
        a.Type = (int)type;
        if (a.Type == 1 && a.Number == 0) a.Number = count;
    }

    /// <summary>A copy of the connector's arranger: the wrapper that gets it releases it.</summary>
    public static ASObjectsAPI.Arranger* cyy(ASObjectsAPI.Connector* p) { return dqj(ObjectsApiEntry.GetArranger(p)); }

    public static void cyz(ASObjectsAPI.Connector* p, ASObjectsAPI.Arranger* a) { ObjectsApiEntry.SetArranger(p, a); }

    // the parts features belong to
    public static ASObjectsAPI.FilerObject* edj(ASObjectsAPI.FeatureObject* p) { return (ASObjectsAPI.FilerObject*)ObjectsApiEntry.Owner(p); }

    public static ASObjectsAPI.FilerObject* cwd(ASObjectsAPI.BeamShortening* p) { return (ASObjectsAPI.FilerObject*)ObjectsApiEntry.Owner(p); }

    public static ASObjectsAPI.FilerObject* cui(ASObjectsAPI.BeamMultiContourNotch* p) { return (ASObjectsAPI.FilerObject*)ObjectsApiEntry.Owner(p); }

    public static ASObjectsAPI.FilerObject* cuy(ASObjectsAPI.BeamNotch* p) { return (ASObjectsAPI.FilerObject*)ObjectsApiEntry.Owner(p); }

    public static ASObjectsAPI.FilerObject* PlateFeat_GetPlate(ASObjectsAPI.PlateFeat* p, bool folded) { return (ASObjectsAPI.FilerObject*)ObjectsApiEntry.Owner(p); }

    public static void eda(ASObjectsAPI.FeatureObject* p) { }
}

namespace ASObjectsAPI
{
    public unsafe partial struct ConnectionHolePlate
    {
        internal static FilerObject* GetPlate(ConnectionHolePlate* p) { return (FilerObject*)ObjectsApiEntry.Owner(p); }
    }

    public unsafe partial struct CADAccess
    {
        internal static int CountableScrewBoltPattern_GetNx(ASObjectsAPI.CountableScrewBoltPattern* p) { return Module1.dpr(ObjectsApiEntry.GetArranger(p)); }

        internal static void CountableScrewBoltPattern_SetNx(ASObjectsAPI.CountableScrewBoltPattern* p, int n) { Module1.dpq(ObjectsApiEntry.GetArranger(p), n); }

        internal static int CountableScrewBoltPattern_GetNy(ASObjectsAPI.CountableScrewBoltPattern* p) { return Module1.dpp(ObjectsApiEntry.GetArranger(p)); }

        internal static void CountableScrewBoltPattern_SetNy(ASObjectsAPI.CountableScrewBoltPattern* p, int n) { Module1.dpo(ObjectsApiEntry.GetArranger(p), n); }

        internal static double CountableScrewBoltPattern_GetDx(ASObjectsAPI.CountableScrewBoltPattern* p) { return ObjectsApiEntry.ArrangerOf(p).Dx; }

        internal static void CountableScrewBoltPattern_SetDx(ASObjectsAPI.CountableScrewBoltPattern* p, double v) { Module1.dpu(ObjectsApiEntry.GetArranger(p), v); }

        internal static double CountableScrewBoltPattern_GetDy(ASObjectsAPI.CountableScrewBoltPattern* p) { return ObjectsApiEntry.ArrangerOf(p).Dy; }

        internal static void CountableScrewBoltPattern_SetDy(ASObjectsAPI.CountableScrewBoltPattern* p, double v) { Module1.dps(ObjectsApiEntry.GetArranger(p), v); }

        internal static double CountableScrewBoltPattern_GetLength(ASObjectsAPI.CountableScrewBoltPattern* p) { return Module1.dpz(ObjectsApiEntry.GetArranger(p)); }

        internal static double CountableScrewBoltPattern_GetHeight(ASObjectsAPI.CountableScrewBoltPattern* p) { return Module1.dpx(ObjectsApiEntry.GetArranger(p)); }

        internal static double FinitRectScrewBoltPattern_GetWx(ASObjectsAPI.FinitRectScrewBoltPattern* p) { return Module1.dpz(ObjectsApiEntry.GetArranger(p)); }

        internal static void FinitRectScrewBoltPattern_SetWx(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v) { Module1.dpy(ObjectsApiEntry.GetArranger(p), v); }

        internal static double FinitRectScrewBoltPattern_GetWy(ASObjectsAPI.FinitRectScrewBoltPattern* p) { return Module1.dpx(ObjectsApiEntry.GetArranger(p)); }

        internal static void FinitRectScrewBoltPattern_SetWy(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v) { Module1.dpw(ObjectsApiEntry.GetArranger(p), v); }

        internal static double FinitRectScrewBoltPattern_GetLength(ASObjectsAPI.FinitRectScrewBoltPattern* p) { return Module1.dpz(ObjectsApiEntry.GetArranger(p)); }

        internal static void FinitRectScrewBoltPattern_SetLength(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v) { Module1.dpy(ObjectsApiEntry.GetArranger(p), v); }

        internal static void FinitRectScrewBoltPattern_SetLength(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v, int direction) { Module1.dpy(ObjectsApiEntry.GetArranger(p), v); }

        internal static double FinitRectScrewBoltPattern_GetHeight(ASObjectsAPI.FinitRectScrewBoltPattern* p) { return Module1.dpx(ObjectsApiEntry.GetArranger(p)); }

        internal static void FinitRectScrewBoltPattern_SetHeight(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v) { Module1.dpw(ObjectsApiEntry.GetArranger(p), v); }

        internal static void FinitRectScrewBoltPattern_SetHeight(ASObjectsAPI.FinitRectScrewBoltPattern* p, double v, int direction) { Module1.dpw(ObjectsApiEntry.GetArranger(p), v); }

        internal static double CircleScrewBoltPattern_GetRadius(ASObjectsAPI.CircleScrewBoltPattern* p) { return ObjectsApiEntry.ArrangerOf(p).Radius; }

        internal static void CircleScrewBoltPattern_SetRadius(ASObjectsAPI.CircleScrewBoltPattern* p, double r) { Module1.dpg(ObjectsApiEntry.GetArranger(p), r); }

        internal static int CircleScrewBoltPattern_GetNumberOfScrews(ASObjectsAPI.CircleScrewBoltPattern* p) { return ObjectsApiEntry.ArrangerOf(p).NumberOfElements; }

        internal static void CircleScrewBoltPattern_SetNumberOfScrews(ASObjectsAPI.CircleScrewBoltPattern* p, int n) { Module1.dqa(ObjectsApiEntry.GetArranger(p), n); }

        internal static FilerObject* ConnectionHoleBeam_GetBeam(ConnectionHoleBeam* p) { return (FilerObject*)ObjectsApiEntry.Owner(p); }
    }

    public unsafe partial struct XRef
    {
        /// <summary>The current database's manager, made and written to it on first use.</summary>
        internal static BuildingStructureManager* BuildingStructureManager_GetBuildingStructureManager()
        {
            Document* doc = Module1.ecz();
            KernelDatabase db = ObjectsApiEntry.Db(doc);
            foreach (IntPtrBox box in db.Objects.Values)
            {
                KernelObject o = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
                if (o != null && o.Kind == (int)FilerObject.eObjectType.kBuildingStructureManager)
                    return (BuildingStructureManager*)box.Pointer;
            }
            FilerObject* manager = ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kBuildingStructureManager);
            ObjectsApiEntry.FilerObjectBind(manager, typeof(Autodesk.AdvanceSteel.BuildingStructure.BuildingStructureManager), (int)FilerObject.eObjectType.kBuildingStructureManager);
            ObjectsApiEntry.FilerObjectWriteToDb(manager, doc);
            return (BuildingStructureManager*)manager;
        }

        /// <summary>The object joins the database's building structure: the manager drives it.</summary>
        internal static void BuildingStructureManager_LinkObject(ConstructionElement* obj, OpenDatabase* db)
        {
            KernelObject o = NativeHeap.Cell<KernelObject>(obj);
            if (o == null) return;
            if (o.Database == null)
                foreach (object cell in NativeHeap.Cells())
                {
                    KernelDocument d = cell as KernelDocument;
                    if (d != null && d.Database == (IntPtr)db) ObjectsApiEntry.FilerObjectWriteToDb((FilerObject*)obj, (Document*)NativeHeap.Find(d));
                }
            KernelObject manager = NativeHeap.Cell<KernelObject>(BuildingStructureManager_GetBuildingStructureManager());
            if (!o.Drivers.Contains(manager.Handle)) o.Drivers.Add(manager.Handle);
        }

        internal static BuildingStructureTreeObjectData* BuildingStructureTreeObjectData_CreateNewNode()
        {
            return (BuildingStructureTreeObjectData*)Kernel.NewObject();
        }
    }

    public unsafe partial struct Hole
    {
        internal static bool IsSameWith(Hole* p, Hole* other)
        {
            return Kernel.Obj(p).Kind == Kernel.Obj(other).Kind && ObjectsApiEntry.GetDouble(p, "Diameter") == ObjectsApiEntry.GetDouble(other, "Diameter");
        }
    }
}
