/*
 * Extends ModuleLoadException so that it carries a second, nested exception next to the inner
 * (primary) one. ToString fills a fixed template with the type, the message, the inner text and
 * the nested text, with start and end markers around each exception. The nested exception is
 * serialized under the key "NestedException": GetObjectData writes it after the base data, and the
 * protected constructor reads it back.
 */
using System;
using System.Security;
using System.Runtime.Serialization;

namespace CrtImplementationDetails;

[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
   /// <summary>
   /// Placeholders: {0} is the runtime type, {1} the message, {2} the primary (inner) exception
   /// text and {3} the nested exception text.
   /// </summary>
   private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
   private Exception m_nestedException;

   protected ModuleLoadExceptionHandlerException(
     SerializationInfo info,
     StreamingContext context)
     : base(info, context)
   {
      this.m_nestedException = (Exception)info.GetValue(nameof(NestedException), typeof(Exception));
      GC.KeepAlive(this);
   }

   public ModuleLoadExceptionHandlerException(
     string message,
     Exception innerException,
     Exception nestedException)
     : base(message, innerException)
   {
      this.NestedException = nestedException;
   }

   public Exception NestedException
   {
      get
      { return this.m_nestedException; }
      set
      { this.m_nestedException = value; }
   }

   public override string ToString()
   {
      // A null inner exception, nested exception or message becomes an empty string, which leaves
      // that marker section blank.
      string innerText = InnerException == null ? string.Empty : InnerException.ToString();
      string nestedText = NestedException == null ? string.Empty : NestedException.ToString();
      object[] objArray = new object[4]
      {
        this.GetType(),
        (Message == null ? string.Empty : Message),
        (innerText == null ? string.Empty : innerText),
        (nestedText == null ? string.Empty : nestedText)
      };
      string text = string.Format(formatString, objArray);
      GC.KeepAlive(this);
      return text;
   }

   [SecurityCritical]
   public override void GetObjectData(SerializationInfo info, StreamingContext context)
   {
      base.GetObjectData(info, context);
      info.AddValue(nameof(NestedException), NestedException, typeof(Exception));
      GC.KeepAlive(this);
   }
}
