/*
 * Method attribute that stores a Revit BuiltInParameter id, which can be set in the constructor
 * and changed later.
 */
using System;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
	[AttributeUsage(AttributeTargets.Method)]
	internal class ParameterAttribute : Attribute
	{
		public ParameterAttribute(BuiltInParameter id)
		{
			this.Id = id;
		}
		public BuiltInParameter Id { get; set; }
	}
}
