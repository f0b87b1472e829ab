namespace Plugins.Controls.Enums {
	#pragma warning disable CA1720 // Identifiers should not contain type names
	/// <summary>
	/// Values are numbered from 0 in declared order, so inserting a member renumbers every member
	/// after it.
	/// </summary>
	public enum LoginControlError {
	#pragma warning restore CA1720 // Identifiers should not contain type names

		/// <summary>
		///     a value needed to create the Authorization URL is missing
		/// </summary>
		MissingRequiredConfigurationValue,

		/// <summary>
		///     failed getting the access token
		/// </summary>
		FailedGettingAccessToken,

		/// <summary>
		///     the application could not verify that the Authentication State matched
		/// </summary>
		AuthenticationStateMismatch,

		/// <summary>
		///     the application did not receive an Authentication Code
		/// </summary>
		MissingAuthenticationCode,
	}
}
