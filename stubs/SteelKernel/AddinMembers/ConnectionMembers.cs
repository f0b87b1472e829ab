// Stand-in for members of the steel kernel's joints and connections that the steel add-in calls and Autodesk.AdvanceSteel lacks: joints keep their design settings; no design engine runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Effort = Autodesk.AdvanceSteel.StructuralAnalysis.Effort;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;

public static unsafe class ConnectionMembers
{
    private static void* P(FilerObject fo) { return fo.GetFilerObject(); }

    /// <summary>A new kernel object wrapped in the managed class T.</summary>
    internal static T New<T>(FilerObject.eObjectType kind) where T : FilerObject
    {
        ASObjectsAPI.FilerObject* p = ObjectsApiEntry.NewFilerObject((int)kind);
        ObjectsApiEntry.FilerObjectBind(p, typeof(T), (int)kind);
        return (T)FilerObject.GetFilerObject(p);
    }

    /// <summary>Writes the object to the database (the current document's when none is given).</summary>
    private static void WriteTo(FilerObject fo, OpenDatabase db)
    {
        KernelObject o = Kernel.Obj(P(fo));
        KernelDatabase kdb = db == null ? null : NativeHeap.Cell<KernelDatabase>(db.Native);
        if (kdb == null)
        {
            fo.WriteToDb();
            return;
        }
        o.Handle = KernelObject.NextHandle();
        o.Database = kdb;
        kdb.Objects[o.Handle] = new IntPtrBox { Pointer = (IntPtr)P(fo) };
    }

    extension(UserDefinedConnection)
    {
        /// <summary>A connection template in the database: the main beam at its end, and the objects it drives.</summary>
        public static UserDefinedConnection CreateTemplate(OpenDatabase db, string name, Beam mainBeam, Beam.eEnd end, List<ObjectId> drivens)
        {
            UserDefinedConnection udc = Template(db, name, drivens, mainBeam);
            Kernel.Set(P(udc), "End", Kernel.V(end));
            return udc;
        }

        /// <summary>A template between two beams.</summary>
        public static UserDefinedConnection CreateTemplate(OpenDatabase db, string name, Beam beam1, Beam beam2, List<ObjectId> drivens)
        {
            return Template(db, name, drivens, beam1, beam2);
        }

        /// <summary>A template between three beams.</summary>
        public static UserDefinedConnection CreateTemplate(OpenDatabase db, string name, Beam beam1, Beam beam2, Beam beam3, List<ObjectId> drivens)
        {
            return Template(db, name, drivens, beam1, beam2, beam3);
        }
    }

    private static UserDefinedConnection Template(OpenDatabase db, string name, List<ObjectId> drivens, params Beam[] beams)
    {
        UserDefinedConnection udc = New<UserDefinedConnection>(FilerObject.eObjectType.kUserDefinedConnection);
        ObjectsApiEntry.SetText(P(udc), "Name", name);
        Kernel.Set(P(udc), "Drivens", drivens.Select(id => id.Handle).ToList());
        WriteTo(udc, db);
        foreach (Beam b in beams)
            ObjectsApiEntry.AddDriver(P(udc), P(b));
        return udc;
    }

    extension(UserDefinedConnectionInstance)
    {
        /// <summary>An instance of the named template of the database, driven by the input objects.</summary>
        public static UserDefinedConnectionInstance CreateFrom(OpenDatabase templateDb, string templateName, List<ObjectId> inputIds, List<Beam.eEnd> ends)
        {
            UserDefinedConnectionInstance udci = New<UserDefinedConnectionInstance>(FilerObject.eObjectType.kUserDefinedConnectionInstance);
            ObjectsApiEntry.SetText(P(udci), "TemplateName", templateName);
            ObjectsApiEntry.SetText(P(udci), "RuleName", templateName);
            Kernel.Set(P(udci), "Ends", ends.ToList());
            udci.WriteToDb();
            foreach (ObjectId id in inputIds)
            {
                FilerObject input = DatabaseManager.Open(id);
                if (input != null)
                    ObjectsApiEntry.AddDriver(P(udci), P(input));
            }
            return udci;
        }
    }

    extension(PassiveConstructionObject pco)
    {
        /// <summary>Each driver in the map is replaced by its value.</summary>
        public void ReplaceDrivers(Dictionary<ConstructionElement, ConstructionElement> replace, bool bUpdate)
        {
            List<long> drivers = Kernel.Obj(P(pco)).Drivers;
            foreach (KeyValuePair<ConstructionElement, ConstructionElement> kv in replace)
            {
                int i = drivers.IndexOf(Kernel.Obj(P(kv.Key)).Handle);
                if (i >= 0)
                    drivers[i] = Kernel.Obj(P(kv.Value)).Handle;
            }
        }
    }

