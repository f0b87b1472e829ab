// Stand-in for the steel kernel's joints and their nodes: what drives a joint, the node beside it.
using System;
using System.Collections.Generic;

internal static unsafe partial class Module1
{
    /// <summary>
    /// The node of a joint (an automatic construction object), made on first use in the joint's
    /// database.
    /// </summary>
    public static ASObjectsAPI.Node* AutoConstructionObject_get_AdjacentNode(ASObjectsAPI.AutoConstructionObject* joint)
    {
        KernelObject j = NativeHeap.Cell<KernelObject>(joint);
        if (j == null) return null;
        void* node = Kernel.Ptr(Kernel.Get(joint, "AdjacentNode"), 0);
        if (node == null)
        {
            node = ObjectsApiEntry.NewFilerObject((int)ASObjectsAPI.FilerObject.eObjectType.kNode);
            ObjectsApiEntry.FilerObjectBind((ASObjectsAPI.FilerObject*)node, typeof(Autodesk.AdvanceSteel.StructuralAnalysis.Node), (int)ASObjectsAPI.FilerObject.eObjectType.kNode);
            NativeHeap.Cell<KernelObject>(node).Owner = (System.IntPtr)joint;
            if (j.Database != null)
            {
                KernelObject n = NativeHeap.Cell<KernelObject>(node);
                n.Handle = KernelObject.NextHandle();
                n.Database = j.Database;
                j.Database.Objects[n.Handle] = new IntPtrBox { Pointer = (System.IntPtr)node };
            }
            Kernel.Set(joint, "AdjacentNode", Kernel.P(node));
        }
        return (ASObjectsAPI.Node*)node;
    }

    public static ASObjectsAPI.AutoConstructionObject* Node_get_AdjacentAutoConstructionObject(ASObjectsAPI.Node* node)
    {
        return (ASObjectsAPI.AutoConstructionObject*)ObjectsApiEntry.Owner(node);
    }
}

internal static unsafe partial class Native
{
    /// <summary>A joint's input objects are the objects that drive it.</summary>
    public static void ClearInputObjects(ASObjectsAPI.UserAutoConstructionObject* joint)
    {
        Kernel.Obj(joint).Drivers.Clear();
    }

    public static void AddInputObject(ASObjectsAPI.UserAutoConstructionObject* joint, ASObjectsAPI.FilerObject* input, int groupId)
    {
        ObjectsApiEntry.AddDriver(joint, input);
        Kernel.Set(joint, "InputGroup", Kernel.V(ObjectsApiEntry.FilerObjectGetHandle(input)), Kernel.V(groupId));
    }
}

internal static unsafe partial class Native
{
    /// <summary>The joint's parameters, as the filer that reads them (the joint keeps them itself).</summary>
    public static void* Save(ASObjectsAPI.UserAutoConstructionObject* joint)
    {
        return joint;
    }
}

/// <summary>
/// A node's lists: the joints related to it, and per element end (NodeElemKey: element index and
/// end) the element's info, which holds the efforts the node passes to that element.
/// </summary>
internal static unsafe partial class Module1
{
    private static List<IntPtr> Relations(void* node)
    {
        KernelObject o = Kernel.Obj(node);
        object[] found = o.Lookup("JointRelations", new object[0]);
        if (found != null) return (List<IntPtr>)found[0];
        List<IntPtr> list = new List<IntPtr>();
        o.Store("JointRelations", new object[] { list });
        return list;
    }

    public static void Node__AddJointRelation(ASObjectsAPI.Node* node, ASObjectsAPI.AutoConstructionObject* joint)
    {
        if (joint != null && !Relations(node).Contains((IntPtr)joint)) Relations(node).Add((IntPtr)joint);
    }

    public static int Node__RemoveJointRelation(ASObjectsAPI.Node* node, ASObjectsAPI.AutoConstructionObject* joint)
    {
        return Relations(node).Remove((IntPtr)joint) ? 1 : 0;
    }

    public static ASObjectsAPI.AutoConstructionObject* Node__GetJointRelation(ASObjectsAPI.Node* node, int index)
    {
        List<IntPtr> list = Relations(node);
        return index >= 0 && index < list.Count ? (ASObjectsAPI.AutoConstructionObject*)list[index] : null;
    }

    public static int Node_get_JointRelationLength(ASObjectsAPI.Node* node) { return Relations(node).Count; }

    private static object[] Key(ASObjectsAPI.NodeElemKey* key)
    {
        return new object[] { Kernel.V(NodeElemKey_get_ElementIndex(key)), Kernel.V(NodeElemKey_get_ElementEnd(key)) };
    }

    private static ASObjectsAPI.NodeElemInfo* Info(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, bool make)
    {
        object[] k = Key(key);
        void* info = Kernel.Ptr(Kernel.Obj(node).Lookup("ElementInfo", k), 0);
        if (info == null && make)
        {
            info = Kernel.NewObject();
            Kernel.Obj(node).Store("ElementInfo", new[] { k[0], k[1], (object)(IntPtr)info });
        }
        return (ASObjectsAPI.NodeElemInfo*)info;
    }

