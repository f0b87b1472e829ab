/*
 * Gives one shared object for reading prompt and message strings: each read method hands its
 * arguments straight to a single ODBC utilities COM object and returns that text, and GetDatabase
 * reports this store as kUPS.
 */
using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
  public sealed class AstCrtlDb : DatabaseAccessBasis
  {
    /// <summary>
    /// Built once when the type loads; with the private constructor this is the only instance, so
    /// every caller shares one odbcUtils object.
    /// </summary>
    private static readonly AstCrtlDb instance = new AstCrtlDb();

		DSCODBCCOMLib.OdbcUtils odbcUtils = new DSCODBCCOMLib.OdbcUtilsClass();

		private AstCrtlDb() { }
    public static AstCrtlDb Instance { get { return instance; } }

    public string readUPS_PRP( int errorNumber )
    {
      return odbcUtils.GetUPSString( errorNumber );
    }

    public string readGUI_PRP( int errorNumber )
    {
      return odbcUtils.GetGUIString( errorNumber );
    }

    public string readPrompt(string _errorClass, string _errorType, int _errorNumber)
    {
      return odbcUtils.GetPrompt(_errorClass, _errorType, _errorNumber);
    }
    public override void ResetCache()
    {
      base.ResetCache();
    }
    public override ASRepository.eDatabase GetDatabase()
    {
      return ASRepository.eDatabase.kUPS;
    }
  }
}
