/*
 * Event-argument carriers for the notifications OpenDatabase raises. They hold, in turn, one
 * object in a database, a source-to-destination Guid map after an insertion, and an old/new object
 * pair after a transfer. Each stores only what its constructor receives. DatabaseEventArgs and
 * ObjectsTransferredEventArgs allow later reassignment, while IdMappingEventArgs is read-only.
 */
using System;
using System.Collections.Generic;

using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.CADAccess;


namespace Autodesk.AdvanceSteel.DocumentManagement
{
	public class DatabaseEventArgs: EventArgs
	{
		public DatabaseEventArgs(Database db, FilerObject obj)
		{
			_db = null;
			_obj = null;

			_db = db;
			_obj = obj;
		}

		public Database Db
		{
			set { _db = value; }
			get { return _db; }
		}

		public FilerObject Obj
		{
			set { _obj = value; }
			get { return _obj; }
		}

		private Database _db;
		private FilerObject _obj;
	}

	public class IdMappingEventArgs: EventArgs
	{
		/// <summary>
		/// Keeps the references as given; none of the arguments is checked for null.
		/// </summary>
		public IdMappingEventArgs(Database dbSource, Database dbDest, Dictionary<Guid, Guid> uidMap)
		{
			_dbSource	= null;
			_dbDest		= null;
			_uidMap		= null;

			_dbSource = dbSource;
			_dbDest = dbDest;
			_uidMap = uidMap;
		}

		public Database DbSource
		{
			get { return _dbSource; }
		}

		public Database DbDest
		{
			get { return _dbDest; }
		}

		/// <summary>
		/// Returns the dictionary instance passed to the constructor, so handlers read and can
		/// change the caller's map.
		/// </summary>
		public Dictionary<Guid, Guid> UidMapping
		{
			get { return _uidMap; }
		}

		private Database _dbSource;
		private Database _dbDest;
		private Dictionary<Guid, Guid> _uidMap;
	}

	public class ObjectsTransferredEventArgs: EventArgs
	{
		/// <summary>
		/// Old and new objects are stored as given; either may be null.
		/// </summary>
		public ObjectsTransferredEventArgs(Database db, FilerObject objOld, FilerObject objNew)
		{
			_db = null;
			_objOld = null;
			_objNew = null;

			_db = db;
			_objOld = objOld;
			_objNew = objNew;
		}

		public Database Db
		{
			set { _db = value; }
			get { return _db; }
		}

		public FilerObject ObjOld
		{
			set { _objOld = value; }
			get { return _objOld; }
		}

		public FilerObject ObjNew
		{
			set { _objNew = value; }
			get { return _objNew; }
		}

		private Database _db;
		private FilerObject _objOld;
		private FilerObject _objNew;
	}
}
