using System;

namespace RvtDwgAddon
{
	/// <summary>
	/// Class which makes it possible to work with variables of primitive types like int, double, bool using using() construction.
	/// Given variable value is set in constructor and reset back on scope exit (in Dispose function)
	/// </summary>
	/// <typeparam name="T">Type of variable</typeparam>
	internal class ScopedReset<T> : IDisposable
	{
		#region private members
		/// <summary>
		/// value which variable had before beginning of using() scope
		/// </summary>
		private T _originalValue;
		/// <summary>
		/// Functor which is called in Dispose function.
		/// </summary>
		private Action<T> _setter;
		#endregion

		#region construction
		/// <summary>
		/// Constructor which uses getter delegate to get original value (on scope enter)
		/// </summary>
		/// <param name="getter">delegate which is called to get original value</param>
		/// <param name="setter">delegate which is called to reset back original value</param>
		/// <param name="newValue">value which we set for variable with setter</param>
		public ScopedReset(Func<T> getter, Action<T> setter, T newValue)
		{
			// The getter runs before the setter so the value captured is the one in place before
			// the override.
			_originalValue = getter();
			setter(newValue);
			_setter = setter;
		}

		/// <summary>
		/// Constructor which uses original value given as first parameter
		/// </summary>
		/// <param name="originalValue">original value of variable</param>
		/// <param name="setter">delegate which is called to reset back original value</param>
		/// <param name="newValue">value which we set for variable with setter</param>
		public ScopedReset(T originalValue, Action<T> setter, T newValue)
		{
			_originalValue = originalValue;
			setter(newValue);
			_setter = setter;
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Implementation of IDisposable pattern
		/// </summary>
		public void Dispose()
		{
			// Every Dispose call writes back the value captured at construction. If a
			// constructor's setter throws, no instance exists and nothing is restored.
			_setter(_originalValue);
		}
		#endregion
	}
}
