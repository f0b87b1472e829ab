// Stand-in for the steel kernel's geometry types: value layouts (doubles) and opaque curve objects.
using System.Runtime.InteropServices;

/// <summary>Two doubles: x, y.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct AstGeomPoint2d
{
    private double data;
}

/// <summary>A point on the plane and its unit normal: six doubles.</summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct AstGeomPlane
{
    private double data;
}

/// <summary>Nine doubles, row by row.</summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct AstGeomMatrix2d
{
    private double data;
}

/// <summary>Two doubles: the point and the vector tolerance.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct AstGeomTol
{
    private double data;
}

/// <summary>Kind, radius, centre (3) and normal (3) as doubles.</summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
public struct AstGeomVertexInfo
{
    private double data;
}

/// <summary>Opaque: the curve objects below are cells in NativeHeap (CurveCell, PolylineCell).</summary>
public struct AstGeomCurve3d { }

public struct AstGeomCurve2d { }

public struct AstGeomLine3d { }

public struct AstGeomLine2d { }

public struct AstGeomLineSeg3d { }

public struct AstGeomCircArc3d { }

public struct AstGeomCircArc2d { }

public struct AstGeomEllipArc3d { }

public struct AstGeomCompositeCurve3d { }

public struct AstGeomCompositeCurve2d { }

public struct AstGeomPolyline3d
{
    /// <summary>Same numbers as Polyline3d.eValidity.</summary>
    public enum eValidity
    {
        Unknown = 0,
        NormalOk = 0x1,
        Valid = 0x2,
        Ok = 0x3,
        SelfIntersecting = 0x4,
        LessVertices = 0x8
    }
}

public struct AstDatabaseProxy { }

public struct AstString { }
