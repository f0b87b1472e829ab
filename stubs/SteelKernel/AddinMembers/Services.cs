// Stand-in for more of the steel kernel's managed services the steel add-in calls: the managed components' start-up, the filer item kinds and a connection's design settings.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel
{
    public static class ASServicesMgd
    {
        /// <summary>Starts the kernel's managed components: the stand-in has none to start.</summary>
        public static void InitializeManagedComponents() { }
    }
}

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>The kinds of value a filer item holds.</summary>
    public static class IFilerItemValue
    {
        public enum eType { kInt = 0, kDouble = 1, kString = 2 }
    }

}

namespace Autodesk.AdvanceSteel.Modelling
{
    using Autodesk.AdvanceSteel.ConstructionTypes;

    /// <summary>
    /// A connection's code-check settings, read from a filer: the design module, whether detailed
    /// torsors are used, and the efforts (load cases) the check uses.
    /// </summary>
    public class ConnectionSettings
    {
        public string ModuleName { get; private set; }
        public int UseDetailedTorsors { get; private set; }
        public IList<Autodesk.AdvanceSteel.StructuralAnalysis.Effort> Efforts { get; } = new List<Autodesk.AdvanceSteel.StructuralAnalysis.Effort>();

        public void Load(IFiler filer)
        {
            if (filer == null)
                return;
            ModuleName = filer.ReadItem("ModuleName") as string;
            object torsors = filer.ReadItem("UseDetailedTorsors");
            UseDetailedTorsors = torsors is int i ? i : 0;
        }
    }
}
