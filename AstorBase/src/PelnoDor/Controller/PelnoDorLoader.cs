using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelnoDor.Model;

namespace PelnoDor.Controller
{
    /// <summary>
    /// Downloads the technical data of one country: the fastener families sold in the country's
    /// region, their fasteners and components, the inserts of those fasteners, and the families'
    /// mortars with their pack sizes.
    /// </summary>
    public class PelnoDorLoader
    {
        private readonly TechnicalDBController _controller;

        public PelnoDorLoader(TechnicalDBController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// The id of the country whose region has the given name, or null when the server lists
        /// no such country.
        /// </summary>
        public async Task<int?> GetCountryId(string regionName)
        {
            var countries = await _controller.GetCountries();
            return countries.FirstOrDefault(c => string.Equals(c.Region, regionName, System.StringComparison.OrdinalIgnoreCase))?.ID;
        }

        public async Task<PelnoDorModel> GetPelnoDorValues(int countryId)
        {
            var model = new PelnoDorModel();
            model.Country = (await _controller.GetCountries()).FirstOrDefault(c => c.ID == countryId);

            model.FamilyRegions = (await _controller.GetFamilyRegions()).Where(fr => fr.RegionID == countryId).ToList();
            var familyIds = new HashSet<int>(model.FamilyRegions.Select(fr => fr.FamilyID));
            model.FastenerFamilies = (await _controller.GetFastenerFamilies()).Where(f => familyIds.Contains(f.ID)).ToList();

            model.Fasteners = (await _controller.GetFasteners()).Where(f => familyIds.Contains(f.FamilyID)).ToList();
            var fastenerIds = new HashSet<int>(model.Fasteners.Select(f => f.Id));
            model.FastenerComponents = (await _controller.GetFastenerComponents()).Where(c => fastenerIds.Contains(c.Id)).ToList();

            model.FastenerInserts = (await _controller.GetFastenerInserts()).Where(fi => fastenerIds.Contains(fi.FastenerID)).ToList();
            var insertIds = new HashSet<int>(model.FastenerInserts.Select(fi => fi.InsertID));
            model.Inserts = (await _controller.GetInserts()).Where(i => insertIds.Contains(i.ID)).ToList();

            model.FastenerFamilyMortars = (await _controller.GetFastenerFamilyMortars()).Where(fm => familyIds.Contains(fm.FastenerFamilyID)).ToList();
            var mortarIds = new HashSet<int>(model.FastenerFamilyMortars.Select(fm => fm.MortarID));
            model.Mortars = (await _controller.GetMortars()).Where(m => mortarIds.Contains(m.ID)).ToList();
            model.MortarPackSizes = (await _controller.GetMortalPackSizes()).Where(p => mortarIds.Contains(p.MortarID)).ToList();

            return model;
        }
    }
}
