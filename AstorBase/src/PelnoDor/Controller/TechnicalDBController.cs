/*
 * Fetches technical reference data (fasteners, inserts, mortars, countries and related lookups)
 * over HTTP and turns each JSON response into a typed list. Each getter appends a path to
 * ApplicationSettings.IntegrationServiceServerUrl, sends a GET through HttpProviderService,
 * decodes the body as UTF-8 and deserializes it with Newtonsoft, using an empty list when the JSON
 * is the literal null. FillPelnoDor hands this controller to PelnoDorLoader, which calls the
 * internal getters. The constructor must run first, because it creates the HTTP service the
 * getters depend on. Only GetFamilyRegions and GetCountries catch failures: they show a message
 * box and return an empty list, while the other getters let exceptions reach the awaiting caller.
 */
using PelnoDor.Model;
using AstorBase.Model.TechnicalDatabase;
using Newtonsoft.Json;
using Plugins.Common.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Plugins.Infrastructure.Services;
using Plugins.Common;

namespace PelnoDor.Controller
{
    /// <summary>
    /// The class is not partial, so AuthenticationService, HttpProviderService and _dbController
    /// are members inherited from AnchorUpdater.
    /// </summary>
    public class TechnicalDBController : AnchorUpdater
    {
        public TechnicalDBController(IAuthenticationService authenticationService)
        {
            AuthenticationService = authenticationService;
            // The HTTP service is built from the injected authentication service, so every GET in
            // this class is sent through it.
            HttpProviderService = new HttpProviderService(AuthenticationService);
            // Records this instance in the field inherited from AnchorUpdater.
            _dbController = this;
            // Stores the file path of the assembly that contains this class in the shared
            // settings.
            ApplicationSettings.PluginAssemblyLocation = Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// Gets the data into the pelnodor model from the online integration db and fastener online db
        /// </summary>
        /// <returns>Updated Anchorbase model</returns>
        public async Task<PelnoDorModel> FillPelnoDor(int countryId)
        {
            // A new loader is created on each call. It receives this controller for its downloads,
            // and countryId is passed through unchanged.
            return await new PelnoDorLoader(this).GetPelnoDorValues(countryId);
        }

        /// <summary>
        /// Gets the response from an endpoint
        /// </summary>
        private async Task<string> GetResponse(string url)
        {
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // The body is read as raw bytes and decoded explicitly as UTF-8, so any charset named
            // in the response headers is not used.
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            return Encoding.UTF8.GetString(responseAsBytes);
        }

        /// <summary>
        /// Get a list of fastener items from another service running on the integration backend
        /// </summary>
        internal async Task<List<Fastener>> GetFasteners()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/Fasteners";

            // get the response
            var responseString = await GetResponse(url);
            // A body of the JSON literal null yields an empty list, while malformed JSON throws
            // and reaches the caller.
            var fasteners = JsonConvert.DeserializeObject<List<Fastener>>(responseString) ?? new List<Fastener>();

            return fasteners;
        }

        /// <summary>
        /// Repeats the GetResponse steps inline without a try/catch, so HTTP and JSON errors reach
        /// the awaiting caller.
        /// </summary>
        internal async Task<List<FastenerInsert>> GetFastenerInserts()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/FastenerInserts";
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // convert from bytestream to string
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            var responseString = Encoding.UTF8.GetString(responseAsBytes);
            var fastenerInserts = JsonConvert.DeserializeObject<List<FastenerInsert>>(responseString) ?? new List<FastenerInsert>();

            return fastenerInserts;
        }

