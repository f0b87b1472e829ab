using PE.Model.Entities.Baseplate.ProjectDesign.Concrete;
using System.Runtime.Serialization;
using ConcreteAnchorLayoutEntity = PE.Model.Entities.Baseplate.ProjectDesign.Concrete.ConcreteAnchorLayoutEntity;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// common project design class for concrete
    /// </summary>
    /// <typeparam name="TBaseMaterialEntity">type of concrete base material</typeparam>
    [DataContract(Namespace = EntityBase.Namespace)]
    public class ProjectDesignConcreteCommonEntity<TBaseMaterialEntity> : ProjectDesignBaseEntity where TBaseMaterialEntity : ConcreteCommonBaseMaterialEntity, new()
    {
        /// <summary>
        /// anchors used in the project design
        /// </summary>
        private ConcreteAnchorEntity _anchor;
        /// <summary>
        /// Created on first read so callers never see null; a null value set here is replaced on
        /// the next read.
        /// </summary>
        [DataMember] public ConcreteAnchorEntity Anchor
        {
            get { return _anchor = _anchor ?? new ConcreteAnchorEntity(); }
            set { _anchor = value; }
        }
        
        /// <summary>
        /// anchor base material used in the project design
        /// </summary>
        private TBaseMaterialEntity _baseMaterial;
        /// <summary>
        /// Base Material (Concrete) -> Concrete Base Material
        /// </summary>
        [DataMember] public TBaseMaterialEntity BaseMaterial
        {
            // The new() constraint lets the getter build the right material subtype without
            // knowing it.
            get { return _baseMaterial = _baseMaterial ?? new TBaseMaterialEntity(); }
            set { _baseMaterial = value; }
        }
        
        /// <summary>
        /// anchor layout used in the project design
        /// </summary>
        private Concrete.ConcreteAnchorLayoutEntity _anchorLayout;
        /// <summary>
        /// Declared under the same name the base class reaches by late binding, so renaming it
        /// breaks AnchorLayout&lt;T&gt;().
        /// </summary>
        [DataMember] public Concrete.ConcreteAnchorLayoutEntity AnchorLayout
        {
            get { return _anchorLayout = _anchorLayout ?? new Concrete.ConcreteAnchorLayoutEntity(); }
            set { _anchorLayout = value; }
        }
    }
}
