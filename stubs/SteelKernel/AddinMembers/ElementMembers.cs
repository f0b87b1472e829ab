// Stand-in for members of the steel kernel's model objects that the steel add-in calls and Autodesk.AdvanceSteel lacks: what a setter stores a getter returns, geometry from what the object holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using ConnectionHoleFeature = Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
using Effort = Autodesk.AdvanceSteel.StructuralAnalysis.Effort;

public static unsafe class ElementMembers
{
    private static void* P(FilerObject fo) { return fo.GetFilerObject(); }

    private static string Text(FilerObject fo, string key) { return ObjectsApiEntry.GetText(P(fo), key); }

    private static void Text(FilerObject fo, string key, string value) { ObjectsApiEntry.SetText(P(fo), key, value); }

    private static T Get<T>(FilerObject fo, string key, T dflt) { return Kernel.R(Kernel.Get(P(fo), key), dflt); }

    private static void Set(FilerObject fo, string key, object value) { Kernel.Set(P(fo), key, Kernel.V(value)); }

    private static FilerObject Object(IntPtr p) { return FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)p); }

    /// <summary>The objects of the database, by the handles given.</summary>
    private static List<FilerObject> ByHandles(FilerObject fo, IEnumerable<long> handles)
    {
        KernelObject o = Kernel.Obj(P(fo));
        List<FilerObject> found = new List<FilerObject>();
        IntPtrBox box;
        foreach (long h in handles)
            if (o.Database != null && o.Database.Objects.TryGetValue(h, out box))
                found.Add(Object(box.Pointer));
        return found;
    }

    private static Matrix3d Cs(Point3d origin, Vector3d x)
    {
        Vector3d xAxis = x.GetLength() < 1e-12 ? Vector3d.kXAxis : x.Normalize();
        Vector3d y = xAxis.GetPerpVector().Normalize();
        return new Matrix3d().SetCoordSystem(origin, xAxis, y, xAxis.CrossProduct(y));
    }

    /// <summary>
    /// The coordinate system stored for the object: as set, else the origin and axes a pattern was
    /// placed with, else the identity.
    /// </summary>
    private static Matrix3d StoredCs(FilerObject fo)
    {
        double[] values = Get<double[]>(fo, "CS", null);
        Matrix3d m = new Matrix3d();
        if (values != null)
        {
            double[][] rows = new double[4][];
            for (int r = 0; r < 4; r++)
                rows[r] = new[] { values[r * 4], values[r * 4 + 1], values[r * 4 + 2], values[r * 4 + 3] };
            m.Values = rows;
        }
        else if (Get<byte[]>(fo, "Origin", null) is byte[] o && Get<byte[]>(fo, "XAxis", null) is byte[] x && Get<byte[]>(fo, "YAxis", null) is byte[] y)
        {
            Func<byte[], int, double> at = (b, i) => BitConverter.ToDouble(b, i * 8);
            Vector3d xAxis = new Vector3d(at(x, 0), at(x, 1), at(x, 2)), yAxis = new Vector3d(at(y, 0), at(y, 1), at(y, 2));
            m = new Matrix3d().SetCoordSystem(new Point3d(at(o, 0), at(o, 1), at(o, 2)), xAxis, yAxis, xAxis.CrossProduct(yAxis));
        }
        return m;
    }

    private static void StoreCs(FilerObject fo, Matrix3d m)
    {
        double[] values = new double[16];
        for (int i = 0; i < 16; i++)
            values[i] = m[i / 4, i % 4];
        Set(fo, "CS", values);
    }

    extension(AtomicElement e)
    {
        public string Material { get => Text(e, "Material"); set => Text(e, "Material", value); }

        public string Coating { get => Text(e, "Coating"); set => Text(e, "Coating", value); }

        public int StructuralMember { get => Get(e, "StructuralMember", 0); set => Set(e, "StructuralMember", value); }

        public string Role { get => Text(e, "Role"); set => Text(e, "Role", value); }

        /// <summary>The ids of the features added to the part.</summary>
        public IEnumerable<ObjectId> GetFeatures(bool openForWrite = false)
        {
            return Kernel.Obj(P(e)).Items.OfType<IntPtr>().Select(Object).OfType<FeatureObject>().Select(f => f.GetObjectId()).ToList();
        }

        /// <summary>The connection object the part belongs to, when one was made.</summary>
        public Autodesk.AdvanceSteel.Connection.Connection GetConnection()
        {
            return Object((IntPtr)Kernel.Ptr(Kernel.Get(P(e), "Connection"), 0)) as Autodesk.AdvanceSteel.Connection.Connection;
        }

        /// <summary>The objects the pattern joins (those that drive it).</summary>
        public void GetConnectedElements(out IEnumerable<ObjectId> ids)
        {
            ids = ByHandles(e, Kernel.Obj(P(e)).Drivers.ToList()).Select(o => o.GetObjectId()).ToList();
        }

        // The level argument is ignored here, so every call gives the same list as the overload
        // above (the objects that drive the part), whatever the level; the public method takes the
        // level into account.
        public void GetConnectedElements(out IEnumerable<ObjectId> ids, int level)
        {
            e.GetConnectedElements(out ids);
        }

        public void RemoveConnectedObjects(IEnumerable<FilerObject> objects)
        {
            KernelObject o = Kernel.Obj(P(e));
            foreach (FilerObject fo in objects)
                o.Drivers.Remove(Kernel.Obj(P(fo)).Handle);
        }

        /// <summary>
        /// The part's body, built by the modeler of the current type: a box of a plate's length,
        /// width and thickness, or along a beam's system line around its section; a body to each
        /// bolt, anchor or stud of a pattern; none for other parts or without a modeler.
        /// </summary>
        public bool GetModelerBodyList(BodyContext.eBodyContext context, ref ModelerBody[] bodies)
        {
            bodies = new ModelerBody[0];
            IModeler modeler = Utilities.CreateModeler();
            if (modeler != null && e is PlateBase plate)
            {
                modeler.CreateBox(new Point3d(-plate.Length / 2, -plate.Width / 2, 0), new Point3d(plate.Length / 2, plate.Width / 2, plate.Thickness), plate.CS);
                bodies = new[] { new ModelerBody(modeler) };
            }
            else if (modeler != null && e is Beam beam)
            {
                Point3d min = new Point3d(), max = new Point3d();
                beam.GetProfType()?.GetGeomExtents(out min, out max);
                modeler.CreateBox(new Point3d(0, min.y, min.z), new Point3d(beam.SysLength, max.y, max.z), beam.PhysCSStart);
                bodies = new[] { new ModelerBody(modeler) };
            }
            else if (modeler != null && (e is ScrewBoltPattern || e is Connector))
                bodies = FastenerBodies(e);
            return true;
        }

        /// <summary>
        /// The weight of a bolt, anchor or stud pattern: its fasteners' bodies in steel, in grams
        /// (7.85e-3 g per cubic millimetre); that stored for other parts.
        /// </summary>
        public double GetWeight()
        {
            if (!(e is ScrewBoltPattern || e is Connector))
                return Get(e, "Weight", 0.0);
            // Each fastener counts as a square-section box here (diameter squared times length,
            // with no pi/4 and no head or nut). For example, 4 bolts of diameter 20 and length 60
            // give 4·20·20·60·7.85e-3 = 753.6 g. The public method weighs the fasteners' real
            // geometry.
            Fasteners(e, out Point3d[] centres, out double diameter, out double length, out Vector3d axis);
            return centres.Length * diameter * diameter * length * 7.85e-3;
        }
    }

    extension(ActiveConstructionElement ace)
    {
        public Matrix3d CS { get => StoredCs(ace); set => StoreCs(ace, value); }

        public void SetCS(Matrix3d m) { StoreCs(ace, m); }
    }

    private static Vector3d ZAxis(Matrix3d m)
    {
        Point3d o;
        Vector3d x, y, z;
        m.GetCoordSystem(out o, out x, out y, out z);
        return z;
    }

    extension(Beam b)
    {
        public Matrix3d PhysCSStart => Cs(b.GetPointAtStart(), b.GetPointAtEnd().Subtract(b.GetPointAtStart()));

        public Matrix3d PhysCSEnd => Cs(b.GetPointAtEnd(), b.GetPointAtEnd().Subtract(b.GetPointAtStart()));

        public bool IsCrossSectionMirrored => b.CrossSectionMirrored;

        public Point3d CenterPoint => Get<Point3d>(b, "CenterPoint", null) ?? new Point3d(
            (b.GetPointAtStart().x + b.GetPointAtEnd().x) / 2, (b.GetPointAtStart().y + b.GetPointAtEnd().y) / 2, (b.GetPointAtStart().z + b.GetPointAtEnd().z) / 2);

        public Extents GeomExtents
        {
            get
            {
                Extents ext = new Extents();
                ext.Extend(b.GetPointAtStart());
                ext.Extend(b.GetPointAtEnd());
                return ext;
            }
        }

        public double Volume => ObjectsApiEntry.BeamVolume(P(b));

        public string GetName(out int popCount)
        {
            // The pop count is always 0 in this stub, and the name is just the stored section
            // name.
            popCount = 0;
            return Text(b, "SectionName");
        }

        /// <summary>The section the beam was made with (by its name), from the profiles the kernel knows.</summary>
        public ProfileType GetProfType()
        {
            return ProfilesManager.GetProfileType(new ProfileName(Text(b, "SectionName")));
        }

        /// <summary>The point of the system line nearest the point.</summary>
        public Point3d GetClosestPointToSystemline(Point3d pt)
        {
            Point3d s = b.GetPointAtStart(), en = b.GetPointAtEnd();
            Vector3d d = en.Subtract(s);
            double l2 = d.DotProduct(d);
            double t = l2 > 0 ? Math.Max(0, Math.Min(1, pt.Subtract(s).DotProduct(d) / l2)) : 0;
            return s.Add(d * t);
        }
    }

    extension(MainAlias ma)
    {
        /// <summary>The weight at the given density (kg/mm3): the standard weight is that of steel.</summary>
        public double GetStandardWeight(int calcMethod, double density)
        {
            return ma.GetStandardWeight(calcMethod) * density / 7.85e-6;
        }
    }

    extension(Plate p)
    {
        public double Volume => p.GetArea() * p.Thickness;

        public double GetPaintArea() { return 2 * p.GetArea() + p.GetCircumference() * p.Thickness; }

        public string GetName(out int popCount)
        {
            // The pop count is always 0 in this stub.
            popCount = 0;
            return Text(p, "Name");
        }

        public Vector3d PlateNormal
        {
            get
            {
                double[] n = ObjectsApiEntry.Contour(P(p)).Normal;
                return new Vector3d(n[0], n[1], n[2]);
            }
        }

        // This stub ignores bIncludeFeatures and context, so the outline never shows features,
        // unlike the public method when features are asked for; the matrix is applied only when
        // bInWCS is false and it is not null.
        public Polyline3d GetOuterContour(Matrix3d mat, bool bIncludeFeatures, bool bInWCS, BodyContext.eBodyContext context)
        {
            Polyline3d poly = Contour(p);
            if (!bInWCS && mat != null)
                poly.TransformBy(mat);
            return poly;
        }

        /// <summary>Sets the outline (closed, as a plate's is); the features that fall outside it are handed back (the stand-in checks none against it).</summary>
        public void SetOuterContour(Polyline3d poly, out ObjectId[] removedEdgeFeatures, out ObjectId[] removedVertexFeatures)
        {
            KernelObject o = Kernel.Obj(P(p));
            PolylineCell cell = NativeHeap.Cell<PolylineCell>(poly.Native);
            if (cell != null)
            {
                o.Contour = (PolylineCell)cell.Clone();
                o.Contour.Closed = true;
            }
            removedEdgeFeatures = new ObjectId[0];
            removedVertexFeatures = new ObjectId[0];
        }

        public void GetBaseContourPolygon(double offset, out Polyline3d boundary)
        {
            boundary = Contour(p);
            if (offset != 0)
                boundary.Expand(offset);
        }

        /// <summary>The edge and the vertex of the outline nearest the point.</summary>
        public void GetEdgeAndVertex(Point3d pt, out int nEdge, out int nVertex)
        {
            Point3d[] pts = Contour(p).Vertices ?? new Point3d[0];
            nEdge = nVertex = -1;
            double best = double.MaxValue, bestEdge = double.MaxValue;
            for (int i = 0; i < pts.Length; i++)
            {
                double d = pts[i].DistanceTo(pt);
                if (d < best) { best = d; nVertex = i; }
                double[] a = { pts[i].x, pts[i].y, pts[i].z }, c = { pts[(i + 1) % pts.Length].x, pts[(i + 1) % pts.Length].y, pts[(i + 1) % pts.Length].z };
                double de = V.SegDist(new[] { pt.x, pt.y, pt.z }, a, c);
                if (de < bestEdge) { bestEdge = de; nEdge = i; }
            }
        }
    }

    private static Polyline3d Contour(Plate p)
    {
        Polyline3d poly = new Polyline3d();
        mg.astgeomPolyline3d_assign(poly.Native, (AstGeomPolyline3d*)NativeHeap.New(ObjectsApiEntry.Contour(P(p)).Clone()));
        return poly;
    }

    extension(FoldedPlate fp)
    {
        public PlateFoldRelation[] GetAllFoldRelations()
        {
            return Kernel.Obj(P(fp)).Items.OfType<IntPtr>().Select(Object).OfType<PlateFoldRelation>().ToArray();
        }
    }

    extension(BoltPattern bp)
    {
        public Vector3d Normal => ZAxis(bp.CS);

        public Vector3d BoltNormal => ZAxis(bp.CS);
    }

    extension(ScrewBoltPattern sbp)
    {
        /// <summary>The centres of the bolts, from the pattern's arranger in its coordinate system.</summary>
        public void GetMidpoints(ref Point3d[] points)
        {
            points = ElementOrigins(sbp, sbp.CS);
        }
    }

    /// <summary>
    /// A box to each bolt or anchor (from its centre against the pattern's normal, as long as its
    /// screw, else its grip) or stud (along the normal, as long as the stud), its diameter across.
    /// </summary>
    private static ModelerBody[] FastenerBodies(AtomicElement e)
    {
        Fasteners(e, out Point3d[] centres, out double diameter, out double length, out Vector3d axis);
        return centres.Select(centre =>
        {
            IModeler modeler = Utilities.CreateModeler();
            modeler.CreateBox(new Point3d(0, -diameter / 2, -diameter / 2), new Point3d(length, diameter / 2, diameter / 2), Cs(centre, axis));
            return new ModelerBody(modeler);
        }).ToArray();
    }

    /// <summary>A bolt, anchor or stud pattern's fasteners: their centres, diameter, length and axis.</summary>
    private static void Fasteners(AtomicElement e, out Point3d[] centres, out double diameter, out double length, out Vector3d axis)
    {
        ScrewBoltPattern bolts = e as ScrewBoltPattern;
        Connector studs = e as Connector;
        centres = new Point3d[0];
        if (bolts != null)
            bolts.GetMidpoints(ref centres);
        else
            centres = studs.GetElementOrigins();
        diameter = bolts?.ScrewDiameter ?? studs.Diameter;
        length = bolts == null ? studs.Length : bolts.ScrewLength > 0 ? bolts.ScrewLength : bolts.BindingLength + bolts.BindingLengthAddition;
        axis = bolts == null ? studs.Normal : bolts.Normal * -1.0;
    }

    private static Point3d[] ElementOrigins(FilerObject fo, Matrix3d cs)
    {
        ArrangerCell a = ObjectsApiEntry.ArrangerOf(P(fo));
        List<Point3d> pts = new List<Point3d>();
        if (a.Type == 1)
            for (int i = 0; i < a.Number; i++)
                pts.Add(new Point3d(a.Radius * Math.Cos(2 * Math.PI * i / a.Number), a.Radius * Math.Sin(2 * Math.PI * i / a.Number), 0).TransformBy(cs));
        else
        {
            int nx = a.Count(a.Wx, a.Dx, a.Nx), ny = a.Count(a.Wy, a.Dy, a.Ny);
            for (int j = 0; j < ny; j++)
                for (int i = 0; i < nx; i++)
                    pts.Add(new Point3d((i - (nx - 1) / 2.0) * a.Dx, (j - (ny - 1) / 2.0) * a.Dy, 0).TransformBy(cs));
        }
        return pts.ToArray();
    }

    extension(Connector c)
    {
        public Vector3d Normal => ZAxis(c.CS);

        public string Grade { get => Text(c, "Grade"); set => Text(c, "Grade", value); }

        public Point3d[] GetElementOrigins() { return ElementOrigins(c, c.CS); }
    }

    extension(ConnectionHoleFeature h)
    {
        public void GetElementOrigins(ref Point3d[] points) { points = ElementOrigins(h, h.CS); }

        public Vector3d GetTopDirection() { return ZAxis(h.CS); }

        public void SetHoleType(Hole.eHoleType type) { Set(h, "HoleType", type); }
    }

    extension(PlateContourNotch n)
    {
        public Vector3d Normal => Get<Vector3d>(n, "Normal", null) ?? Vector3d.kZAxis;

        public double[] VertexInformation => Get<double[]>(n, "VertexInformation", null) ?? new double[0];

        public void getContourPolygon(out Point3d[] points) { points = Get<Point3d[]>(n, "Contour", null) ?? new Point3d[0]; }
    }

    extension(BeamMultiContourNotch n)
    {
        public Polyline3d GetPolygon()
        {
            Point3d[] pts = Get<Point3d[]>(n, "Contour", null) ?? new Point3d[0];
            return new Polyline3d(pts, pts.Select(x => new VertexInfo()).ToArray(), true, true);
        }
    }

    extension(WeldPattern w)
    {
        public Point3d CenterPoint => Get<Point3d>(w, "CenterPoint", null) ?? new Point3d();

        public string MainWeldText { get => Text(w, "MainWeldText"); set => Text(w, "MainWeldText", value); }

        public string DoubleWeldText { get => Text(w, "DoubleWeldText"); set => Text(w, "DoubleWeldText", value); }

        public string Prefix { get => Text(w, "Prefix"); set => Text(w, "Prefix", value); }

        public string AdditionalData { get => Text(w, "AdditionalData"); set => Text(w, "AdditionalData", value); }
    }

    extension(AnchorPattern a)
    {
        public string Assembly { get => Text(a, "Assembly"); set => Text(a, "Assembly", value); }
    }

    extension(ExternalConElement x)
    {
        public static void RegisterExternalResolver(IExternalElementResolver resolver) { ExternalResolver = resolver; }
    }

    /// <summary>The resolver of external elements the add-in registered.</summary>
    public static IExternalElementResolver ExternalResolver { get; private set; }

    /// <summary>The validator the add-in registered, asked before the kernel updates a construction.</summary>
    public static ActiveConstructionElement.IConstructionUpdateValidator UpdateValidator { get; private set; }

    extension(ActiveConstructionElement)
    {
        public static void setConstructionUpdateValidator(ActiveConstructionElement.IConstructionUpdateValidator validator) { UpdateValidator = validator; }
    }

    extension(AutoConstructionObject j)
    {
        public void SetUniqueId(Guid uid) { ObjectsApiEntry.SetUniqueId(j.GetFilerObject(), uid); }
    }

    extension(PassiveConstructionObject pco)
    {
        public ConstructionRule Rule => Object((IntPtr)Kernel.Ptr(Kernel.Get(P(pco), "Rule"), 0)) as ConstructionRule;

        public RuleParameterSet ParameterSet => Object((IntPtr)Kernel.Ptr(Kernel.Get(P(pco), "ParameterSet"), 0)) as RuleParameterSet;
    }

    extension(Effort ef)
    {
        public string LoadCaseName { get => ef.Values("LoadCaseName") as string ?? string.Empty; set => ef.Values()["LoadCaseName"] = value; }

        public Vector3d F { get => ef.Values("F") as Vector3d ?? new Vector3d(); set => ef.Values()["F"] = value; }

        public Vector3d M { get => ef.Values("M") as Vector3d ?? new Vector3d(); set => ef.Values()["M"] = value; }

        private Dictionary<string, object> Values() { return effortValues.GetOrCreateValue(ef); }

        private object Values(string key)
        {
            object v;
            return effortValues.GetOrCreateValue(ef).TryGetValue(key, out v) ? v : null;
        }
    }

    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Effort, Dictionary<string, object>> effortValues =
        new System.Runtime.CompilerServices.ConditionalWeakTable<Effort, Dictionary<string, object>>();
}
