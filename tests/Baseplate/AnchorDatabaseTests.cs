/*
 * Checks that the anchor update writes the downloaded anchors into the steel database's anchor
 * tables, and that the catalog (AnchorManager) and ReadAstorAnchor read those rows back. xUnit
 * builds a new instance for each test, so the constructor moves the database data folder to a
 * fresh temporary path each time. Dispose puts back the folder that the field initializer
 * captured. The tests that reach the fixture's server build their controller through Updater. The
 * tests that need no server write rows directly with UpsertAnchors and query them. The last test
 * works on the pattern mappings file beside the add-in assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AstorBase.Model;
using PE.IO;
using PE.Model.Common.Pattern;
using PelnoDor.Controller;
using Plugins.Common;
using Plugins.Infrastructure.Services;
using Revit.Plugin;
using Serilog;
using Tests.Servers;
using Xunit;

namespace Tests.Baseplate
{
    /// <summary>
    /// The anchor database: the downloaded anchors written into the steel database's anchor
    /// tables, and the catalog's lookups over them. Each test has a steel database of its own.
    /// </summary>
    public class AnchorDatabaseTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture fixture;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the folder as it was
        /// before the test moved it, and Dispose restores it.
        /// </summary>
        private readonly string dataFolder = ASRepository.DatabaseFactory.DataFolder;

        public AnchorDatabaseTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // The "N" format gives 32 hex digits with no hyphens, so each test gets a path of its
            // own and never sees rows written by another test.
            ASRepository.DatabaseFactory.DataFolder = Path.Combine(Path.GetTempPath(), "anchor-tests-" + Guid.NewGuid().ToString("N"));
            // A Serilog logger built with no sinks writes nowhere, so the container gets a logger
            // without any output.
            IoC.Initialize(new LoggerConfiguration().CreateLogger());
            // Signing in reads the settings, which another test's catalog may have pointed elsewhere.
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
        }

        public void Dispose()
        {
            ASRepository.DatabaseFactory.DataFolder = dataFolder;
        }

        /// <summary>The controller points the settings at its own .config (port 5080): back to the fixture's server.</summary>
        private TechnicalDBController Updater(AuthenticationService authentication)
        {
            // The reset must come after construction, because the constructor itself changes the
            // settings and would overwrite an earlier reset.
            var controller = new TechnicalDBController(authentication);
            ApplicationSettings.PluginAssemblyLocation = fixture.Settings;
            return controller;
        }

        /// <summary>
        /// TopDistance is left unset here, which the upsert test relies on to check that it is read
        /// back as a database null.
        /// </summary>
        private static AnchorDefinition Definition(int id, int anchorId, string articleNumber) =>
            new AnchorDefinition { ID = id, AnchorID = anchorId, Length = 260, PartName = articleNumber };

        [Fact]
        public async Task UpdateAnchorDatabase_AddsTheDownloadedAnchors_KeepsTheShippedOnes_AndTheCatalogReadsThem()
        {
            // Signs in to the fixture's server so the update can download anchors with a real
            // token.
            var updater = Updater(new AuthenticationService { Data = await ServerJobsTests.SignIn() });
            // Selects the database for version 2022 and en-GB, and the last assertion checks that
            // this resolves to the English folder.
            updater.SetDBPath("2022", "en-GB", true);
            // Counts the rows whose OwnerText is either the shipped owner "Steel" or the updater's
            // own owner, so rows of both origins are counted.
            Func<string, int> count = table => updater.ReadAstorAnchor(table, "OwnerText", new List<string> { "Steel", AnchorUpdater.Owner }).Rows.Count;

            // The update must report true, or the row counts below would only show the shipped
            // data.
            Assert.True(await updater.UpdateAstorBase(string.Empty, 2));

            // The database's own anchor and its definition stay, beside the 6 downloaded.
            var shipped = updater.ReadAstorAnchor("AnchorsName", "ID", "1").Rows[0];
            Assert.Equal(("HAS", "Steel"), ((string)shipped["Standard"], (string)shipped["OwnerText"]));
            Assert.Equal(1, updater.ReadAstorAnchor("AnchorsDefinition", "PartName", "HAS M20x300").Rows.Count);
            // One shipped row plus 6 downloaded rows gives 7 in each table.
            Assert.Equal((7, 7), (count("AnchorsName"), count("AnchorsDefinition")));
            // A second update writes over its own rows.
            Assert.True(await updater.UpdateAstorBase(string.Empty, 2));
            // The count is still 7 rather than 13, so the downloaded rows are replaced by key and
            // not appended.
            Assert.Equal((7, 7), (count("AnchorsName"), count("AnchorsDefinition")));

            var catalog = new AnchorManager("2022", "en-GB");
            // Article 100104 with fastener 4 finds its definition row, and that row's FastenerId
            // then leads to the name row holding standard, grade and nut.
            var anchor = catalog.FindAnchorRow(new List<string> { "100104" }, 4);
            var fastener = catalog.FindAnchorRowById((int)anchor["FastenerId"]);
            Assert.Equal(("Threaded anchor rod", "Steel 5.8, galvanised", "DIN 934 M20"), ((string)fastener["Standard"], (string)fastener["Grade"], (string)fastener["DIN1"]));
            Assert.True(catalog.CheckStandard("Wedge anchor"));
            // Family 2 is not sold in the United Kingdom.
            Assert.Null(catalog.FindAnchorRow(new List<string> { "100202" }, 5));
            // DBPath ends in the version folder and the language folder that en-GB maps to.
            Assert.EndsWith(Path.Combine("TechnicalDatabse 2022", "English"), updater.DBPath);
        }

        [Fact]
        public async Task UpdateAnchorDatabase_WithoutData_WritesNothing()
        {
            // No Data is set, so the update has no token to download with.
            var updater = Updater(new AuthenticationService());

            Assert.False(await updater.UpdateAstorBase(string.Empty, 2));
            // With nothing written, fastener id 4 has no row, and the lookup returns null rather
            // than throwing.
            Assert.Null(new AnchorManager("2022", "en-GB").FindAnchorRowById(4));
        }

        [Fact]
        public void Upsert_ReplacesTheRowOfTheSameKey_AndWritesNullsAsNull()
        {
            // A null authentication service is enough here, because upserts only touch the local
            // database.
            var updater = new TechnicalDBController(null);

            // The key holds an apostrophe, so both the write and the key lookup must cope with a
            // quote inside the value.
            updater.UpsertAnchors(new AnchorStandard { Key = "O'Brien", RunName = "first", OwnerText = "x" }, "AnchorsStandard");
            updater.UpsertAnchors(new AnchorStandard { Key = "O'Brien", RunName = "second", OwnerText = "x" }, "AnchorsStandard");
            updater.UpsertAnchors(Definition(900, 90, "900100"), "AnchorsDefinition");

            var standards = updater.ReadAstorAnchor("AnchorsStandard", "Key", "O'Brien");
            // Single proves there is exactly one row for the key, and that row holds the second
            // write.
            Assert.Equal("second", standards.Rows.Cast<System.Data.DataRow>().Single()["RunName"]);
            // The unset TopDistance is stored as DBNull, not as 0 or an empty value.
            Assert.Equal(DBNull.Value, updater.ReadAstorAnchor("AnchorsDefinition", "ID", "900").Rows[0]["TopDistance"]);
        }

        [Fact]
        public void FindAnchorRow_TakesTheDefinitionOfTheDesignsFastener_AmongItsArticleNumbers()
        {
            var updater = new TechnicalDBController(null);
            // Article 100101 belongs to anchor 91 and article 200101 to anchor 92, so only the
            // second article matches fastener 92.
            updater.UpsertAnchors(Definition(901, 91, "100101"), "AnchorsDefinition");
            updater.UpsertAnchors(Definition(902, 92, "200101"), "AnchorsDefinition");
            var catalog = new AnchorManager("2022", "de-DE");

            // A chemical anchor: its rod's article number, then the mortar's name.
            Assert.Equal(92, catalog.FindAnchorRow(new List<string> { "100101", "200101" }, 92)["FastenerId"]);
            // With only the rod's article, no definition of fastener 92 is among the numbers, so
            // there is no row.
            Assert.Null(catalog.FindAnchorRow(new List<string> { "100101" }, 92));
            // A null fastener id finds nothing.
            Assert.Null(catalog.FindAnchorRow(new List<string> { "100101" }, null));
        }

        [Fact]
        public void CheckStandard_KnowsOnlyTheDatabasesStandards()
        {
            var catalog = new AnchorManager("2022", "de-DE");

            // "HAS" is the standard of the anchor shipped in the database.
            Assert.True(catalog.CheckStandard("HAS"));
            // A name that differs in case and carries a quote is not matched, and null gives false
            // rather than an exception.
            Assert.False(catalog.CheckStandard("has'"));
            Assert.False(catalog.CheckStandard(null));
        }

        [Fact]
        public void PatternMappings_DefaultsWrittenBesideTheAddIn_ThenTheFileIsRead()
        {
            // The mappings file sits in the folder of the assembly that holds AnchorManager.
            var file = Path.Combine(Path.GetDirectoryName(typeof(AnchorManager).Assembly.Location), PluginLanguageConstants.PatternMappingsFileConstant);
            // Deleting the file first forces GetPatternMappings to produce and write the defaults.
            File.Delete(file);
            try
            {
                var defaults = AnchorManager.GetPatternMappings();
                // Among the defaults, layout 9 is rotated and layout 15 is circular.
                Assert.True(defaults.Single(m => m.AnchorLayoutId == 9).IsRotated);
                Assert.Equal(PatternType.Circular, defaults.Single(m => m.AnchorLayoutId == 15).PatternType);

                // The file can only be opened here because the call above wrote it.
                var edited = Serialization.OpenFile(file);
                edited.LayoutMappings.Add(edited.CreateMapping(20, 3, 2, PatternType.Rectangular, false));
                Serialization.WriteFile(edited, file);
                // Nx of 3 shows that the second call reads the edited file instead of regenerating
                // the defaults.
                Assert.Equal(3, AnchorManager.GetPatternMappings().Single(m => m.AnchorLayoutId == 20).Nx);
            }
            finally
            {
                // Removed again so that no other test starts from the edited mappings.
                File.Delete(file);
            }
        }
    }
}
