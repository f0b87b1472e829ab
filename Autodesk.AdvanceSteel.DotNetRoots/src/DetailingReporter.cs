/*
 * Sends detailing progress states to an external service through a proxy. Initialize builds one
 * static instance whose proxy address is the client address formatted with the channel name, and a
 * repeated call keeps the first instance. ReportState wraps each integer state and its text in a
 * DetailingState, and Terminate closes the proxy.
 */
using System.ServiceModel;
using System.Windows.Forms;
using System.Windows;
using System.Runtime.Serialization;


namespace Autodesk.AdvanceSteel.DotNetRoots
{
	public class AstorDetailingReporter : AstorDetailingReporterMgd
	{

		private static AstorDetailingReporter singleton;

		DetailingReporterServiceProxy serviceProxy;

		public AstorDetailingReporter(string channel)
			: base()
		{
			string address = string.Format(ReporterAddress.clientAddress, channel);
			serviceProxy = new DetailingReporterServiceProxy(address);
		}

		public static void Initialize(string channel)
		{
			InitializeBase();

			if (singleton == null)
			{
				singleton = new AstorDetailingReporter(channel);
			}
		}

		public static void Terminate()
		{
			if (singleton != null)
			{
				if (singleton.serviceProxy != null)
				{
					singleton.serviceProxy.Close();
				}
				// Clearing the field lets a later Initialize create a new instance with a fresh
				// proxy.
				singleton = null;
			}
		}

		public override void ReportState(int state, string addInfo)
		{
			if (serviceProxy != null)
			{
				DetailingState dState = new DetailingState();
				// The integers 0, 1 and 2 map to the named states, and the cast keeps any other
				// integer as an unnamed State value.
				dState.currentState = (DetailingState.State)state;
				dState.additionalInfo = addInfo;
				serviceProxy.ReportState(dState);
			}
		}
	}

	[DataContract]
	public class DetailingState
	{
		[DataMember]
		public State currentState;
		[DataMember]
		public string additionalInfo;

		[DataContract]
		public enum State
		{
			[EnumMember]
			NotSet = 0,
			[EnumMember]
			DetailStarted = 1,
			[EnumMember]
			DetailCreated = 2,
		}
	}

}
