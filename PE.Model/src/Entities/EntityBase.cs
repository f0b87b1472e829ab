using System.Runtime.Serialization;

namespace PE.Model.Entities
{
    /// <summary>
    /// base project design entity that can be serialized
    /// </summary>
    [DataContract(Namespace = Namespace)]
    public abstract class EntityBase
    {
        /// <summary>
        /// common namespace for all project designs (should this class be available in more projects)
        /// </summary>
        public const string Namespace = "http://schemas.vendor.example/PROFIS3";

        /// <summary>
        /// Protected, so only derived entities can be created; the data contract namespace below
        /// must stay the same or stored designs no longer match.
        /// </summary>
        protected EntityBase()
        {
        }
    }
}
