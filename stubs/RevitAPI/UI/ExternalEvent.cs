// Stand-in for the host's external events: raised from anywhere, queued, and run by the host when it is idle.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    public partial class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> Queue = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;
        private bool _disposed;

        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            return new ExternalEvent(handler ?? throw new ArgumentNullException(nameof(handler)));
        }

        public ExternalEventRequest Raise()
        {
            lock (Queue)
            {
                if (_disposed) return ExternalEventRequest.Denied;
                if (Queue.Contains(this)) return ExternalEventRequest.Pending;
                Queue.Add(this);
                return ExternalEventRequest.Accepted;
            }
        }

        public void Dispose()
        {
            lock (Queue) { _disposed = true; Queue.Remove(this); }
        }

        /// <summary>
        /// Revit has no public counterpart to this: it runs raised events' handlers itself when
        /// idle. Here a raised event runs only when this is called.
        /// </summary>
        internal static int RunPending(UIApplication application)
        {
            List<ExternalEvent> pending;
            lock (Queue)
            {
                pending = new List<ExternalEvent>(Queue);
                Queue.Clear();
            }
            foreach (var externalEvent in pending)
            {
                Console.WriteLine($"[host] external event: {externalEvent._handler.GetName()}");
                externalEvent._handler.Execute(application);
            }
            return pending.Count;
        }
    }
}
