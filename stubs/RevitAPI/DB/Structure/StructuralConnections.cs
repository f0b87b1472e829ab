// Stand-in for the host API's structural connection elements.
using System;

namespace Autodesk.Revit.DB.Structure
{
    public partial class StructuralConnectionHandler : Element
    {
    }

    public partial class StructuralConnectionHandlerType : ElementType
    {
        /// <summary>Kept in the type's parameter of that name.</summary>
        public Guid ConnectionGuid => Guid.TryParse(LookupParameter(nameof(ConnectionGuid))?.AsString(), out var guid) ? guid : Guid.Empty;
    }
}
