/*
 * Reports a failed condition by appending any exception and inner-exception messages to the text
 * and posting it as a debug warning with the caller's line and file. When error messages are
 * enabled in the settings singleton, it then also posts the current stack trace as debug info.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.SteelConnectionsDB
{
  internal class SCAssert
  {
    internal static void Assert(Boolean condition, String message = "", Exception ex = null,
                              String user = "Steel Connections",
                              String date = "",
                              [CallerLineNumber] Int32 line = 0,
                              [CallerFilePath] String file = "")
    {
      if (!condition)
      {
        message += ("\n");

        if (ex != null)
        {
          message += "ExceptionMessage:" + ex.Message + "\n";

          if (ex.InnerException != null)
          {
            message += "InnerExceptionMessage:" + ex.InnerException.Message + "\n";
          }
        }

        Application.PostInHouseDbgWarn(message, user, date, line, file);

        ProcessAssert(message, user, date);
      }
    }

    internal static void Assert(Boolean condition,
                                Exception ex,
                                String user = "Steel Connections",
                                String date = "",
                                [CallerLineNumber] Int32 line = 0,
                                [CallerFilePath] String file = "")
    {
      // Passes an empty message so only exception text is reported. Line and file are forwarded
      // explicitly so they point at this overload's caller, not at this line.
      SCAssert.Assert(condition, "", ex, user, date, line, file);
    }

    private static void ProcessAssert(String message, String user, String date)
    {
      // The warning is already posted by now, so this setting only gates the stack-trace post.
      if (!SteelDwgSettingsManager.Instance.EnableErrorMessages)
      {
        return;
      }

      Application.PostInHouseDbgInfo("Cyborg: Assertion stack trace: " + Environment.StackTrace,
                                     user,
                                     date);
    }
  }
}
