// Stand-in for the desktop usage-analytics SDK: the data a component reports (its facets), which the host's add-in id sends; nothing leaves the machine.
using System.Collections.Generic;

namespace Autodesk.ADPDesktopSDK.Facets
{
    public class Core
    {
        public enum ScopeEnum { product, session }
        public enum TypeEnum { waypoint, @event }

        private readonly List<object> _facets = new List<object>();

        public ScopeEnum Scope { get; set; }
        public TypeEnum Type { get; set; }

        public T Facet<T>() where T : new()
        {
            T facet = new T();
            _facets.Add(facet);
            return facet;
        }
    }

    public class Component
    {
        public string ComponentName { get; set; }
        public string ComponentType { get; set; }
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public void SetComponentAttribute(string key, string value) { Attributes[key] = value; }
    }
}
