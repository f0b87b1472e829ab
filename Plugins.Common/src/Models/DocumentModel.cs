using System;
using Plugins.Common.Enums;

namespace Plugins.Common.Models
{
    /// <summary>
    /// Encapsulates data for a document supported for integration with profis online.
    /// </summary>
    public class DocumentModel
    {
        /// <summary>
        /// Gets or sets the id of the document.
        /// </summary>
        public Guid DocumentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// Gets or sets the type of integration supported for this document.
        /// </summary>
        public DocumentIntegrationType IntegrationType { get; set; }

        /// <summary>
        /// Gets or sets the date when the document was create.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the date when the document was last modified.
        /// </summary>
        public DateTime DateModified { get; set; }

        /// <summary>
        /// Gets or sets the content of the document.
        /// </summary>
        public string Content { get; set; }
    }
}
