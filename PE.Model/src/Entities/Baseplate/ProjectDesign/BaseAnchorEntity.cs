/*
 * Abstract data-contract base for anchor entities, holding an embedment depth optimization type
 * and a custom embedment depth. The enum is omitted from output at its zero value, while
 * CustomEmbedmentDepth is always written, zero included.
 */
using System;
using System.Runtime.Serialization;

using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public abstract class BaseAnchorEntity : EntityBase
    {
        #region Constructors

        protected BaseAnchorEntity()
            : base()
        {
        }
        #endregion

        #region Public properties
        [DataMember(EmitDefaultValue=false)]
        public EmbedmentDepthOptimizationType EmbedmentDepthOptimizationType
        {
            get;
            set;
        }

        [DataMember()]
        public Double CustomEmbedmentDepth
        {
            get;
            set;
        }
        #endregion
    }
}
