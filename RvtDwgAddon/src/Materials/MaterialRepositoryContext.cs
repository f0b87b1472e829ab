/*
 * Serves the material repository through one lazily created shared instance. GetRepository hands
 * out the adapter made by BuildRepository while one exists. Before any build, or after
 * DistroyRepository, it returns a new adapter with its own empty cache on every call, so cached
 * materials are shared only between build and destroy. Only the Material type is served, and other
 * types assert and get null.
 */
using System.Collections.Generic;

using ASRepository;
using ASDataObjects.AstorBase;

namespace RvtDwgAddon.Materials
{
  class MaterialRepositoryContext : IDatabaseContextManager
  {
    static MaterialRepositoryContext instance;
    private MaterialRepositoryAdapter _materialRepository;

    static MaterialRepositoryContext()
    {
    }

    MaterialRepositoryContext()
    {
    }

    static public MaterialRepositoryContext Instance
    {
      get
      {
        if(instance == null)
        {
          instance = new MaterialRepositoryContext();
        }
        return instance;
      }
    }

    /// <summary>
    /// No repository context or database is provided: GetContext and GetDatabase both return null.
    /// </summary>
    public IRepositoryContext GetContext<T>(Dictionary<string, string> contextParams) where T : class
    {
      return null;
    }

    public IRepository<T> GetRepository<T>() where T : class
    {
      IRepository<T> repositoryAdapter = null;
      if(typeof(T) == typeof(Material))
      {
        if(_materialRepository != null)
        {
          repositoryAdapter = (IRepository<T>)_materialRepository;
        }
        else
        {
          repositoryAdapter = (IRepository<T>)new MaterialRepositoryAdapter();
        }
      }
      else
      {
        SCAssert.Assert(false, "who wants me and for what?");
      }
      return repositoryAdapter;
    }

    public void BuildRepository()
    {
      _materialRepository = new MaterialRepositoryAdapter();
    }

    public void DistroyRepository()
    {
      _materialRepository = null;
    }

    public IDatabase GetDatabase()
    {
      return null;
    }
  }
}
