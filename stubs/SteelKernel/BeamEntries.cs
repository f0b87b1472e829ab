// Stand-in for the steel kernel's beam geometry: the system line from its start and end points.
internal static unsafe partial class ObjectsApiEntry
{
    private static double[] BeamEnd(void* beam, bool start)
    {
        byte[] b = Kernel.R<byte[]>(Kernel.Get(beam, start ? "SysStart" : "SysEnd"), null);
        double[] v = new double[3];
        if (b != null)
            for (int i = 0; i < 3; i++) v[i] = System.BitConverter.ToDouble(b, i * 8);
        return v;
    }

    /// <summary>
    /// The length of the beam's body: the system line less what the shortening features at its
    /// ends cut off.
    /// </summary>
    public static double BeamLength(void* beam)
    {
        double length = Module1.dvf((ASObjectsAPI.Beam*)beam);
        foreach (object item in Kernel.Obj(beam).Items)
        {
            KernelObject f = NativeHeap.Cell<KernelObject>((void*)(System.IntPtr)item);
            if (f != null && f.Kind == (int)ASObjectsAPI.FilerObject.eObjectType.kBeamShortening)
                length -= GetDouble((void*)(System.IntPtr)item, "InsLength");
        }
        return length;
    }

    /// <summary>The volume of the beam's body (mm3): its section's area along its length.</summary>
    public static double BeamVolume(void* beam)
    {
        Autodesk.AdvanceSteel.Profiles.ProfileType section = Autodesk.AdvanceSteel.Profiles.ProfilesManager.GetProfileType(new Autodesk.AdvanceSteel.Profiles.ProfileName(GetText(beam, "SectionName")));
        return section == null ? 0 : section.Area * BeamLength(beam);
    }

    /// <summary>
    /// The weight of a plate's or a beam's body in steel (7.85e-6 kg per cubic millimetre); 0 for
    /// other objects.
    /// </summary>
    public static double SteelWeight(void* p)
    {
        KernelObject o = Kernel.Obj(p);
        if (o.Contour != null)
            return FootingIsolated_Property.PlateBase_GetWeight((ASObjectsAPI.PlateBase*)p, 0);
        return o.ManagedType != null && typeof(Autodesk.AdvanceSteel.Modelling.Beam).IsAssignableFrom(o.ManagedType) ? BeamVolume(p) * 7.85e-6 : 0;
    }

    /// <summary>The start (or end) point moved offset along the system line, towards the other end.</summary>
    public static void* BeamPointAt(void* beam, bool start, double offset)
    {
        double[] s = BeamEnd(beam, true), e = BeamEnd(beam, false);
        double[] dir = V.Unit(start ? V.Sub(e, s) : V.Sub(s, e));
        return V.Block(sizeof(AstGeomPoint3d), V.Add(start ? s : e, V.Mul(dir, offset)));
    }

    public static double[] GetDoubles(void* p, string key, int count)
    {
        object[] found = Kernel.Get(p, key);
        double[] values = new double[count];
        for (int i = 0; i < count; i++) values[i] = Kernel.At(found, i, 0.0);
        return values;
    }

    internal static double SysLength(void* beam)
    {
        return V.Len(V.Sub(BeamEnd(beam, false), BeamEnd(beam, true)));
    }
}

internal static unsafe partial class Module1
{
    public static double dvf(ASObjectsAPI.Beam* beam) { return ObjectsApiEntry.SysLength(beam); }

    public static void dum(ASObjectsAPI.Beam* beam, AstGeomPoint3d* start, AstGeomPoint3d* end)
    {
        duo(beam, start);
        dun(beam, end);
    }

    public static bool duo(ASObjectsAPI.Beam* beam, AstGeomPoint3d* start)
    {
        Kernel.Set(beam, "SysStart", Kernel.Snap(start, sizeof(AstGeomPoint3d)));
        return true;
    }

    public static bool dun(ASObjectsAPI.Beam* beam, AstGeomPoint3d* end)
    {
        Kernel.Set(beam, "SysEnd", Kernel.Snap(end, sizeof(AstGeomPoint3d)));
        return true;
    }
}
