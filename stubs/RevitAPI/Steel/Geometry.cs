// Stand-in for the host API's geometry values (points, vectors, transforms, planes, curves, solids) and parameter values, computed for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    /// <summary>Base of the host's API objects; each can hand the host its proxy.</summary>
    public partial class APIObject : IDisposable
    {
        private object m_proxy;

        internal object getProxy()
        {
            if (m_proxy == null)
                m_proxy = CreateProxy();
            return m_proxy;
        }

        internal virtual object CreateProxy() => new Autodesk.Revit.Proxy.ProxyObject(this);

        /// <summary>
        /// Dispose does nothing in this stub, while Revit's releases the object's native
        /// counterpart.
        /// </summary>
        public virtual void Dispose() { }
    }

    public partial class Reference : APIObject
    {
        internal override object CreateProxy() => new ReferenceProxy(this);
    }

    public partial class XYZ
    {
        public XYZ() : this(0, 0, 0) { }

        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);

        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double f) => new XYZ(a.X * f, a.Y * f, a.Z * f);
        public static XYZ operator *(double f, XYZ a) => a * f;
        public static XYZ operator /(XYZ a, double f) => new XYZ(a.X / f, a.Y / f, a.Z / f);

        public XYZ Add(XYZ other) => this + other;
        public XYZ Subtract(XYZ other) => this - other;
        public XYZ Negate() => -this;
        public XYZ Multiply(double f) => this * f;
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ o) => (this - o).GetLength();
        public XYZ Normalize() { double l = GetLength(); return l < 1e-12 ? this : this / l; }
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;
        internal XYZProxy getProxy() => new XYZProxy(this);
    }

    public partial class ElementId
    {
        internal ElementIdProxy getProxy() => new ElementIdProxy(this);
    }

    public partial class Document
    {
        internal DocumentProxy getProxy() => new DocumentProxy(this);
    }

    /// <summary>A rigid (or scaled, mirrored) transform: origin and three basis vectors.</summary>
    public partial class Transform : APIObject
    {
        public Transform() : this(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) { }

        public Transform(Transform source)
        {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform(XYZ origin, XYZ x, XYZ y, XYZ z)
        {
            Origin = origin; BasisX = x; BasisY = y; BasisZ = z;
        }

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateTranslation(XYZ v) => new Transform(v, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by angle (radians) around the axis through point.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rot = v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            XYZ x = rot(XYZ.BasisX), y = rot(XYZ.BasisY), z = rot(XYZ.BasisZ);
            XYZ origin = point - (x * point.X + y * point.Y + z * point.Z);
            return new Transform(origin, x, y, z);
        }

        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public double Determinant => BasisX.DotProduct(BasisY.CrossProduct(BasisZ));

        public bool IsIdentity => IsAlmostEqualTo(Identity);



        public bool IsAlmostEqualTo(Transform o) =>
            Origin.IsAlmostEqualTo(o.Origin) && BasisX.IsAlmostEqualTo(o.BasisX) && BasisY.IsAlmostEqualTo(o.BasisY) && BasisZ.IsAlmostEqualTo(o.BasisZ);

        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;

        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);

        /// <summary>this × right: applies right first, then this.</summary>
        public Transform Multiply(Transform right) =>
            new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det;
                XYZ r1 = BasisZ.CrossProduct(BasisX) / det;
                XYZ r2 = BasisX.CrossProduct(BasisY) / det;
                // rows of the inverse matrix become the images of the basis vectors
                XYZ x = new XYZ(r0.X, r1.X, r2.X);
                XYZ y = new XYZ(r0.Y, r1.Y, r2.Y);
                XYZ z = new XYZ(r0.Z, r1.Z, r2.Z);
                Transform inv = new Transform(XYZ.Zero, x, y, z);
                inv.Origin = -inv.OfVector(Origin);
                return inv;
            }
        }

        internal override object CreateProxy() => new TransformProxy(this);
    }

    public abstract partial class Surface : GeometryObject
    {
    }

    public partial class Plane : Surface
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec)
        {
            Origin = origin;
            XVec = xVec.Normalize();
            YVec = yVec.Normalize();
            Normal = XVec.CrossProduct(YVec).Normalize();
        }


        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            XYZ n = normal.Normalize();
            XYZ x = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(n) : XYZ.BasisX.CrossProduct(n);
            return new Plane(origin, x, n.CrossProduct(x.Normalize()));
        }

        public XYZ Origin { get; }
        public XYZ Normal { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }

        internal override object CreateProxy() => new PlaneProxy(this);
    }

    public partial class GeometryObject : APIObject
    {
        internal override object CreateProxy() => new GeometryObjectProxy(this);
    }

    public abstract partial class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public virtual double Length => GetEndPoint(0).DistanceTo(GetEndPoint(1));
        public abstract Curve CreateTransformed(Transform transform);
    }

    public partial class Line : Curve
    {
        private readonly XYZ _start, _end;

        private Line(XYZ start, XYZ end) { _start = start; _end = end; }

        /// <summary>
        /// No length check here, so coinciding points or points closer than Revit's short-curve
        /// tolerance still give a line, whereas Revit throws for them.
        /// </summary>
        public static Line CreateBound(XYZ start, XYZ end) => new Line(start, end);

        public XYZ Direction => (_end - _start).Normalize();
        public XYZ Origin => _start;

        public override XYZ GetEndPoint(int index) => index == 0 ? _start : _end;

        public override Curve CreateTransformed(Transform transform) => new Line(transform.OfPoint(_start), transform.OfPoint(_end));
    }

    /// <summary>A chain of curves, each starting where the previous one ends.</summary>
    public partial class CurveLoop : APIObject, IEnumerable<Curve>
    {
        private readonly List<Curve> _curves = new List<Curve>();

        public static CurveLoop Create(IList<Curve> curves)
        {
            CurveLoop loop = new CurveLoop();
            foreach (Curve c in curves)
                loop.Append(c);
            return loop;
        }

        /// <summary>
        /// Any curve is appended in this stub, so CurveLoop.Create accepts unconnected curves too,
        /// unlike Revit, which throws when a curve does not continue from the loop's last end
        /// point.
        /// </summary>
        public void Append(Curve curve) => _curves.Add(curve);




        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override object CreateProxy() => new CurveLoopProxy(this);
        internal new CurveLoopProxy getProxy() => (CurveLoopProxy)base.getProxy();
    }

    public partial class Solid : GeometryObject
    {
        /// <summary>A solid of the given volume (cubic feet), as a modeler builds it.</summary>
        public static Solid Create(double volume) => new Solid { Volume = volume };

        public double Volume { get; internal set; }

        internal override object CreateProxy() => new SolidProxy(this);
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> Objects = new List<GeometryObject>();

        /// <summary>
        /// GetTransformed ignores the transform and returns this same element in this stub, unlike
        /// Revit, which returns a new element whose geometry has been moved by the transform.
        /// </summary>
        public GeometryElement GetTransformed(Transform transform) => this;

        public IEnumerator<GeometryObject> GetEnumerator() => Objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        internal GeometryElement Geometry { get; set; } = new GeometryElement();
        public GeometryElement GetInstanceGeometry() => Geometry;
    }

    public abstract partial class ParameterValue : APIObject
    {
        internal override object CreateProxy() => new ParameterValueProxy(this);
        internal new ParameterValueProxy getProxy() => (ParameterValueProxy)base.getProxy();
    }

    public partial class IntegerParameterValue : ParameterValue
    {
        public IntegerParameterValue() { }
        public IntegerParameterValue(int value) { Value = value; }
        public int Value { get; set; }
    }

    public partial class DoubleParameterValue : ParameterValue
    {
        public DoubleParameterValue() { }
        public DoubleParameterValue(double value) { Value = value; }
        public double Value { get; set; }
    }

    public partial class StringParameterValue : ParameterValue
    {
        public StringParameterValue() { }
        public StringParameterValue(string value) { Value = value; }
        public string Value { get; set; }
    }

    public partial class ElementIdParameterValue : ParameterValue
    {
        public ElementIdParameterValue() { }
        public ElementIdParameterValue(ElementId value) { Value = value; }
        public ElementId Value { get; set; }
    }

    public partial class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is FailureDefinitionId o && o.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public partial class FailureMessage : APIObject
    {
        public FailureMessage(FailureDefinitionId id) { FailureDefinitionId = id; }

        public FailureDefinitionId FailureDefinitionId { get; }

        /// <summary>
        /// The id is ignored and nothing is recorded in this stub, unlike Revit, which stores it as
        /// the element the failure message points at.
        /// </summary>
        public FailureMessage SetFailingElement(ElementId id) => this;


        internal new FailureMessageProxy getProxy() => new FailureMessageProxy(this);
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>A point where an element enters a connection.</summary>
    public partial class ConnectionInputPoint : APIObject
    {
        public ConnectionInputPoint(ElementId elementId, XYZ point) { ElementId = elementId; Point = point; }
        public ElementId ElementId { get; }
        public XYZ Point { get; }

        internal new Autodesk.Revit.Proxy.DB.Structure.ConnectionInputPointProxy getProxy() => new Autodesk.Revit.Proxy.DB.Structure.ConnectionInputPointProxy(this);
    }
}
