using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
  /// <summary>
  /// Singleton for access to message and prompt strings through a COM ODBC helper object. The
  /// helper is created when the singleton is initialised.
  /// </summary>
  public sealed class AstCrtlDb : DatabaseAccessBasis
  {
    private static readonly AstCrtlDb instance = new AstCrtlDb();

		/// <summary>
		/// Creating the COM object fails when its class is not registered, which makes the type
		/// initialiser throw.
		/// </summary>
		DSCODBCCOMLib.OdbcUtils odbcUtils = (DSCODBCCOMLib.OdbcUtils)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("325A4B5A-E765-4708-B7E4-45554C38BC1D")));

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
      // Marks this accessor as using the UPS database.
      return ASRepository.eDatabase.kUPS;
    }
  }
}
