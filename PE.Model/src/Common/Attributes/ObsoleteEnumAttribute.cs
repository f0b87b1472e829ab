using System;

namespace PE.Model.Common.Attributes
{
    /// <summary>
    /// This attribute should be used for enum entries that are not used
    /// anymore in application but should not be removed for compatibility reasons.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ObsoleteEnumAttribute : Attribute
    {
    }
}
