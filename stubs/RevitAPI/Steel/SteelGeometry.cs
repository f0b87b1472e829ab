// Stand-in for the host's steel graphics records: the geometry the add-in hands the host for a steel element, the graphics history kept with it, and the container a task's worker fills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB.Steel;

namespace Autodesk.Revit.Proxy.DB.Steel
{
    internal partial class SteelElementGeometryDataProxy
    {
        internal IList<Autodesk.Revit.DB.GeometryObject> Main, Nailing, All;
        internal Autodesk.Revit.DB.Transform Transform;
    }

    internal partial class SteelElementGeometryHistoryDataProxy
    {
        internal Guid Uid;
        internal byte[] History = new byte[0];
    }

    internal partial class SteelElementTempGeometryContainerProxy
    {
        internal readonly Dictionary<Guid, Autodesk.Revit.DB.Steel.SteelElementGeometryData> Geometry = new Dictionary<Guid, Autodesk.Revit.DB.Steel.SteelElementGeometryData>();
        internal readonly Dictionary<Guid, Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData> History = new Dictionary<Guid, Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData>();
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelElementGeometryData
    {
        public SteelElementGeometryData() : this(new SteelElementGeometryDataProxy()) { }

        /// <summary>The element's graphics: main (medium), nailing (fine) and all (coarse) representations, and their placement.</summary>
        public void SetGraphics(IList<GeometryObject> main, IList<GeometryObject> nailing, IList<GeometryObject> all, Transform transform)
        {
            m_proxy.Main = main;
            m_proxy.Nailing = nailing;
            m_proxy.All = all;
            m_proxy.Transform = transform;
        }
    }

    public partial class SteelElementGeometryHistoryData
    {
        internal SteelElementGeometryHistoryData(Guid uid) : this(new SteelElementGeometryHistoryDataProxy { Uid = uid }) { }

        public Guid GetGuid() => m_proxy.Uid;

        public int GetGeometryGenerationHistorySize() => m_proxy.History.Length;

        public void GetGeometryGenerationHistory(IntPtr buffer)
        {
            if (m_proxy.History.Length > 0)
                Marshal.Copy(m_proxy.History, 0, buffer, m_proxy.History.Length);
        }

        public void SetGeometryGenerationHistory(IntPtr buffer, int size)
        {
            m_proxy.History = SteelModelInfo.ToBytes(buffer, size);
        }
    }

    public partial class SteelElementTempGeometryContainer
    {
        internal SteelElementTempGeometryContainer() : this(new SteelElementTempGeometryContainerProxy()) { }

        public void Reset()
        {
            m_proxy.Geometry.Clear();
            m_proxy.History.Clear();
        }

        public SteelElementGeometryData AddGeometryData(Guid uid)
        {
            var data = new SteelElementGeometryData();
            m_proxy.Geometry[uid] = data;
            return data;
        }

        public SteelElementGeometryHistoryData AddGeometryHistoryData(Guid uid)
        {
            var data = new SteelElementGeometryHistoryData(uid);
            m_proxy.History[uid] = data;
            return data;
        }
    }
}
