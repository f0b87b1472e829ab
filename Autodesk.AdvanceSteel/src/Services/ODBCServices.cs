using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.Services
{
	/// <summary>
	/// of class Autodesk.AdvanceSteel.Services.ODBCServices .
	/// </summary>
	public class ODBCServices
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ODBCServices()
		{
		}
	}

} // Autodesk.AdvanceSteel.Services
