using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  public partial class BuildingStructureTreeObjectData : IDisposable
  {
    /// <summary>
    /// Holds the native tree node. It is set only by the constructor and is read back raw by
    /// getAstTreeNode.
    /// </summary>
    unsafe ASObjectsAPI.BuildingStructureTreeObjectData* m_pTrueObj = null;
    internal unsafe BuildingStructureTreeObjectData(ASObjectsAPI.BuildingStructureTreeObjectData* pTrueObj)
    {
      m_pTrueObj = pTrueObj;
    }

    /// <summary>
    /// Deletes the BuildingStructureTreeObjectData object.
    /// </summary>
    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    ~BuildingStructureTreeObjectData()
    {
      // The finalizer passes true, so both the explicit path and the finalizer path release the
      // node.
      Dispose(true);
    }

    /// <summary>
    /// Explicit disposal goes through here. It currently does the same as the finalizer branch.
    /// </summary>
    private void DestroyNode()
    {
      ReleaseNode();
    }

    /// <summary>
    /// Creates a new pointer to an object that contains a blank Advance Tree node.
    /// </summary>
    public static unsafe BuildingStructureTreeObjectData CreateNewNode()
    {
      // The native call's result is wrapped without a null check, so a failed creation yields a
      // wrapper holding null.
      return new BuildingStructureTreeObjectData(ASObjectsAPI.XRef.BuildingStructureTreeObjectData_CreateNewNode());
    }

    /// <summary>
    /// Returns a pointer to the backing PIMPL object.
    /// </summary>
    public unsafe ASObjectsAPI.BuildingStructureTreeObjectData* getAstTreeNode()
    {
      return m_pTrueObj;
    }

    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        DestroyNode();
      }
      else
      {
        ReleaseNode();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      // Suppressing finalization stops the finalizer from releasing the node a second time.
      System.GC.SuppressFinalize(this);
    }
  }
}
