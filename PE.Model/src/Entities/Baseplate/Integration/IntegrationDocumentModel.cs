/*
 * Data contract carrying one integration document: a Guid id, a name, the name of a transformation
 * document, an integration type and raw byte content. Every member uses default DataMember
 * settings, so default and null values are still written.
 */
using System;
using System.Runtime.Serialization;

using PE.Model.Entities.Baseplate.Integration.Enums;

namespace PE.Model.Entities.Baseplate.Integration
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public class IntegrationDocumentModel : EntityBase
    {
        [DataMember]
        public System.Guid DocumentId { get; set; }

        [DataMember]
        public String DocumentName { get; set; }

        [DataMember]
        public String TransformationDocumentName { get; set; }

        [DataMember]
        public DocumentIntegrationType IntegrationType { get; set; }

        [DataMember]
        public Byte[] Content { get; set; }
    }
}
