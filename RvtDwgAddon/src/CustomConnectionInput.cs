/*
 * Plain public lists of beams, beam ends, driven object ids and removed object ids, grouped as one
 * input record.
 */
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;
using System.Collections.Generic;

namespace RvtDwgAddon
{
    class CustomConnectionInput
    {
        public List<Beam> _beams = new List<Beam>();
        public List<Beam.eEnd> _beamEnds = new List<Beam.eEnd>();
        public List<ObjectId> _drivens = new List<ObjectId>();
        public List<ObjectId> _removedObjs = new List<ObjectId>();
    };
}
