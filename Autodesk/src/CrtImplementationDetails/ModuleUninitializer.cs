/*
 * Keeps cleanup handlers in one process-wide stack and runs them when the application domain
 * unloads or the process exits. The static constructor creates the single instance, and the
 * instance constructor subscribes SingletonDomainUnload to both events. AddHandler pushes handlers
 * under a shared static lock. On either event, the handlers are enumerated under the same lock.
 * Because Stack enumerates from the top, they run in reverse order of registration.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace CrtImplementationDetails;

internal class ModuleUninitializer : Stack
{
   private static object @lock = new object();
   internal static ModuleUninitializer _ModuleUninitializer;

   [SecuritySafeCritical]
   internal void AddHandler(EventHandler handler)
   {
      bool lockTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
         RuntimeHelpers.PrepareConstrainedRegions();
         // Passing lockTaken by reference ensures the lock is released only if it was actually
         // taken, even if an asynchronous exception arrives.
         Monitor.Enter(@lock, ref lockTaken);
         // Prepares the handler ahead of time so it is ready to run inside the constrained regions
         // used at unload.
         RuntimeHelpers.PrepareDelegate(handler);
         Push(handler);
      }
      finally
      {
         if (lockTaken)
            Monitor.Exit(@lock);
      }
   }

   [SecurityCritical]
   static ModuleUninitializer()
   {
      _ModuleUninitializer = new ModuleUninitializer();
   }

   [SecuritySafeCritical]
   private ModuleUninitializer()
   {
      EventHandler eventHandler = new EventHandler(SingletonDomainUnload);
      AppDomain.CurrentDomain.DomainUnload += eventHandler;
      // The same delegate is attached to both events, so the handler list runs at domain unload as
      // well as at process exit.
      AppDomain.CurrentDomain.ProcessExit += eventHandler;
   }

   [SecurityCritical]
   [PrePrepareMethod]
   private void SingletonDomainUnload(object source, EventArgs arguments)
   {
      bool lockTaken = false;
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
         RuntimeHelpers.PrepareConstrainedRegions();
         Monitor.Enter(@lock, ref lockTaken);
         IEnumerator enumerator = this.GetEnumerator();
         try
         {
            // If a handler throws, the remaining handlers do not run, but the finally blocks still
            // dispose the enumerator and release the lock.
            while (enumerator.MoveNext())
               ((EventHandler)enumerator.Current)(source, arguments);
         }
         finally
         {
            if (enumerator is IDisposable disposable)
               disposable.Dispose();
         }
      }
      finally
      {
         if (lockTaken)
            Monitor.Exit(@lock);
      }
   }
}
