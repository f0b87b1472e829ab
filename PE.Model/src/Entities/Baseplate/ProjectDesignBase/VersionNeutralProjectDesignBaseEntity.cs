using System.Runtime.Serialization;
using PE.Model.Entities.Baseplate.Integration;

namespace PE.Model.Entities.Baseplate.ProjectDesignBase
{
    /// <summary>
    /// base version neutral project design entity that can be serialized; should only contain  project design type and version
    /// </summary>
    [DataContract(Namespace = EntityBase.Namespace)]
    public abstract class VersionNeutralProjectDesignBaseEntity : EntityBase
    {
        /// <summary>
        /// version of the project design file
        /// </summary>
        [DataMember]
        public abstract int ProjectDesignVersion
        {
            // Abstract so each versioned subclass decides how the stored number is produced and
            // whether incoming values are kept.
            get; set;
        }
        
        /// <summary>
        /// type of project design (concrete, FRP, etc...)
        /// </summary>
        [DataMember]
        public abstract int? InternalProjectDesignType
        {
            // Kept as a nullable int rather than the design enum so a stored design can be typed
            // before the matching enum is known.
            get;
            set;
        }
    }
}
