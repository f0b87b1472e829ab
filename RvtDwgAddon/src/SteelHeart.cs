using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Utils;
using RvtModeler4AS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RvtDwgAddon
{
	/// <summary>
	/// This class sends life-sign (heart beat) notifications to the master Revit process 
	/// whenever the slave process is busy with internal model processing.
	/// 
	/// Revit main process is anxious about freezing/hanging processes so it expects frequent notifications at an interval defined in Revit idling event.
	/// When we report model changes to Revit during model processing (via modeler) or manipulate the model on a background thread then doesn't happen.
	/// Revit is therefore likely to stop the slave process if it believes that it became unresponsive (despite being in the middle of an operation).
	/// 
	/// When we start a Steel operation which updates the Revit model we call a member function 'StartBeating'. 
	/// That initiates the emission of life-sign notifications.
	/// 
	/// By default we emit a life-sign notification no less frequently than in 200 ms intervals and no more frequently than in 
	/// 'this.InternalLifeSignFactor ms'.
	/// 
	/// The notifications are initiated by Revit whenever it calls a model modification function. 
	/// Otherwise we create a steel heart beat thread which runs at 200 ms intervals.
	/// 
	/// This class is a per application singleton.
    /// </summary>
	internal class SteelHeart
	{
		private static SteelHeart _instance = new SteelHeart();
		private bool _bAlive = false;
		private const int _nOutsideNotificationInterval = 200;//in ms
		private int _nMissedBeatsCounter = 0;
		private bool _bDuringNotificationPeriod = false;

		private SteelHeart()
		{
			// Only a non-master process listens to modeler processing. In the master, StartBeating
			// does nothing either.
			if (!Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
			{
				//subscribing to ModelerProcessing event, happening in Revit modeler
				RevitModeler.OnModelerProcessing += new RevitModeler.ModelerProcessing(RevitModeler_OnModelerProcessing);
			}
		}

		//OnModelerProcessing runs in RestrainedThread running in RevitModelerProcess 
		//built-in initialization of WorkerProgressNotifier with Revit events is guaranteed
		//this happens when model changes are sent between RevitModelerProcess and RevitProcess, which invoke execution of Modeler observers
		//that execution originates from Revit events
		void RevitModeler_OnModelerProcessing()
		{
			// Every modeler callback resets the missed-beat count, which keeps the notification
			// thread running.
			ImAlive();
		}

		public static SteelHeart Instance
		{
			get
			{
				return _instance;
			}
		}
		/// <summary>
		/// Get or set multiplier for the time of the internal life sign notification interval 
		/// to be used in time intensive backgorund async operations on different machines
		/// </summary>
		//InternalLifeSignFactor & MachinePerformanceFactor: made as multiplier to _nOutsideNotificationInterval to permit scalability
		public int InternalLifeSignFactor { get; set; } = 1000;	
		/// <summary>
		/// Get or set machine performance factor 
		/// </summary>
		public double MachinePerformanceFactor { get; set; } = 1;

		/// <summary>
		/// Start the life-sign notification thread to inform Revit main process that the slave process is still busy with internal model processing.
		/// This is required only for infrequent callbacks like BoolOp Union operations originating from add-in authors in background threads. 
		/// Otherwise the notification thread would not be necessary.
		/// </summary>		//Bolean operations & Solid creation may take over a minute with gigantic models in single thread big assemblies
		public void StartBeating()
		{
			if (!Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
			{
				// One notification is sent immediately, before the thread's first 200 ms sleep.
				WorkerProgressNotifier.MarkProgress();
				if (_bDuringNotificationPeriod)
				{
					ApplicationUtilities.WriteJournalComment("Cyborg: SteelHeart - Why do we StartBeating when another beating is in progress?", true);
				}
				_bDuringNotificationPeriod = true;
				var notificationThr = new Thread(new ThreadStart(MarkProgress));	//a new thread is started with MarkProgress
				notificationThr.IsBackground = true;
				// _bAlive must be true before the thread starts. Otherwise its loop could see
				// false and exit before sending anything.
				ImAlive();	
				notificationThr.Start();	//it runs while _bAlive is TRUE, sleeps in MarkProgress for 200 ms, then if _bAlive calls WorkerProgressNotifier.MarkProgress();
			}
		}
		/// <summary>
		/// Stops the life-sign notification thread after the controlled operation has been completed.
		/// </summary>
		public void StopBeating()
		{
			// The thread notices this only after its current sleep, so it can send one more
			// notification up to 200 ms later.
			_bAlive = false;
			if (!_bDuringNotificationPeriod)
			{
				ApplicationUtilities.WriteJournalComment("Cyborg: SteelHeart - Why do we StopBeating when no notification is in progress?", true);
			}

			_bDuringNotificationPeriod = false;
		}
		/// <summary>
		/// At time intervals resets the life sign counter to indicate that notifications are sent on an ongoing basis. 
		/// </summary>
		public void ImAlive()
		{
			_bAlive = true;
			_nMissedBeatsCounter = 0;
		}
		/// <summary>
		/// Runs in a separate asynchronous thread which emits life-sign notifications at regular time intervals.
		/// </summary>
		private void MarkProgress()
		{
			// Also exits when StopBeating or the missed-beat limit clears _bAlive.
			while (_bAlive)
			{
				WorkerProgressNotifier.MarkProgress();
				Thread.Sleep(_nOutsideNotificationInterval);     //we wait for a while before pealing the precious notification again
				_nMissedBeatsCounter++;
				
				//missed beats = heartbeat x InternalLifeSignFactor [computer] x MachinePerformanceFactor [user] 
				if (_nMissedBeatsCounter > InternalLifeSignFactor * MachinePerformanceFactor)
				{
					_bAlive = false;
					_nMissedBeatsCounter = 0;
					ApplicationUtilities.WriteJournalComment("Cyborg: SteelHeart beat has stopped .", true);

					Dictionary<string, string> ADP_Collection = new Dictionary<string, string>();
					ADP_Collection.Add("SteelHeartHasStopped", DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString());
					ADP_Collection.Add("SteelHeartMachinePerformanceFactor", MachinePerformanceFactor.ToString());
					SteelADPAnalytics.Instance.CollectData(ADP_Collection);
				}
			}
		}
	}
}
