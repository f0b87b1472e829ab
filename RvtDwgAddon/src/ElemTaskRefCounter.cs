/*
 * Counts outstanding tasks for an element: AddRef and Release move an unbounded integer that
 * GetRefCount reports.
 */
namespace RvtDwgAddon
{
    class ElemTaskRefCounter : ITrackingInfo
    {
        int _taskCounter = 0;

        public void AddRef()
        {
            ++_taskCounter;
        }

        public int GetRefCount()
        {
            return _taskCounter;
        }

        public void Release()
        {
            --_taskCounter;
        }
    }
}
