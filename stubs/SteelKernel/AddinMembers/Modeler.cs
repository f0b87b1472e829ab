// Stand-in for the steel kernel's modeler interface: the bodies of steel objects, built by the modeler a host registers (its factory), here as boxes around the objects' extents.
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modeler
{
    /// <summary>A body under construction in a host's modeler.</summary>
    public interface IModeler
    {
        /// <summary>Makes the body a box: corners in the body's system, placed by cs.</summary>
        void CreateBox(Point3d min, Point3d max, Matrix3d cs);
    }

    public interface IModelerFactory
    {
        IModeler CreateModeler();
    }

    /// <summary>A steel object's body, kept in the modeler that built it.</summary>
    public class ModelerBody : IDisposable
    {
        private IModeler _modeler;

        public ModelerBody(IModeler modeler) { _modeler = modeler; }

        /// <summary>Hands over the modeler (and its body); the body is empty afterwards.</summary>
        public IModeler RelinquishUnderlyingModeler()
        {
            IModeler modeler = _modeler;
            _modeler = null;
            return modeler;
        }

        public void Dispose() { _modeler = null; }
    }

    /// <summary>The registered modeler factories; the current type picks the one bodies are built by.</summary>
    public static class Utilities
    {
        private static readonly List<IModelerFactory> s_factories = new List<IModelerFactory>();

        public static int ModelerType { get; private set; } = -1;

        /// <summary>Registers a host's modeler; its type number is returned.</summary>
        public static int RegisterExternalModelerFactory(IModelerFactory factory)
        {
            s_factories.Add(factory);
            return s_factories.Count;
        }

        public static void SetModelerType(int type) { ModelerType = type; }

        internal static IModeler CreateModeler()
        {
            int index = ModelerType - 1;
            return index >= 0 && index < s_factories.Count ? s_factories[index].CreateModeler() : null;
        }
    }
}