        internal async Task<List<FamilyRegion>> GetFamilyRegions()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/FamilyRegions";
            // The try covers both the request and the deserialization. The caller cannot tell a
            // failed download from a region list that is really empty.
            try
            {
                var response = await HttpProviderService.GetAsync(url);

                // read response
                var responseData = response.Content;

                // convert from bytestream to string
                byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
                var responseString = Encoding.UTF8.GetString(responseAsBytes);
                var familyRegions = JsonConvert.DeserializeObject<List<FamilyRegion>>(responseString) ?? new List<FamilyRegion>();

                return familyRegions;
            }
            catch (Exception)
            {
                // The exception details are discarded here, unlike in GetCountries.
                ShowMessage("Unable to connect to the technical online database");
                // MessageBox.Show blocks until the user closes the box, so the empty list is
                // returned only after that.
                return new List<FamilyRegion>();
            }
        }

        internal async Task<List<Insert>> GetInserts()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/Inserts";
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // convert from bytestream to string
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            var responseString = Encoding.UTF8.GetString(responseAsBytes);
            var inserts = JsonConvert.DeserializeObject<List<Insert>>(responseString) ?? new List<Insert>();

            return inserts;
        }

        internal async Task<List<FastenerFamily>> GetFastenerFamilies()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/FastenerFamilies";
            
            // get the response
            var responseString = await GetResponse(url);
            var fastenerFamilies = JsonConvert.DeserializeObject<List<FastenerFamily>>(responseString) ?? new List<FastenerFamily>();

            return fastenerFamilies;
        }

        internal async Task<List<Country>> GetCountries()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/Countries";
            try
            {
                // get the response
                var responseString = await GetResponse(url).ConfigureAwait(false);
                var countries = JsonConvert.DeserializeObject<List<Country>>(responseString) ?? new List<Country>();

                return countries;
            }
            catch (Exception ex)
            {
                // Includes the exception message after a line break, so the user sees why the
                // connection failed.
                ShowMessage($"Unable to connect to the countrypicker {Environment.NewLine}{ex.Message}");
                return new List<Country>();
            }
        }

        internal async Task<List<Mortar>> GetMortars()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/Mortars";
            
            // get the response
            var responseString = await GetResponse(url);
            var mortars = JsonConvert.DeserializeObject<List<Mortar>>(responseString) ?? new List<Mortar>();

            return mortars;
        }

        internal async Task<List<MortarPackSize>> GetMortalPackSizes()
        {
            // Fetches mortar pack sizes from the MortarPackSizes endpoint.
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/MortarPackSizes";
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // convert from bytestream to string
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            var responseString = Encoding.UTF8.GetString(responseAsBytes);
            var mortarPackSizes = JsonConvert.DeserializeObject<List<MortarPackSize>>(responseString) ?? new List<MortarPackSize>();

            return mortarPackSizes;
        }

        internal async Task<List<FastenerFamilyMortar>> GetFastenerFamilyMortars()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/FastenerFamilyMortars";
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // convert from bytestream to string
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            var responseString = Encoding.UTF8.GetString(responseAsBytes);
            var fastenerFamilyMortars = JsonConvert.DeserializeObject<List<FastenerFamilyMortar>>(responseString) ?? new List<FastenerFamilyMortar>();

            return fastenerFamilyMortars;
        }

        internal async Task<List<FastenerRecord>> GetFastenerComponents()
        {
            var url = ApplicationSettings.IntegrationServiceServerUrl + "/Technical/FastenerComponents";
            var response = await HttpProviderService.GetAsync(url);

            // read response
            var responseData = response.Content;

            // convert from bytestream to string
            byte[] responseAsBytes = await responseData.ReadAsByteArrayAsync();
            var responseString = Encoding.UTF8.GetString(responseAsBytes);
            // NullValueHandling.Ignore leaves a FastenerRecord property at its default when the
            // JSON value is null, instead of overwriting it. MissingMemberHandling.Ignore skips
            // JSON members that have no matching property. This is also Newtonsoft's default, but
            // here it is stated explicitly.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };            
            var fastenerComponents = JsonConvert.DeserializeObject<List<FastenerRecord>>(responseString,settings) ?? new List<FastenerRecord>();

            return fastenerComponents;
        }

        /// <summary>
        /// Gets a list of ids from an endpoint
        /// </summary>
        internal async Task<List<int>> GetListOfIds(string endpoint)
        {
            // get the response
            var responseString = await GetResponse(endpoint);
            // For example, a body of [3,7] yields a list holding 3 and 7, and a body of null
            // yields an empty list. A non-integer element throws.
            var model = JsonConvert.DeserializeObject<List<int>>(responseString) ?? new List<int>();

            return model;
        }

        /// <summary>
        /// Works like GetListOfIds, but for JSON arrays of strings. The endpoint must also be a
        /// full URL here.
        /// </summary>
        internal async Task<List<string>> GetListofStrings(string endpoint)
        {
            // get the response
            var responseString = await GetResponse(endpoint);
            var model = JsonConvert.DeserializeObject<List<string>>(responseString) ?? new List<string>();

            return model;
        }        

        /// <summary>
        /// The message box in a method of its own, so that the downloads run where WPF is missing.
        /// </summary>
        private static void ShowMessage(string message)
        {
            // The call is modal, so any download that reaches it pauses until the message is
            // acknowledged.
            MessageBox.Show(message);
        }
    }
}
