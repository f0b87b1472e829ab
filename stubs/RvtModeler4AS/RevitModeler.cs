// Stand-in for the modeler library that builds steel bodies as host solids: the steel kernel's modeler interface implemented with host geometry.
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.Modeler;
using RvtASGeomConversions;
using ASPoint3d = Autodesk.AdvanceSteel.Geometry.Point3d;
using ASMatrix3d = Autodesk.AdvanceSteel.Geometry.Matrix3d;

namespace RvtModeler4AS
{
    /// <summary>Which body of which steel object a solid was made for.</summary>
    public struct SolidBodyGenerationData : IEquatable<SolidBodyGenerationData>
    {
        public Guid _uid;
        public int _bodyIndex;

        public SolidBodyGenerationData(Guid uid, int bodyIndex) { _uid = uid; _bodyIndex = bodyIndex; }

        public bool Equals(SolidBodyGenerationData other) => other._uid == _uid && other._bodyIndex == _bodyIndex;
        public override bool Equals(object obj) => obj is SolidBodyGenerationData o && Equals(o);
        public override int GetHashCode() => _uid.GetHashCode() * 31 + _bodyIndex;
    }

    /// <summary>A steel body built as a host solid (a box: its volume in cubic feet).</summary>
    public class RevitModeler : IModeler
    {
        public delegate void ModelerProcessing();

        public static event ModelerProcessing OnModelerProcessing;

        /// <summary>The modeler type the steel kernel gave this library; -1 before it registers.</summary>
        public static int ModelerType { get; set; } = -1;
        public static bool ShouldUseBodyCache { get; set; }
        public static bool UnstableBodyGeneration { get; set; }
        public static Dictionary<SolidBodyGenerationData, int> SolidTags { get; set; } = new Dictionary<SolidBodyGenerationData, int>();
        public static int NextSolidTag { get; set; }

        private Autodesk.Revit.DB.Solid _body;

        public void CreateBox(ASPoint3d min, ASPoint3d max, ASMatrix3d cs)
        {
            OnModelerProcessing?.Invoke();
            _body = Autodesk.Revit.DB.Solid.Create(Math.Abs((max.x - min.x) * (max.y - min.y) * (max.z - min.z)).ScaleToCubicFeet());
        }

        public bool IsNull() => _body == null;

        /// <summary>Hands over the solid; the modeler is empty afterwards.</summary>
        public Autodesk.Revit.DB.GeometryObject RelinquishBody()
        {
            Autodesk.Revit.DB.Solid body = _body;
            _body = null;
            return body;
        }
    }

    public class RevitModelerFactory : IModelerFactory
    {
        public IModeler CreateModeler() => new RevitModeler();
    }
}
