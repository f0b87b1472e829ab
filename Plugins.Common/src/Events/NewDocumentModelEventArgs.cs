using System;
using Plugins.Common.Models;

namespace Plugins.Common.Events
{
	/// <summary>
	/// Custom event args for a new document model event.
	/// </summary>
	public class NewDocumentModelEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the document model.
		/// </summary>
		public DocumentModel Document { get; }

		/// <summary>
		/// Initializes a new instance of the NewDocumentModelEventArgs class.
		/// </summary>
		/// <param name="documentModel">The document model.</param>
		public NewDocumentModelEventArgs(DocumentModel documentModel)
		{
			// The argument is stored without a null check, so handlers may receive a null
			// Document.
			Document = documentModel;
		}
	}
}
