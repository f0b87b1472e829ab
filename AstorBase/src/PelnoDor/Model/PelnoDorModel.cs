/*
 * Holds what PelnoDorLoader.GetPelnoDorValues gathers for one country. The lists are linked by
 * ids: the family regions give the family ids that select families, fasteners and mortar links,
 * and the ids of those fasteners and mortars then select the rest. Every list starts empty, so an
 * unmatched step leaves an empty list rather than null.
 */
using System.Collections.Generic;
using AstorBase.Model.TechnicalDatabase;

namespace PelnoDor.Model
{
    /// <summary>
    /// The technical data of one country, as downloaded: the country, its fastener families and
    /// what belongs to them.
    /// </summary>
    public class PelnoDorModel
    {
        /// <summary>
        /// Stays null when no listed country has the requested id; the lists below are still
        /// filtered by that id.
        /// </summary>
        public Country Country { get; set; }
        public List<FamilyRegion> FamilyRegions { get; set; } = new List<FamilyRegion>();
        public List<FastenerFamily> FastenerFamilies { get; set; } = new List<FastenerFamily>();
        public List<Fastener> Fasteners { get; set; } = new List<Fastener>();
        /// <summary>
        /// The loader keeps the records whose Id equals the Id of a kept fastener.
        /// </summary>
        public List<FastenerRecord> FastenerComponents { get; set; } = new List<FastenerRecord>();
        public List<FastenerInsert> FastenerInserts { get; set; } = new List<FastenerInsert>();
        public List<Insert> Inserts { get; set; } = new List<Insert>();
        public List<FastenerFamilyMortar> FastenerFamilyMortars { get; set; } = new List<FastenerFamilyMortar>();
        public List<Mortar> Mortars { get; set; } = new List<Mortar>();
        public List<MortarPackSize> MortarPackSizes { get; set; } = new List<MortarPackSize>();
    }
}
