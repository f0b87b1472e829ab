using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;

namespace RvtDwgAddon.Worksharing
{
    /// <summary>
    /// Why a steel object has to be regenerated, and the objects its regeneration reached.
    /// </summary>
    internal class RegenInfo
    {
        [Flags]
        internal enum eRegenReason
        {
            kUnset = 0,
            kNotify = 1,
            kWeakFeatureChanged = 2,
            kHardFeatureChanged = 4,
            kHardChange = 8,
            kErased = 16,
            kSupport = 32,
            kAll = kNotify | kWeakFeatureChanged | kHardFeatureChanged | kHardChange | kErased | kSupport
        }

        /// <summary>
        /// The reasons already expanded for this object.
        /// </summary>
        internal eRegenReason _reason = eRegenReason.kUnset;

        /// <summary>
        /// The objects this one's regeneration reached, with the reason each was reached for.
        /// </summary>
        internal Dictionary<Guid, eRegenReason> _children = new Dictionary<Guid, eRegenReason>();

        internal void AddChild(Guid uid, eRegenReason rr)
        {
            eRegenReason curr;
            _children.TryGetValue(uid, out curr);
            _children[uid] = curr | rr;
        }
    }

    /// <summary>
    /// The regeneration closure of a set of changed steel objects: every object that has to be
    /// regenerated with them (the basic closure), and the objects only needed to support that
    /// regeneration. Each object is expanded by RegenClosureVisitor once per reason, until nothing
    /// new is reached.
    /// </summary>
    internal class RegenClosure
    {
        private readonly SteelAttDocument _att;
        private readonly bool _buildSupport;
        private readonly Dictionary<Guid, RegenInfo> _items = new Dictionary<Guid, RegenInfo>();

        internal RegenClosure(SteelAttDocument att, bool buildSupport)
        {
            _att = att;
            _buildSupport = buildSupport;
        }

        internal void AddChangedItem(Guid uid, RegenInfo.eRegenReason rr)
        {
            AddChangedItems(new[] { uid }, rr);
        }

        internal void AddChangedItems(IEnumerable<Guid> uids, RegenInfo.eRegenReason rr)
        {
            Dictionary<Guid, RegenInfo.eRegenReason> pending = new Dictionary<Guid, RegenInfo.eRegenReason>();
            foreach (Guid uid in uids)
            {
                if (uid == Guid.Empty)
                    continue;
                RegenInfo.eRegenReason curr;
                pending.TryGetValue(uid, out curr);
                pending[uid] = curr | rr;
            }
            if (pending.Count > 0)
            {
                Expand(pending);
            }
        }

        /// <summary>
        /// Visits each pending object for its reason; the visitor queues what it reaches, which is
        /// visited in turn. An object already expanded for a reason is not expanded again for it.
        /// </summary>
        private void Expand(Dictionary<Guid, RegenInfo.eRegenReason> pending)
        {
            while (pending.Count > 0)
            {
                var current = pending.First();
                pending.Remove(current.Key);

                RegenInfo info;
                if (!_items.TryGetValue(current.Key, out info))
                {
                    info = new RegenInfo();
                    _items.Add(current.Key, info);
                }
                if ((info._reason | current.Value) == info._reason && info._reason != RegenInfo.eRegenReason.kUnset)
                    continue;

                FilerObject fo = _att != null ? SteelModelManager.Instance.GetASObject(_att.RvtDoc, current.Key) : null;
                if (fo == null)
                {
                    info._reason |= current.Value;
                    continue;
                }

                Dictionary<Guid, RegenInfo.eRegenReason> reached = new Dictionary<Guid, RegenInfo.eRegenReason>();
                RegenClosureVisitor visitor = new RegenClosureVisitor(_att, current.Value, info, reached,
                    _buildSupport ? new HashSet<Guid>() : null);
                fo.Accept(visitor);
                info._reason |= current.Value;

                foreach (var item in reached)
                {
                    if (item.Key == current.Key || (item.Value == RegenInfo.eRegenReason.kSupport && !_buildSupport))
                        continue;
                    RegenInfo.eRegenReason curr;
                    pending.TryGetValue(item.Key, out curr);
                    pending[item.Key] = curr | item.Value;
                }
            }
        }

        /// <summary>
        /// The objects to regenerate: the changed ones and all they reached.
        /// </summary>
        internal HashSet<Guid> getBasicRegenClosure()
        {
            return new HashSet<Guid>(_items.Where(i => (i.Value._reason & ~RegenInfo.eRegenReason.kSupport) != 0
                || i.Value._reason == RegenInfo.eRegenReason.kUnset).Select(i => i.Key));
        }

        /// <summary>
        /// The objects only needed to support the regeneration; null when support is not built.
        /// </summary>
        internal HashSet<Guid> getClosureSupport()
        {
            if (!_buildSupport)
                return null;
            return new HashSet<Guid>(_items.Where(i => i.Value._reason == RegenInfo.eRegenReason.kSupport).Select(i => i.Key));
        }
    }
}