    extension(CloneController)
    {
        /// <summary>
        /// The objects a copy of the given ones needs besides them: none, as a paste within one
        /// document links the copies to the objects they need, already there, by unique id.
        /// </summary>
        public static IEnumerable<FilerObject> GetRelatedObjects(List<FilerObject> objects) => new List<FilerObject>();
    }

    extension(UserAutoConstructionObject j)
    {
        public string NewRuleTypeRunName => ObjectsApiEntry.GetText(P(j), "RuleName");

        public void Load(IFiler filer)
        {
            ObjectsApiEntry.SetFilerItems(P(j), filer.GetItems());
        }

        public string NSAModuleInternalName { get => ObjectsApiEntry.GetText(P(j), "NSAModuleInternalName"); set => ObjectsApiEntry.SetText(P(j), "NSAModuleInternalName", value); }

        public string NSAModuleName { get => ObjectsApiEntry.GetText(P(j), "NSAModuleName"); set => ObjectsApiEntry.SetText(P(j), "NSAModuleName", value); }

        public string NSAModuleStandard { get => ObjectsApiEntry.GetText(P(j), "NSAModuleStandard"); set => ObjectsApiEntry.SetText(P(j), "NSAModuleStandard", value); }

        /// <summary>The design settings kept for the module.</summary>
        public IFiler SaveNSAModuleFiler(string module)
        {
            Filer filer = new Filer();
            Dictionary<string, object> items = Kernel.R<Dictionary<string, object>>(Kernel.Get(P(j), "NSAModuleFiler", module), null);
            if (items != null)
                foreach (KeyValuePair<string, object> kv in items)
                    filer.WriteItem(kv.Value, kv.Key);
            return filer;
        }

        public void LoadNSAModuleFiler(string module, IFiler filer)
        {
            Kernel.Set(P(j), "NSAModuleFiler", module, new Dictionary<string, object>(filer.GetItems()));
        }

        public void AddNSAModuleEffort(string module, string standard, Effort effort)
        {
            List<Effort> efforts = Kernel.R<List<Effort>>(Kernel.Get(P(j), "NSAModuleEfforts", module, standard), null) ?? new List<Effort>();
            efforts.Add(effort);
            Kernel.Set(P(j), "NSAModuleEfforts", module, standard, efforts);
        }

        public void RemoveNSAModuleEfforts(string module, string standard)
        {
            Kernel.Set(P(j), "NSAModuleEfforts", module, standard, new List<Effort>());
        }

        public void SetOutputReportPath(string path)
        {
            ObjectsApiEntry.SetText(P(j), "OutputReportPath", path);
        }

        public string GetLastReportFilename(bool overview)
        {
            return ObjectsApiEntry.GetText(P(j), overview ? "LastOverviewFilename" : "LastReportFilename");
        }

        /// <summary>No design engine is installed: no calculation runs and no report is written.</summary>
        public UserAutoConstructionObject.NodeStatus CheckJoint(out string reportFilename, out string overviewFilename)
        {
            reportFilename = overviewFilename = string.Empty;
            return UserAutoConstructionObject.NodeStatus.NodeUnknownStatus;
        }

        /// <summary>No design engine is installed: no calculation runs and no report is written.</summary>
        public UserAutoConstructionObject.NodeStatus PresizeJoint(out string reportFilename, out string overviewFilename)
        {
            reportFilename = overviewFilename = string.Empty;
            return UserAutoConstructionObject.NodeStatus.NodeUnknownStatus;
        }

        /// <summary>The design modules installed (none: no design engine is).</summary>
        public void GetAvailableDesignModules(ref Dictionary<string, string> modules, ref string version)
        {
            modules = new Dictionary<string, string>();
            version = string.Empty;
        }
    }
}

namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class ClassTypeFilter
    {
        /// <summary>What the filter answers for a class it rejects.</summary>
        public static class ObjectState
        {
            public const FilerObject.eObjectType isRejected = FilerObject.eObjectType.kUnknown;
        }
    }

    /// <summary>Finds the objects of a steel database by their unique ids.</summary>
    public class SteelPersistence
    {
        public unsafe FilerObject GetObject(object database, Guid uniqueId, bool openForWrite)
        {
            Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase db = database as Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase;
            KernelDatabase kdb = db == null ? null : NativeHeap.Cell<KernelDatabase>(db.Native);
            long handle = kdb == null ? 0 : kdb.HandleOf(uniqueId);
            return handle == 0 ? null : FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)kdb.Objects[handle].Pointer);
        }
    }
}
