/*
 * WCF service contract whose single operation sends a DetailingState to the service.
 */
using System.ServiceModel;
namespace Autodesk.AdvanceSteel.DotNetRoots;
[ServiceContract]
public interface IDetailingReporter
{
    [OperationContract]
    void ReportState(DetailingState state);
}
