using System.ComponentModel;

namespace Plugins.Common.Interfaces
{
	/// <summary>
	/// Represents a view model interface.
	/// Notifies clients that a property value has changed.
	/// </summary>
	public interface IViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property that has changed.</param>
		void OnPropertyChanged(string propertyName);
	}
}
