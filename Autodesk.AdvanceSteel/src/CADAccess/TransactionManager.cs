/*
 * Starts native transactions wrapped in Transaction objects and keeps six static multicast
 * delegates, one for each transaction stage: about to start, started, about to end, ended, about
 * to cancel and canceled. Subscribers attach through the public events, whose add and remove
 * accessors rebuild the stored delegate with Delegate.Combine or Delegate.Remove. Each stage has a
 * protected raise method and an internal method. Both copy the stored delegate and invoke it with
 * the OpenDatabase they receive, or do nothing when no one has subscribed. isDuringXRefEdit turns
 * a native integer flag into a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.DocumentManagement;
namespace Autodesk.AdvanceSteel.CADAccess
{
	/// <summary>
	/// Static events are shared across all documents; each handler receives the database involved.
	/// </summary>
	public class TransactionManager
	{
		/// <summary>
		/// Handlers receive the same OpenDatabase the raise call was given, and a null database is
		/// passed on unchanged.
		/// </summary>
		public delegate void TransactionStateEvent(OpenDatabase db);

		/// <summary>
		/// Null means no subscribers, and every raise path checks for null before invoking.
		/// </summary>
		private static TransactionStateEvent aboutToStartHandlers;

		private static TransactionStateEvent startedHandlers;

		private static TransactionStateEvent aboutToEndHandlers;

		private static TransactionStateEvent endedHandlers;

		private static TransactionStateEvent aboutToCancelHandlers;

		private static TransactionStateEvent canceledHandlers;

		/// <summary>
		/// A null document passes 0 to the native call, which starts the transaction against no
		/// specific document.
		/// </summary>
		public static unsafe Transaction StartTransaction(Document doc, [MarshalAs(UnmanagedType.U1)] bool bReadOnly)
		{
			// Checking for null first keeps Native from being read on a null document.
			if (null != doc)
			{
				return new Transaction(Module1.ecm(doc.Native, bReadOnly));
			}
			return new Transaction(Module1.ecm(0L, bReadOnly));
		}

		/// <summary>
		/// Same as the overload above with read-only false.
		/// </summary>
		public static unsafe Transaction StartTransaction(Document doc)
		{
			if (null != doc)
			{
				return new Transaction(Module1.ecm(doc.Native, false));
			}
			return new Transaction(Module1.ecm(0L, false));
		}

		/// <summary>
		/// Behaves like StartTransaction(null, false): no document and a writable transaction.
		/// </summary>
		public static unsafe Transaction StartTransaction()
		{
			return new Transaction(Module1.ecm(0L, false));
		}

		/// <summary>
		/// U1 marshals the result as a single byte for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool isDuringXRefEdit()
		{
			int num;
			// Any nonzero native result counts as true. For example, 2 sets num to 1 and returns
			// true, while 0 returns false.
			if (0 != Module1.enb())
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			bool result = (byte)num != 0;
			return result;
		}

		/// <summary>
		/// Add and remove are synchronized so concurrent subscriptions do not lose each other; the
		/// raise paths read the field without locking.
		/// </summary>
		public static event TransactionStateEvent TransactionAboutToStartEvent
		{
			// On static accessors Synchronized locks the TransactionManager type object, so all
			// six events share one lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Combine returns value itself when the field is null. Adding the same handler
				// twice makes it run twice per raise.
				aboutToStartHandlers = (TransactionStateEvent)Delegate.Combine(aboutToStartHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Remove drops the last matching entry and yields null once the final handler is
				// gone. Removing a handler that was never added leaves the field unchanged.
				aboutToStartHandlers = (TransactionStateEvent)Delegate.Remove(aboutToStartHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionAboutToStartEvent(OpenDatabase db)
		{
			// Copying into a local first keeps a concurrent unsubscribe from nulling the field
			// between the check and the call.
			TransactionStateEvent transactionStateEvent = aboutToStartHandlers;
			if (transactionStateEvent != null)
			{
				// Handlers run in subscription order on the raising thread.
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// Same add and remove pattern as TransactionAboutToStartEvent, stored in startedHandlers.
		/// </summary>
		public static event TransactionStateEvent TransactionStartedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				startedHandlers = (TransactionStateEvent)Delegate.Combine(startedHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				startedHandlers = (TransactionStateEvent)Delegate.Remove(startedHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionStartedEvent(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = startedHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// Same pattern, stored in aboutToEndHandlers.
		/// </summary>
		public static event TransactionStateEvent TransactionAboutToEndEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				aboutToEndHandlers = (TransactionStateEvent)Delegate.Combine(aboutToEndHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				aboutToEndHandlers = (TransactionStateEvent)Delegate.Remove(aboutToEndHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionAboutToEndEvent(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = aboutToEndHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// Same pattern, stored in endedHandlers.
		/// </summary>
		public static event TransactionStateEvent TransactionEndedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				endedHandlers = (TransactionStateEvent)Delegate.Combine(endedHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				endedHandlers = (TransactionStateEvent)Delegate.Remove(endedHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionEndedEvent(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = endedHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// Same pattern, stored in aboutToCancelHandlers.
		/// </summary>
		public static event TransactionStateEvent TransactionAboutToCancelEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				aboutToCancelHandlers = (TransactionStateEvent)Delegate.Combine(aboutToCancelHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				aboutToCancelHandlers = (TransactionStateEvent)Delegate.Remove(aboutToCancelHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionAboutToCancelEvent(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = aboutToCancelHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// Same pattern, stored in canceledHandlers.
		/// </summary>
		public static event TransactionStateEvent TransactionCanceledEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				canceledHandlers = (TransactionStateEvent)Delegate.Combine(canceledHandlers, (Delegate)value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				canceledHandlers = (TransactionStateEvent)Delegate.Remove(canceledHandlers, (Delegate)value);
			}
		}

		[SpecialName]
		protected static void raise_TransactionCanceledEvent(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = canceledHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// These internal entry points do the same work as the protected raise methods and are the
		/// ones the native side reaches.
		/// </summary>
		internal static void TransactionAboutToStart(OpenDatabase db)
		{
			// Reads the same field as raise_TransactionAboutToStartEvent, so subscribers see one
			// event whichever path raises it.
			TransactionStateEvent transactionStateEvent = aboutToStartHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		internal static void TransactionStarted(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = startedHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		internal static void TransactionAboutToEnd(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = aboutToEndHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		internal static void TransactionEnded(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = endedHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		internal static void TransactionAboutToCancel(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = aboutToCancelHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}

		/// <summary>
		/// A handler that throws stops the remaining handlers and the exception reaches the caller.
		/// </summary>
		internal static void TransactionCanceled(OpenDatabase db)
		{
			TransactionStateEvent transactionStateEvent = canceledHandlers;
			if (transactionStateEvent != null)
			{
				transactionStateEvent(db);
			}
		}
	}
}
