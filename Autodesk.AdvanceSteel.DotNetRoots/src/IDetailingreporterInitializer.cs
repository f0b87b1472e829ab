/*
 * Interface with a fixed Guid for COM interop; Initialize receives a channel string, and Terminate
 * takes no arguments.
 */
using System;
using System.Runtime.InteropServices;
namespace Autodesk.AdvanceSteel.DotNetRoots;

[Guid("1F15E320-EE64-4DF8-AD7F-31C78C4F6CFF")]
public interface IDetailingreporterInitializer
{
    void Initialize(string channel);
    void Terminate();
}
