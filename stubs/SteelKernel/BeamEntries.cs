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

    public static void BeamSetEnds(void* beam, AstGeomPoint3d* start, AstGeomPoint3d* end)
    {
        Kernel.Set(beam, "SysStart", Kernel.Snap(start, sizeof(AstGeomPoint3d)));
        Kernel.Set(beam, "SysEnd", Kernel.Snap(end, sizeof(AstGeomPoint3d)));
    }

    /// <summary>The length of the system line less the shortenings at both ends.</summary>
    public static double BeamLength(void* beam)
    {
        return V.Len(V.Sub(BeamEnd(beam, false), BeamEnd(beam, true))) - GetDouble(beam, "LengthOffsetStart") - GetDouble(beam, "LengthOffsetEnd");
    }

    /// <summary>The start (or end) point moved offset along the system line, towards the other end.</summary>
    public static void* BeamPointAt(void* beam, bool start, double offset)
    {
        double[] s = BeamEnd(beam, true), e = BeamEnd(beam, false);
        double[] dir = V.Unit(start ? V.Sub(e, s) : V.Sub(s, e));
        return V.Block(sizeof(AstGeomPoint3d), V.Add(start ? s : e, V.Mul(dir, offset)));
    }
}
