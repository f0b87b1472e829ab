// Stand-in for the steel kernel's joints and their nodes: what drives a joint, the node beside it.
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
