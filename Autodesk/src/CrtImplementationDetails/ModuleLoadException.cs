/*
 * Exception reporting that a module failed to load, with constructors for a message, a message
 * with an inner cause, and serialization.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace CrtImplementationDetails;

[Serializable]
internal class ModuleLoadException : Exception
{
   public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
   /// <summary>
   /// Serialization constructor; all state is restored by the base Exception.
   /// </summary>
   protected ModuleLoadException(SerializationInfo info, StreamingContext context)
      : base(info, context)
   {
   }

   public ModuleLoadException(string message, Exception innerException)
      : base(message, innerException)
   {
   }

   public ModuleLoadException(string message)
      : base(message)
   {
   }
}
