/*
 * Reference-counting contract, plus the three kinds of change a closure is computed for.
 */
namespace RvtDwgAddon
{
  interface ITrackingInfo
  {
    int GetRefCount();

    void AddRef();
    void Release();
  }

  enum ClosureChangeType
  {
    kNewObject,
    kDeletedObject,
    kModifiedObject
  }
}
