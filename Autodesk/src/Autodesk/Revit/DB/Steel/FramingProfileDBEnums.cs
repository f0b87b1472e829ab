using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Represents an interface for a Framing Profile service.
    /// </summary>
    public interface IFramingProfileServer : Autodesk.Revit.DB.ExternalService.IExternalServer
    {
        /// <summary>
        /// Registered as a Revit external service server; the bool tells whether the profile update
        /// was handled.
        /// </summary>
        bool FramingProfileUpdate(FramingProfileServiceData data);
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Represents an interface for a Modify Connection Parameters service.
    /// </summary>
    public interface IModifyConnectionParametersServer : Autodesk.Revit.DB.ExternalService.IExternalServer
    {
        /// <summary>
        /// External service server for connection parameter changes; the data object carries input
        /// and results.
        /// </summary>
        bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data);
    }

    /// <summary>
    /// Represents an interface for a Modify Connection Ranges service.
    /// </summary>
    public interface IModifyConnectionRangesServer : Autodesk.Revit.DB.ExternalService.IExternalServer
    {
        /// <summary>
        /// Ranges counterpart of the parameter server; same external service registration pattern.
        /// </summary>
        bool ModifyConnectionRanges(ModifyConnectionRangesServiceData data);
    }

    /// <summary>
    /// Represents an interface for a Hole Definition service.
    /// </summary>
    public interface IHoleDefinitionServer : Autodesk.Revit.DB.ExternalService.IExternalServer
    {
        /// <summary>
        /// External service server that returns hole definitions through the data object.
        /// </summary>
        bool HoleDefinition(HoleDefinitionServiceData data);
    }

}
