// Stand-in for the kernel's managed detailing reporter base: the kernel reports detailing states through ReportState.
namespace Autodesk.AdvanceSteel.DotNetRoots
{
    public abstract class AstorDetailingReporterMgd
    {
        /// <summary>The kernel's side of the reporting needs no setup here.</summary>
        protected static void InitializeBase()
        {
        }

        public abstract void ReportState(int state, string addInfo);
    }
}
