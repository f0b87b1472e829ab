using System.ServiceModel;

namespace Autodesk.AdvanceSteel.DotNetRoots
{
	/// <summary>
	/// Where the host listens for detailing states; {0} is the channel given to Initialize.
	/// </summary>
	public static class ReporterAddress
	{
		public const string clientAddress = "net.pipe://localhost/DetailingReporter/{0}";
	}

	/// <summary>
	/// Client of the host's IDetailingReporter service at the given address.
	/// </summary>
	public class DetailingReporterServiceProxy : ClientBase<IDetailingReporter>, IDetailingReporter
	{
		public DetailingReporterServiceProxy(string address)
			: base(new NetNamedPipeBinding(), new EndpointAddress(address))
		{
		}

		public void ReportState(DetailingState state)
		{
			Channel.ReportState(state);
		}
	}
}