    /// <summary>The info goes to the next element index without one (end 0).</summary>
    public static void Node__AddElementInfo(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemInfo* info)
    {
        KernelObject o = Kernel.Obj(node);
        long index = 0;
        while (o.Lookup("ElementInfo", new object[] { index, 0L }) != null) index++;
        o.Store("ElementInfo", new object[] { index, 0L, (IntPtr)info });
    }

    public static ASObjectsAPI.NodeElemInfo* Node__GetElementInfo(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key) { return Info(node, key, false); }

    public static int Node__SetElementInfo(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, ASObjectsAPI.NodeElemInfo* info)
    {
        if (!NodeElemKey_get_IsValid(key)) return 0;
        object[] k = Key(key);
        Kernel.Obj(node).Store("ElementInfo", new[] { k[0], k[1], (object)(IntPtr)info });
        return 1;
    }

    public static ASObjectsAPI.NodeElemInfo* Node__RemoveElementInfo(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key)
    {
        ASObjectsAPI.NodeElemInfo* info = Info(node, key, false);
        if (info != null)
        {
            object[] k = Key(key);
            Kernel.Obj(node).Values["ElementInfo"].RemoveAll(e => Equals(e[0], k[0]) && Equals(e[1], k[1]));
        }
        return info;
    }

    public static ASObjectsAPI.Effort* Node_GetEffort(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, int index)
    {
        ASObjectsAPI.NodeElemInfo* info = Info(node, key, false);
        return info == null ? null : NodeElemInfo_GetEffort(info, index);
    }

    public static int Node__AddEffort(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, ASObjectsAPI.Effort* effort)
    {
        if (!NodeElemKey_get_IsValid(key) || effort == null) return 0;
        NodeElemInfo_AddEffort(Info(node, key, true), effort);
        return 1;
    }

    public static int Node__SetEffort(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, int index, ASObjectsAPI.Effort* effort)
    {
        ASObjectsAPI.NodeElemInfo* info = Info(node, key, false);
        return info == null ? 0 : NodeElemInfo_SetEffort(info, index, effort);
    }

    public static int Node__RemoveEffort(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key, int index)
    {
        ASObjectsAPI.NodeElemInfo* info = Info(node, key, false);
        return info == null ? 0 : NodeElemInfo_RemoveEffort(info, index);
    }

    public static int Node_GetEffortLength(ASObjectsAPI.Node* node, ASObjectsAPI.NodeElemKey* key)
    {
        ASObjectsAPI.NodeElemInfo* info = Info(node, key, false);
        return info == null ? 0 : NodeElemInfo_get_Count(info);
    }

    // an element's info: its efforts
    public static ASObjectsAPI.Effort* NodeElemInfo_GetEffort(ASObjectsAPI.NodeElemInfo* info, int index)
    {
        List<object> items = Kernel.Obj(info).Items;
        return index >= 0 && index < items.Count ? (ASObjectsAPI.Effort*)(IntPtr)items[index] : null;
    }

    public static void NodeElemInfo_AddEffort(ASObjectsAPI.NodeElemInfo* info, ASObjectsAPI.Effort* effort)
    {
        if (effort != null) Kernel.Obj(info).Items.Add((IntPtr)effort);
    }

    public static int NodeElemInfo_SetEffort(ASObjectsAPI.NodeElemInfo* info, int index, ASObjectsAPI.Effort* effort)
    {
        List<object> items = Kernel.Obj(info).Items;
        if (index < 0 || index >= items.Count || effort == null) return 0;
        items[index] = (IntPtr)effort;
        return 1;
    }

    public static int NodeElemInfo_RemoveEffort(ASObjectsAPI.NodeElemInfo* info, int index)
    {
        List<object> items = Kernel.Obj(info).Items;
        if (index < 0 || index >= items.Count) return 0;
        items.RemoveAt(index);
        return 1;
    }

    public static int NodeElemInfo_get_Count(ASObjectsAPI.NodeElemInfo* info) { return Kernel.Obj(info).Items.Count; }

    // an element end: its index (-1 until set) and end
    public static bool NodeElemKey_get_IsValid(ASObjectsAPI.NodeElemKey* key) { return NodeElemKey_get_ElementIndex(key) >= 0; }

    public static int NodeElemKey_get_ElementIndex(ASObjectsAPI.NodeElemKey* key) { return Kernel.R(Kernel.Get(key, "ElementIndex"), -1); }

    public static int NodeElemKey_get_ElementEnd(ASObjectsAPI.NodeElemKey* key) { return Kernel.R(Kernel.Get(key, "ElementEnd"), 0); }
}

internal static unsafe partial class Native
{
    /// <summary>
    /// Updates a joint in a database: tells UserAutoConstructionObject's listeners that the
    /// update begins and that it is done (its inputs and parameters are already stored).
    /// </summary>
    public static void UpdateDrivenConstruction(ASObjectsAPI.PassiveConstructionObject* joint)
    {
        KernelObject j = NativeHeap.Cell<KernelObject>(joint);
        if (j == null || j.Database == null) return;
        Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase db = new Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase((ASObjectsAPI.OpenDatabase*)j.Database.Self);
        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.JointBeginUpdate(db, new Autodesk.AdvanceSteel.CADLink.Database.ObjectId(j.Handle));
        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.JointUpdated(db, new Autodesk.AdvanceSteel.CADLink.Database.ObjectId(j.Handle));
    }

    public static void UpdateDependencies() { }
}
