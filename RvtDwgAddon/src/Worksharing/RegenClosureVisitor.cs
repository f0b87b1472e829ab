/*
 * Works out, for one steel model object being regenerated with a given reason, which related
 * objects must also be processed and with what reason. It records them in a shared dictionary and
 * as children of the object's RegenInfo. Each visit method tests reasons from strongest to
 * weakest: erased, hard change, the type's middle level (feature change or notify), then support.
 * At each level it first returns if the RegenInfo already records that reason, and otherwise
 * propagates only if the incoming reason has it. After propagating, the handled bits are ORed into
 * RegenInfo._reason, so a later visit with an equal or weaker reason stops at a guard. Related
 * objects are reached through driven and driving construction objects, connections, features and
 * owners. Handle-based lookups are turned into Guids through the Revit link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.Modelling;

namespace RvtDwgAddon.Worksharing
	{
	/// <summary>
	/// One instance carries a single incoming reason and a single RegenInfo, so it is meant for one
	/// object visit. Every helper writes into the dictionary passed in, which therefore collects
	/// results across instances.
	/// </summary>
	internal class RegenClosureVisitor : VisitorBase
		{
		/// <summary>
		/// The arguments are stored as given. Only regenInfo's reason bits and newItems2Process are
		/// written; supportItems is only tested for null.
		/// </summary>
		public RegenClosureVisitor(SteelAttDocument att, RegenInfo.eRegenReason rr, RegenInfo regenInfo,
			Dictionary<Guid, RegenInfo.eRegenReason> newItems2Process,
			HashSet<Guid> supportItems)
			{
			_att = att;
			_regenReason = rr;
			_regenInfo = regenInfo;
			_newItems2Process = newItems2Process;
			_supportItems = supportItems;
			}

		/// <summary>
		/// True whenever a support set was supplied. It gates support propagation in the
		/// notify-type branches, while several support-level branches add support items without
		/// checking it.
		/// </summary>
		private bool ShouldBuildSupport => _supportItems != null;

		/// <summary>
		/// Handles a joint. When erased, its driven objects are erased too. Its drivers get a hard
		/// feature change, since they must regenerate without this joint. Its driving joint is
		/// erased as well.
		/// </summary>
		public override void visit_AutoConstructionObject(AutoConstructionObject obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			// Example: the record holds kHardChange and kErased arrives. The guard above passes
			// because kErased is not recorded, so erasure still propagates; erase outranks any
			// earlier, weaker handling.
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				var drvens = GetAllDriven(obj);
				foreach (var d in drvens)
					{
					AddNewlyChangedItem(d, RegenInfo.eRegenReason.kErased);
					}
				var drvers = GetAllDrivers(obj);
				foreach (var d in drvers)
					{
					AddNewlyChangedItem(d, RegenInfo.eRegenReason.kHardFeatureChanged);
					}
				AddDriverJointAsErase(obj);
				// Recording every bit means any later visit of this object returns at the first
				// guard it meets.
				_regenInfo._reason |= RegenInfo.eRegenReason.kAll;
				return;
				}

			// A recorded hard change covers notify and support, and this also holds once kAll was
			// set by an erase.
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				var drvens = GetAllDriven(obj);
				foreach (var d in drvens)
					{
					AddNewlyChangedItem(d, RegenInfo.eRegenReason.kErased);
					}
				var drvers = GetAllDrivers(obj);
				foreach (var d in drvers)
					{
					AddNewlyChangedItem(d, RegenInfo.eRegenReason.kHardFeatureChanged);
					}
				AddDriverJointAsNotify(obj);
				// Recording notify and support as well keeps later notify or support visits from
				// repeating work, while a later erase still gets through.
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange
					| RegenInfo.eRegenReason.kNotify
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
				return;
			// Under notify the drivers and driven objects are not changed themselves; they become
			// support items only when a support set was supplied.
			if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					var drvens = GetAllDriven(obj);
					foreach (var d in drvens)
						{
						AddSupportItem(d);
						}
					var drvers = GetAllDrivers(obj);
					foreach (var d in drvers)
						{
						AddSupportItem(d);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kNotify
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			// At support level only driven objects are added, not drivers, and ShouldBuildSupport
			// is not checked here.
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				var drvens = GetAllDriven(obj);
				foreach (var d in drvens)
					{
					AddSupportItem(d);
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			// Reached when the incoming reason carries none of the bits tested above. For this
			// type that includes an incoming reason holding only a feature-change bit.
			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles an external connection element. It propagates only to the joints it drives, as
		/// returned by GetDrivenJoints with no filter; bolts, welds and features are not touched.
		/// </summary>
		public override void visit_ExternalConElement(ExternalConElement obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				// The HashSet collapses duplicate Guids, so each joint receives the reason once
				// per visit.
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetDrivenJoints(obj, false));
				foreach (var c in joints)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kErased);
					}
				AddDriverJointAsErase(obj);
				// kNotify is not recorded here, but this type never tests notify, so the bits set
				// still stop every guard below.
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged
					| RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetDrivenJoints(obj, false));
				foreach (var c in joints)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
					}
				AddDriverJointAsNotify(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged
					| RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
				return;
				}

			// This type uses hard feature change as its third level. An incoming reason carrying
			// only kNotify therefore ends at the final assertion.
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					var joints = new HashSet<Guid>();
					joints.UnionWith(GetDrivenJoints(obj, false));
					foreach (var c in joints)
						{
						AddSupportItem(c);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			// The support level only records the reason; nothing is propagated for this type.
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles a part. Its related objects are its features, the bolts and welds its
		/// connections drive, and the joints it drives. Each level picks which of these change and
		/// which only become support items.
		/// </summary>
		public override void visit_AtomicElement(AtomicElement obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				// Features and joints are erased with the part. Bolts and welds below only get a
				// hard change, so they regenerate rather than disappear.
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetFeatures(obj));
				joints.UnionWith(GetDrivenJoints(obj, false));
				foreach (var c in joints)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kErased);
					}
				var drivenBoltsAndWelds = new HashSet<Guid>();
				drivenBoltsAndWelds.UnionWith(GetDrivenBolts(obj));
				drivenBoltsAndWelds.UnionWith(GetDrivenWelds(obj));
				foreach (var c in drivenBoltsAndWelds)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
					}
				AddDriverJointAsErase(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kAll;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				// Under a hard change, features, bolts and joints all regenerate. Welds only
				// become support items, and only when a support set was supplied.
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetFeatures(obj));
				joints.UnionWith(GetDrivenBolts(obj));
				joints.UnionWith(GetDrivenJoints(obj, false));
				foreach (var c in joints)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
					}
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					var drivenWelds = GetDrivenWelds(obj);
					foreach (var s in drivenWelds)
						{
						AddSupportItem(s);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged
					| RegenInfo.eRegenReason.kHardFeatureChanged
					| RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0)
				{
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetFeatures(obj));
				joints.UnionWith(GetDrivenBolts(obj));
				// Passing true keeps only user joints whose UpdateWhenDriverFeatChanged is set.
				// Example: driven joints A (a user joint with the flag set) and B (any other
				// joint) give A a hard change. B is left for the support set built below.
				var jointsChangeDueToVisitationOrderWorkaround = GetDrivenJoints(obj, true);
				joints.UnionWith(jointsChangeDueToVisitationOrderWorkaround);
				foreach (var c in joints)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
					}
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					// All driven joints minus those already queued as hard change. In the example
					// this leaves B alone, so A does not also receive the kSupport bit.
					var joints_did_not_change = GetDrivenJoints(obj, false);
					var support = new HashSet<Guid>();
					support.UnionWith(joints_did_not_change);
					support.ExceptWith(jointsChangeDueToVisitationOrderWorkaround);
					foreach (var s in support)
						{
						AddSupportItem(s);
						}
					var drivenWelds = GetDrivenWelds(obj);
					foreach (var s in drivenWelds)
						{
						AddSupportItem(s);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardFeatureChanged
					| RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
				return;
				}


			// There is no early return for a recorded weak feature change. The assertion reports
			// such a repeat visit, and execution goes on.
			SCAssert.Assert((_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged) == 0,
				"Revit model extension error: we are wasting time here");

			// Weak feature change and notify are treated alike: only the driving joint is
			// notified, and every related object becomes support when requested.
			if (((_regenReason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0)
				|| (_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					var joints = new HashSet<Guid>();
					joints.UnionWith(GetFeatures(obj));
					joints.UnionWith(GetDrivenBolts(obj));
					joints.UnionWith(GetDrivenJoints(obj, false));
					joints.UnionWith(GetDrivenWelds(obj));
					foreach (var c in joints)
						{
						AddSupportItem(c);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kWeakFeatureChanged
					| RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			// At support level only the features are added, and ShouldBuildSupport is not checked.
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				var joints = new HashSet<Guid>();
				joints.UnionWith(GetFeatures(obj));
				foreach (var c in joints)
					{
					AddSupportItem(c);
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}


		/// <summary>
		/// Handles a folded plate. It first propagates the reason to its fold relations, then hands
		/// the same object to visit_Plate, unless a guard returned first. The relation ids are
		/// gathered before any guard runs.
		/// </summary>
		public override void visit_FoldedPlate(FoldedPlate obj)
			{
			var uids = new HashSet<Guid>();
			var flds = obj.GetAllFoldRelations();
			uids.UnionWith(flds.Select(x=>x.GetUniqueId()));
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;



			// On erase the relations are erased, and visit_Plate still runs afterwards.
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				foreach (var c in uids)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kErased);
					}
				}
			else
				{
				if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
					{
					foreach (var c in uids)
						{
						AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
						}
					}
				else
				 {
					// The three weaker levels share one guard here. A hard feature change on record
					// covers them all; a weak feature change or notify on record means the relations
					// were notified, but an incoming hard feature change still goes on to visit_Plate.
					if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0 ||
					    (((_regenInfo._reason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 ||
					      (_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0) &&
					     (_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) == 0))
						return;
					// All three weaker reasons reach the relations as kNotify. Example:
					// kWeakFeatureChanged arrives with nothing recorded, so each relation gets
					// kNotify and then visit_Plate runs. An incoming kSupport alone adds nothing
					// here and goes straight to visit_Plate.
					if ((_regenReason & RegenInfo.eRegenReason.kHardFeatureChanged) != 0 ||
					    (_regenReason & RegenInfo.eRegenReason.kWeakFeatureChanged) != 0 ||
					    (_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
					{
						foreach (var c in uids)
							{
							AddNewlyChangedItem(c, RegenInfo.eRegenReason.kNotify);
							}
						}
					}
				}

			visit_Plate(obj);
			}

		/// <summary>
		/// Handles a fold relation by passing the same reason level on to its parent folded plate:
		/// erase to erase, hard change to hard change, notify to notify.
		/// </summary>
		public override void visit_PlateFoldRelation(PlateFoldRelation obj)
			{
			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				var fpRelDeps = obj.FoldedPlateParent;
				AddNewlyChangedItem(fpRelDeps.GetUniqueId(), RegenInfo.eRegenReason.kErased);
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				var fpRelDeps = obj.FoldedPlateParent;
				AddNewlyChangedItem(fpRelDeps.GetUniqueId(), RegenInfo.eRegenReason.kHardChange);
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
				{
				var fpRelDeps = obj.FoldedPlateParent;
				AddNewlyChangedItem(fpRelDeps.GetUniqueId(), RegenInfo.eRegenReason.kNotify);
				_regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles a bolt pattern. Connected objects are the other drivers of the connection's
		/// objects, and they get a weak feature change. Bolt holes are the objects driven by those
		/// connection objects, and they follow the bolt's own level: erased with it, or hard
		/// changed with it.
		/// </summary>
		public override void visit_ScrewBoltPattern(ScrewBoltPattern obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				var connectedObjects = GetConnectedObjects(obj);
				foreach (var c in connectedObjects)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kWeakFeatureChanged);
					}
				var boltHoles = GetBoltHoles(obj);
				foreach (var c in boltHoles)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kErased);
					}
				AddDriverJointAsErase(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kErased
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				var connectedObjects = GetConnectedObjects(obj);
				foreach (var c in connectedObjects)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kWeakFeatureChanged);
					}
				var boltHoles = GetBoltHoles(obj);
				foreach (var c in boltHoles)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kHardChange);
					}
				AddDriverJointAsNotify(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kNotify) != 0)
				return;
			// Under notify the connected objects and holes are left unchanged and only become
			// support items when requested.
			if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					foreach (var c in GetConnectedObjects(obj))
						{
						AddSupportItem(c);
						}
					foreach (var c in GetBoltHoles(obj))
						{
						AddSupportItem(c);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kNotify | RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles a weld pattern. Erasing it only notifies the connected objects, because welds
		/// are not propagated beyond a notify.
		/// </summary>
		public override void visit_WeldPattern(WeldPattern obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				var connectedObjects = GetConnectedObjects(obj);
				foreach (var c in connectedObjects)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kNotify);
					}
				AddDriverJointAsErase(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kAll;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			// Notify and hard change are handled alike. Both are recorded, so a later hard change
			// or notify visit stops at the guard above.
			if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0
			    || (_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					var connectedObjects = GetConnectedObjects(obj);
					foreach (var c in connectedObjects)
						{
						AddSupportItem(c);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles a connector, whose driven objects are all expected to be weld connections. On
		/// erase those welds are notified; otherwise they become support items when requested.
		/// </summary>
		public override void visit_Connector(Connector obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			// nothing would make me dirtier than erasing whatever got changed above
			if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
				return;

			// The count comes from every driven construction object, while the welds list holds
			// only weld means. The assertion checks that the two sets coincide.
			var drivenCount = obj.NumberOfDrivenConObj;
			var drivenWelds = GetDrivenWelds(obj);
			SCAssert.Assert(drivenCount == drivenWelds.Count(), "Revit model extension error: wrong assumption about connector driven");

			if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
				{
				foreach (var c in drivenWelds)
					{
					AddNewlyChangedItem(c, RegenInfo.eRegenReason.kNotify);
					}
				AddDriverJointAsErase(obj);
				_regenInfo._reason |= RegenInfo.eRegenReason.kAll;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kNotify) != 0
			    || (_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
				{
				AddDriverJointAsNotify(obj);
				if (ShouldBuildSupport)
					{
					foreach (var c in drivenWelds)
						{
						AddSupportItem(c);
						}
					}
				_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
					| RegenInfo.eRegenReason.kSupport;
				return;
				}

			if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
				return;
			if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
				{
				_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
				return;
				}

			SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
			}

		/// <summary>
		/// Handles a hole feature on a part. The owning part gets a weak feature change for erase
		/// or hard change. With no owner nothing happens, and no reason is recorded. An owned
		/// feature whose incoming reason is only kNotify ends at the assertion.
		/// </summary>
		public override void visit_ConnectionHoleFeature(ConnectionHoleFeature obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			var owner = obj.GetOwner();
			if (null != owner)
				{
				// nothing would make me dirtier than erasing whatever got changed above
				if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
					{
					AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);
					AddDriverJointAsErase(obj);
					_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
						| RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
					return;
					}

				if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
					{
					AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kWeakFeatureChanged);
					AddDriverJointAsNotify(obj);
					_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
						| RegenInfo.eRegenReason.kSupport;
					return;
					}

				if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
					{
					_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
					return;
					}

				SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
				}
			}

		/// <summary>
		/// Same flow as the hole feature, except that the owning part gets a hard feature change
		/// instead of a weak one.
		/// </summary>
		public override void visit_FeatureObject(FeatureObject obj)
			{
			if (null == obj)
				{
				SCAssert.Assert(false, "Revit model extension error: invalid fabrication object in regeneration");
				return;
				}

			var owner = obj.GetOwner();
			if (null != owner)
				{
				// nothing would make me dirtier than erasing whatever got changed above
				if ((_regenInfo._reason & RegenInfo.eRegenReason.kErased) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kErased) != 0)
					{
					AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);
					AddDriverJointAsErase(obj);
					_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
						| RegenInfo.eRegenReason.kErased | RegenInfo.eRegenReason.kSupport;
					return;
					}

				if ((_regenInfo._reason & RegenInfo.eRegenReason.kHardChange) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kHardChange) != 0)
					{
					AddNewlyChangedItem(owner.GetUniqueId(), RegenInfo.eRegenReason.kHardFeatureChanged);
					AddDriverJointAsNotify(obj);
					_regenInfo._reason |= RegenInfo.eRegenReason.kHardChange | RegenInfo.eRegenReason.kNotify
						| RegenInfo.eRegenReason.kSupport;
					return;
					}

				if ((_regenInfo._reason & RegenInfo.eRegenReason.kSupport) != 0)
					return;
				if ((_regenReason & RegenInfo.eRegenReason.kSupport) != 0)
					{
					_regenInfo._reason |= RegenInfo.eRegenReason.kSupport;
					return;
					}

				SCAssert.Assert(false, "Revit model extension error: unknown / unhandled regen reason");
				}
			}

		/// <summary>
		/// Finds the object that drives ce. If it is a connection construction object, the target
		/// becomes that connection's single means, the bolt or weld pattern; otherwise it is the
		/// driving object itself. Nothing is added when there is no driver, connection or means.
		/// </summary>
		private void AddDriverJointAs(ConstructionElement ce, RegenInfo.eRegenReason rr, bool bSupport)
			{
			var pco = ce.DrivingPassiveConstructionObject;
			if (null != pco)
				{
				var conCon = pco as ConnectionConstructionObject;
				if (null != conCon)
					{
					var con = conCon.GetConnection();
					if (null != con)
						{
						SCAssert.Assert(1 == con.getNumberOfMeans(), "Revit model extension error: what type of connection is this?");
						var means = con.getMeans(0);
						if (null != means)
							{
							if (bSupport)
								AddSupportItem(means.GetUniqueId());
							else
								AddNewlyChangedItem(means.GetUniqueId(), rr);
							}
						}
					}
				else
					{
					if (bSupport)
						AddSupportItem(pco.GetUniqueId());
					else
						AddNewlyChangedItem(pco.GetUniqueId(), rr);
					}
				}
			}

		private void AddDriverJointAsErase(ConstructionElement ce)
			{
			AddDriverJointAs(ce, RegenInfo.eRegenReason.kErased, false);
			}

		private void AddDriverJointAsNotify(ConstructionElement ce)
			{
			AddDriverJointAs(ce, RegenInfo.eRegenReason.kNotify, false);
			}

		/// <summary>
		/// The reason argument is ignored when bSupport is true, so kUnset is passed.
		/// </summary>
		private void AddDriverJointAsSupport(ConstructionElement ce)
			{
			AddDriverJointAs(ce, RegenInfo.eRegenReason.kUnset, true);
			}

		/// <summary>
		/// Reasons for the same Guid accumulate by OR. Example: a Guid first added with kNotify and
		/// later with kHardChange holds kNotify|kHardChange in the dictionary. RegenInfo.AddChild
		/// receives only the reason passed in this call.
		/// </summary>
		private void AddNewlyChangedItem(Guid uid, RegenInfo.eRegenReason rr)
			{
			RegenInfo.eRegenReason currReason;
			if (_newItems2Process.TryGetValue(uid, out currReason))
				currReason |= rr;
			else
				currReason = rr;
			_newItems2Process[uid] = currReason;
			_regenInfo.AddChild(uid, rr);
			}

		private void AddSupportItem(Guid uid)
			{
			AddNewlyChangedItem(uid, RegenInfo.eRegenReason.kSupport);
			}

		/// <summary>
		/// Maps each handle to the external Guid kept by the Revit link. Handles with no
		/// association are dropped, so the result can be shorter than the input. The assertion
		/// checks that such an object has no Guid of its own either.
		/// </summary>
		private IEnumerable<Guid> GetUids(IEnumerable<ObjectId> ids)
			{
			var uids = new List<Guid>();
			foreach (var obj in ids)
				{
				var h = obj.Handle;
				var ext_guid = _att.RevitLink.GetExtUniqueId(h);
				if (Guid.Empty == ext_guid)
					{
					var filerObj = FilerObject.GetFilerObjectByHandle(h);
					if (null != filerObj)
						{
						var guid = filerObj.GetUniqueId();
						// this should always be empty, otherwise we would have handled it - we only create associations for such a guid externally
						SCAssert.Assert(Guid.Empty == guid, "Revit model extension error: missing association in AS handle-Guid dictionary");
						}
					}
				else
					{
					uids.Add(ext_guid);
					}
				}
			return uids;
			}

		/// <summary>
		/// Returns an empty list for a null part or one with no features; otherwise it returns the
		/// features' external Guids, unmapped ones dropped.
		/// </summary>
		private IEnumerable<Guid> GetFeatures(AtomicElement atomi)
			{
			var ids = new List<Guid>();
			if (null != atomi)
				{
				var features = atomi.GetFeatures(false);
				if (features.Any())
					{
					ids.AddRange(GetUids(features));
					}
				}
			return ids;
			}

		/// <summary>
		/// For each driven construction object: a connection object contributes its single means,
		/// which must be a bolt or weld pattern; an auto construction object contributes itself.
		/// Anything else is asserted and skipped. Guids here come from GetUniqueId directly, not
		/// from the Revit link.
		/// </summary>
		private IEnumerable<Guid> GetAllDriven(ActiveConstructionElement ace)
			{
			var ids = new List<Guid>();
			if (null != ace)
				{
				var count = ace.NumberOfDrivenConObj;
				for (var i = 0; i < count; ++i)
					{
					var pco = ace.GetDrivenConObj(i);
					if (null != pco)
						{
						var conCon = pco as ConnectionConstructionObject;
						if (null != conCon)
							{
							var con = conCon.GetConnection();
							if (null != con)
								{
								SCAssert.Assert(1 == con.getNumberOfMeans(), "Revit model extension error: what type of connection is this?");
								var means = con.getMeans(0);
								if (null != means)
									{
									SCAssert.Assert(means is ScrewBoltPattern || means is WeldPattern, "Revit model extension error: Wrong assumption here?");
									var uid = means.GetUniqueId();
									ids.Add(uid);
									}
								}
							}
						else
							{
							var regular = pco as AutoConstructionObject;
							if (null != regular)
								{
								var uid = regular.GetUniqueId();
								ids.Add(uid);
								}
							else
								{
								SCAssert.Assert(false, "Revit model extension error: Wrong assumption here? What type of object is this?");
								}
							}
						}
					}
				}
			return ids;
			}

		/// <summary>
		/// Drivers go through GetUids, so any driver without a Revit association is left out.
		/// </summary>
		private IEnumerable<Guid> GetAllDrivers(PassiveConstructionObject pce)
			{
			var ids = new List<Guid>();
			if (null != pce)
				{
				var drvns = pce.Drivers;
				if (drvns.Any())
					{
					ids.AddRange(GetUids(drvns));
					}
				}
			return ids;
			}

		/// <summary>
		/// Same as the driver lookup, but over the driven objects.
		/// </summary>
		private IEnumerable<Guid> GetAllDriven(PassiveConstructionObject pce)
			{
			var ids = new List<Guid>();
			if (null != pce)
				{
				var drivens = pce.Drivens;
				if (drivens.Any())
					{
					ids.AddRange(GetUids(drivens));
					}
				}
			return ids;
			}

		/// <summary>
		/// Same walk as GetAllDriven, but it keeps only bolt-pattern means; plain auto construction
		/// objects are not included.
		/// </summary>
		private IEnumerable<Guid> GetDrivenBolts(ActiveConstructionElement ace)
			{
			var ids = new List<Guid>();
			if (null != ace)
				{
				var count = ace.NumberOfDrivenConObj;
				for (var i = 0; i < count; ++i)
					{
					var pco = ace.GetDrivenConObj(i);
					if (null != pco)
						{
						var conCon = pco as ConnectionConstructionObject;
						if (null != conCon)
							{
							var con = conCon.GetConnection();
							if (null != con)
								{
								SCAssert.Assert(1 == con.getNumberOfMeans(), "Revit model extension error: what type of connection is this?");
								var means = con.getMeans(0);
								if (null != means)
									{
									SCAssert.Assert(means is ScrewBoltPattern || means is WeldPattern, "Revit model extension error: Wrong assumption here?");
									if (means is ScrewBoltPattern)
										{
										var uid = means.GetUniqueId();
										ids.Add(uid);
										}
									}
								}
							}
						}
					}
				}
			return ids;
			}

		/// <summary>
		/// Same walk, keeping only weld-pattern means.
		/// </summary>
		private IEnumerable<Guid> GetDrivenWelds(ActiveConstructionElement ace)
			{
			var ids = new List<Guid>();
			if (null != ace)
				{
				var count = ace.NumberOfDrivenConObj;
				for (var i = 0; i < count; ++i)
					{
					var pco = ace.GetDrivenConObj(i);
					if (null != pco)
						{
						var conCon = pco as ConnectionConstructionObject;
						if (null != conCon)
							{
							var con = conCon.GetConnection();
							if (null != con)
								{
								SCAssert.Assert(1 == con.getNumberOfMeans(), "Revit model extension error: what type of connection is this?");
								var means = con.getMeans(0);
								if (null != means)
									{
									SCAssert.Assert(means is ScrewBoltPattern || means is WeldPattern, "Revit model extension error: Wrong assumption here?");
									if (means is WeldPattern)
										{
										var uid = means.GetUniqueId();
										ids.Add(uid);
										}
									}
								}
							}
						}
					}
				}
			return ids;
			}

		/// <summary>
		/// Only auto construction objects count as joints; connection objects are skipped. With the
		/// flag set, only user joints whose UpdateWhenDriverFeatChanged is true are kept.
		/// </summary>
		private IEnumerable<Guid> GetDrivenJoints(ActiveConstructionElement ace, bool bOnlyThoseThatCareAboutFeatures)
			{
			var ids = new List<Guid>();
			if (null != ace)
				{
				var count = ace.NumberOfDrivenConObj;
				for (var i = 0; i < count; ++i)
					{
					var pco = ace.GetDrivenConObj(i);
					if (null != pco)
						{
						var ace2 = pco as AutoConstructionObject;
						if (null != ace2)
							{
							if (bOnlyThoseThatCareAboutFeatures)
								{
								var ace3 = ace2 as UserAutoConstructionObject;
								if (null != ace3 && ace3.UpdateWhenDriverFeatChanged)
									{
									var uid = ace2.GetUniqueId();
									ids.Add(uid);
									}
								}
							else
								{
								var uid = ace2.GetUniqueId();
								ids.Add(uid);
								}
							}
						}
					}
				}
			return ids;
			}

		/// <summary>
		/// Each connection object is expected to have two drivers: the connection itself and one
		/// joined object. The driver whose handle differs from the connection's is the one kept. It
		/// is added only if the Revit link maps it to a non-empty Guid.
		/// </summary>
		private IEnumerable<Guid> GetConnectedObjects(AtomicElement atomi)
			{
			var uids = new List<Guid>();
			if (null != atomi)
				{
				var con = atomi.GetConnection();
				if (null != con)
					{
					var connectionHandle = con.Handle;
					var count = con.NumberOfDrivenConObj;
					for (var i = 0; i < count; ++i)
						{
						var pco = con.GetDrivenConObj(i);
						if (null != pco)
							{
							var conCon = pco as ConnectionConstructionObject;
							if (null != conCon)
								{
								var drivers = conCon.Drivers;
								if (null != drivers && drivers.Any())
									{
									SCAssert.Assert(2 == drivers.Count(), "Revit model extension error: Wrong assumption about concon drivers?");
									foreach (var driver in drivers)
										{
										var h = driver.Handle;
										if (!string.Equals(h, connectionHandle))
											{
											var ext_guid = _att.RevitLink.GetExtUniqueId(h);
											if (Guid.Empty != ext_guid)
												{
												uids.Add(ext_guid);
												}
											}
										}
									}
								}
							else
								{
								SCAssert.Assert(false, "Revit model extension error: Wrong assumption here? What type of object is this?");
								}
							}
						}
					}
				}
			return uids;
			}

		/// <summary>
		/// Unions the driven objects of every object the connection drives, so duplicate Guids
		/// collapse. Union is deferred, so the combined sequence is built only when the caller
		/// enumerates it.
		/// </summary>
		private IEnumerable<Guid> GetBoltHoles(ScrewBoltPattern bolt)
			{
			IEnumerable<Guid> holeUids = new List<Guid>();
			if (null != bolt)
				{
				var atomi = bolt as AtomicElement;
				var con = atomi?.GetConnection();
				if (null != con)
					{
					var count = con.NumberOfDrivenConObj;
					for (var i = 0; i < count; ++i)
						{
						var pco = con.GetDrivenConObj(i);
						holeUids = holeUids.Union(GetAllDriven(pco));
						}
					}
				}
			return holeUids;
			}

		#region Data Members

		/// <summary>
		/// Supplies the Revit link used to turn handles into external Guids.
		/// </summary>
		private SteelAttDocument _att;
		private RegenInfo.eRegenReason _regenReason;
		/// <summary>
		/// The visited object's record. Its _reason bits are both the guards and the result of each
		/// visit.
		/// </summary>
		private RegenInfo _regenInfo;
		/// <summary>
		/// Shared with the caller. It maps each affected Guid to the OR of all reasons requested
		/// for it.
		/// </summary>
		private Dictionary<Guid, RegenInfo.eRegenReason> _newItems2Process;
		private HashSet<Guid> _supportItems;

		#endregion
		}
	}
