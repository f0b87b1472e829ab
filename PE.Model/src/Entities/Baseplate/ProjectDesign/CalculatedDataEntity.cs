using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// Representation of a calculated project design data.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class CalculatedDataEntity : EntityBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedDataEntity"/> class.
        /// </summary>
        public CalculatedDataEntity()
        {
        }

        /// <summary>
        /// Is current design valid? This flas is only set/meaningful in IDEA based re-design.
        /// </summary>
        [DataMember]
        public bool IsDesignValid { get; set; }

        /// <summary>
        /// EmitDefaultValue = false leaves a null value out of the serialized data, and a reader
        /// that finds no member keeps null. Callers must therefore treat null as absent, not as
        /// zero.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? EmbedmentDepth { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? NominalEmbedmentDepth { get; set; }

        /// <summary>
        /// Name of the anchor family for current design. This name is provided by CalculationService2, and 
        /// is used only for retrieving data which belong to TypicalAnchors folder. For other calculation types
        /// it should remain null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string FastenerFamilyName { get; set; }

        /// <summary>
        /// An empty collection is still written, because only null counts as the default value.
        /// Readers must check for null before iterating.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Collection<Point2DEntity> AnchorLayoutPoints { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Collection<Point2DEntity> AnchorPlatePoints { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ArticleNumberMechanical { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ArticleNumberChemical { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ArticleNumberSieveSleeveCollection ArticleNumberSieveSleeve { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? Diameter { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string TeklaBoltStandard { get; set; }

        /// <summary>
        /// Gets or sets if used fastener is chemical anchor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? IsChemicalAnchor { get; set; }

        /// <summary>
        /// Gets or sets chemical anchor name.
        /// No value means not chemical anchor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ChemName { get; set; }

        /// <summary>
        /// Gets or sets chemical anchor insert length.
        /// No value means not chemical anchor.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? InsertLength { get; set; }

        /// <summary>
        /// Omitted from the output when null, like the other nullable members.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? TFixMin { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? TFixMaxPlusHNom { get; set; }
    }
}
