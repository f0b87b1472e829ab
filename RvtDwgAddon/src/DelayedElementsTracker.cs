using System;
using System.Collections.Generic;

namespace RvtDwgAddon
{
    // Keeps track of the elements which tasks have been deferred until their external 
    // resources are ready: elements which have a reference counter greater than zero.
    internal class DelayedElementsTracker
    {
        /// <summary>
        /// The uid is not used here; every element gets a fresh ElemTaskRefCounter, so the
        /// dictionary key is what identifies the element.
        /// </summary>
        public ITrackingInfo CreateTrackingInfoForElement(Guid uid)
        {
            ITrackingInfo rslt = new ElemTaskRefCounter();
            return rslt;
        }


        //
        //	PUBLIC INTERFACE
        //
        public void AddElement(Guid uid)
        {
            ITrackingInfo refCounter = null;
            if (_elemTracker.TryGetValue(uid, out refCounter))
            {
                // This element is already being tracked, just need to update the refcount:
                if (refCounter != null)
                    refCounter.AddRef();
            }
            else
            {
                // This element is being tracked for the first time.
                //   Create a new reference counter and initialize it to 1; 
                refCounter = CreateTrackingInfoForElement(uid);
                // The entry is only stored once a counter exists, so a tracked key whose counter
                // is null is never created here.
                if (refCounter != null)
                {
                    // A new counter starts at zero, and this first AddRef gives the element its
                    // count of one.
                    refCounter.AddRef();
                    _elemTracker[uid] = refCounter;
                }
            }
        }

        public bool RemoveElement(Guid uid)
        {
            bool rslt = true;

            ITrackingInfo refCounter = null;
            if (_elemTracker.TryGetValue(uid, out refCounter))
            {
                // This element is already being tracked, just need to update the refcount or remove it:
                if (refCounter != null)
                {
                    // When the count reaches zero the entry is removed, so any key still in the
                    // dictionary has at least one deferred task waiting.
                    refCounter.Release();
                    if (refCounter.GetRefCount() == 0)
                    {
                        // After this the element is no longer tracked, and a later RemoveElement
                        // for the same uid returns false.
                        _elemTracker.Remove(uid);
                    }
                }
            }
            else
            {
                // This element is not being tracked, maybe a request to remove it while not having been added first?
                rslt = false;
            }

            return rslt;
        }

        public ICollection<Guid> GetElementIds()
        {
            // This is the live key collection rather than a copy; adding or removing elements
            // while iterating over it will invalidate the enumerator.
            return _elemTracker.Keys;
        }


        //
        //	PRIVATE DATA
        //
        Dictionary<Guid, ITrackingInfo> _elemTracker = new Dictionary<Guid, ITrackingInfo>();
    }
}
