// Stand-in for the host's steel utilities (marks, structural commands, connection base, the steel host's start and stop) and an element's proxy.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Proxy.DB.Steel;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private object m_elementProxy;

        internal Element(object proxy)
        {
            m_elementProxy = proxy;
            if (proxy is Autodesk.Revit.Proxy.ProxyObject po)
                po.Public = this;
        }

        internal object getProxy() => m_elementProxy;
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public static partial class SteelMarksUtils
    {
    }

    public static partial class StructuralCmdUtil
    {
    }

    public static partial class StructuralConnectionBaseUtil
    {
    }

    /// <summary>The host's drawing runtime, which the steel add-in starts and stops; the stand-in host has none to run.</summary>
    public static partial class ExtRevitDwgHost
    {
        public static void StartExtRealDwg() { }
        public static void StopExtRealDWG() { }
    }
}
