/*
 * Tests PluginManager's plugin-folder work: packages built by Plugins.Package are imported, then
 * read back through GetLocalPluginList and its filtered forms, exported, deleted, validated and
 * refreshed. Every test shares the one manager and folder from Plugins.Manager, so each test uses
 * its own plugin names, families, models and firmware, and its queries see only its own plugins. A
 * plugin must be imported before any query can find it, and ValidatePluginList only fails after a
 * stored file is changed by hand.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using NGSolutionGlobals;
using Xunit;

namespace NGPluginManager.Tests
{
    /// <summary>
    /// The plugin-folder jobs of PluginManager.
    /// </summary>
    public class PluginFolderTests
    {
        [Fact]
        public void GetPluginManagerCreatesThePluginFolderAndASignedPluginList()
        {
            // The first read of Plugins.Manager builds the manager on new folders under
            // Plugins.Root; the assertions below check what that creation left behind.
            PluginManager manager = Plugins.Manager;

            Assert.True(Directory.Exists(Plugins.PluginFolder));
            Assert.Equal(Path.Combine(Plugins.ConfigFolder, "plugin-list.xml"), manager.PluginListConfigXML);
            Assert.True(Validater.CheckValidity(manager.PluginListConfigXML));
        }

        [Fact]
        public void ImportPluginStoresThePluginAndListsIt()
        {
            string name = Plugins.Import(Plugins.Package("IMPORTED", releaseType: "BETA"));

            // Stored plugins sit under family, then family-name-letter, then 001; the letter
            // follows the release type, as BETA gives B here, STANDARD gives S and CUSTOM gives C
            // in the tests below.
            string folder = Path.Combine(Plugins.PluginFolder, "FAM", "FAM-IMPORTED-B", "001");
            Assert.Equal("IMPORTED", name);
            // Files are sorted ordinally so the comparison has a fixed order; the stored set holds
            // the package itself as IMPORTED.SCNPLG beside its unpacked parts.
            Assert.Equal(
                new[] { "FW.DAT", "IMPORTED.SCNDEF", "IMPORTED.SCNPLG", "METADATA.XML", "NOTES.TXT", "PIC.PNG" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(file => file, System.StringComparer.Ordinal));
            Assert.Contains(Plugins.Manager.GetLocalPluginListByModel("MODEL-IMPORTED"), plugin => plugin.Name == "IMPORTED");
            Assert.True(Plugins.Manager.ValidatePluginList());

            // METADATA.XML with no whitespace between its elements, and a part in a subfolder
            Plugins.Import(Plugins.Package("COMPACT", models: new[] { "MODEL-COMPACT", "MODEL-COMPACT-2" }, change: folder =>
            {
                XmlDocument metadata = new XmlDocument();
                metadata.Load(Path.Combine(folder, "METADATA.XML"));
                File.WriteAllText(Path.Combine(folder, "METADATA.XML"), metadata.OuterXml);
                // The package gains a part /EXTRA/README.TXT, which the assertion at the end
                // checks is not unpacked into the plugin's version folder.
                Directory.CreateDirectory(Path.Combine(folder, "EXTRA"));
                File.WriteAllText(Path.Combine(folder, "EXTRA", "README.TXT"), "extra");
            }));
            // The lookup by the second model shows that every model element is read, not just the
            // first; the nested Single calls require exactly one plugin with exactly one version.
            ScannerPlugInVersion compact = Assert.Single(Assert.Single(Plugins.Manager.GetLocalPluginListByModel("MODEL-COMPACT-2")).PluginVersions);
            Assert.Equal(new[] { "COMPACT", "FW-COMPACT", "1" }, new[] { compact.Name, compact.Firmware, compact.Revision });
            Assert.Equal(new[] { "MODEL-COMPACT", "MODEL-COMPACT-2" }, compact.Models);
            Assert.False(Directory.Exists(Path.Combine(Plugins.PluginFolder, "FAM", "FAM-COMPACT-S", "001", "EXTRA")));
        }

        [Theory]
        [InlineData("METADATA.XML")]
        [InlineData("BROKEN.SCNDEF")]
        [InlineData("FW.DAT")]
        [InlineData("PIC.PNG")]
        public void ImportPluginRefusesAFileThatFailsItsHash(string file)
        {
            // Appending an empty XML comment changes the file's bytes but keeps the XML files
            // well-formed, so the failure comes from the hash check: the MD5 in METADATA.XML for
            // FW.DAT and PIC.PNG, and the self hash for the two XML files.
            string package = Plugins.Package("BROKEN", change: folder => File.AppendAllText(Path.Combine(folder, file), "<!---->"));

            string name;
            // A failed hash surfaces as a thrown PluginManagerException, not as a false return.
            PluginManagerException error = Assert.Throws<PluginManagerException>(() => Plugins.Manager.ImportPlugin(package, out name));

            Assert.Equal(ExceptionType.PLUGIN_FILE_INVALID, error.ID);
            // Nothing of the refused package may be listed afterwards.
            Assert.Empty(Plugins.Manager.GetLocalPluginListByModel("MODEL-BROKEN"));
        }

        [Fact]
        public void ImportPluginKeepsOnlyTheNewestBuild()
        {
            // Importing the same build again is refused, while a higher build replaces the stored
            // one, leaving a single version whose stored METADATA.XML carries the new build.
            Plugins.Import(Plugins.Package("REBUILT", build: "1"));

            string name;
            PluginManagerException error = Assert.Throws<PluginManagerException>(
                () => Plugins.Manager.ImportPlugin(Plugins.Package("REBUILT", build: "1"), out name));
            Assert.Equal(ExceptionType.PLUGIN_ALREADY_EXISTS, error.ID);

            Plugins.Import(Plugins.Package("REBUILT", build: "2"));

            ScannerPlugInVersion version = Assert.Single(Assert.Single(Plugins.Manager.GetLocalPluginListByModel("MODEL-REBUILT")).PluginVersions);
            Assert.Equal(2, version.Build);
            Assert.Contains("<build>2</build>", File.ReadAllText(version.FilePaths[GlobalEnumerations.ScannerPluginFileTypes.META]));
        }

        [Fact]
        public void GetLocalPluginListReadsFamiliesPluginsAndVersionsBack()
        {
            // Package reads the firmware array as firmware, then combined-firmware name, then
            // components named by their index, so PART-LA at index 2 becomes component c2.
            Plugins.Import(Plugins.Package("LISTED-A", family: "LISTFAM", firmware: new[] { "FW-LA", "CF-LA", "PART-LA" }));
            Plugins.Import(Plugins.Package("LISTED-B", family: "LISTFAM", releaseType: "CUSTOM"));

            ScannerFamily family = Assert.Single(Plugins.Manager.GetLocalPluginList(), f => f.Name == "LISTFAM");

            Assert.Equal(new[] { "LISTED-A", "LISTED-B" }, family.Plugins.Select(plugin => plugin.Name).OrderBy(n => n));
            ScannerPlugInVersion a = Assert.Single(family.Plugins.Single(plugin => plugin.Name == "LISTED-A").PluginVersions);
            Assert.Equal("LISTFAM", a.Family);
            Assert.Equal("FW-LA", a.Firmware);
            Assert.Equal("1", a.Revision);
            Assert.Equal(1, a.Build);
            Assert.Equal(GlobalEnumerations.NGPluginTypes.STANDARD, a.Type);
            Assert.Equal(1.5, a.RSMVersion);
            Assert.Equal(2.0, a.SchemaVersion);
            // Package's default release date is written month first, and the read-back value shows
            // the manager parses it that way.
            Assert.Equal(new System.DateTime(2026, 12, 11), a.ReleaseDate);
            Assert.Equal(new[] { "MODEL-LISTED-A" }, a.Models);
            Assert.Equal("CF-LA", a.CombinedFirmware);
            Assert.Equal("PART-LA", a.FirmwareComponents["c2"]);
            Assert.True(File.Exists(a.FilePaths[GlobalEnumerations.ScannerPluginFileTypes.ScannerDefinition]));
            // The release type CUSTOM in METADATA.XML is read back as NGPluginTypes.CUSTOMER.
            Assert.Equal(
                GlobalEnumerations.NGPluginTypes.CUSTOMER,
                family.Plugins.Single(plugin => plugin.Name == "LISTED-B").PluginVersions[0].Type);
        }

        [Fact]
        public void GetLocalPluginListByModelMatchesModelPrefixesWithTheLatestOnTop()
        {
            // BM100 is a prefix of BM100-A and BM100-B but not of XBM100, so BYMODEL-OTHER is left
            // out; the plugin with the later release date must come first.
            Plugins.Import(Plugins.Package("BYMODEL-OLD", models: new[] { "BM100-A" }, releaseDate: "1/5/2025"));
            Plugins.Import(Plugins.Package("BYMODEL-NEW", models: new[] { "BM100-B" }, releaseDate: "3/7/2026"));
            Plugins.Import(Plugins.Package("BYMODEL-OTHER", models: new[] { "XBM100" }));

            List<ScannerPlugIn> found = Plugins.Manager.GetLocalPluginListByModel("BM100");

            Assert.Equal(new[] { "BYMODEL-NEW", "BYMODEL-OLD" }, found.Select(plugin => plugin.Name));
            Assert.True(File.Exists(found[0].PluginVersions[0].FilePaths[GlobalEnumerations.ScannerPluginFileTypes.PlugInZIPFile]));
        }

        [Fact]
        public void GetLocalPluginListByModelsMatchesPluginsWithBothModels()
        {
            Plugins.Import(Plugins.Package("BYMODELS-BOTH", models: new[] { "MM1-X", "MM2-X" }));
            Plugins.Import(Plugins.Package("BYMODELS-ONE", models: new[] { "MM1-Y" }));

            // A plugin matches only if the first prefix and the second prefix each match one of
            // its models; BYMODELS-ONE has no MM2 model.
            List<ScannerPlugIn> found = Plugins.Manager.GetLocalPluginListByModels("MM1", "MM2");

            Assert.Equal("BYMODELS-BOTH", Assert.Single(found).Name);
        }

        [Fact]
        public void GetLocalPluginListByFirmwareMatchesFirmwareCombinedNameOrComponentPrefixesInAnyCase()
        {
            Plugins.Import(Plugins.Package("BYFW-PLAIN", firmware: new[] { "QFW-PLAIN-1.0" }));
            Plugins.Import(Plugins.Package("BYFW-COMBINED", firmware: new[] { "ZZ-1", "QFW-COMBINED" }));
            Plugins.Import(Plugins.Package("BYFW-COMPONENT", firmware: new[] { "ZZ-2", "ZZ-COMBINED", "QFW-PART" }));
            Plugins.Import(Plugins.Package("BYFW-NONE", firmware: new[] { "ZZ-3", "ZZ-NONE", "ZZ-PART" }));

            // The lower-case prefix must match upper-case names, through the plain firmware, the
            // combined-firmware name or a component; BYFW-NONE has QFW in none of these.
            List<ScannerPlugIn> found = Plugins.Manager.GetLocalPluginListByFirmware("qfw-");

            Assert.Equal(new[] { "BYFW-COMBINED", "BYFW-COMPONENT", "BYFW-PLAIN" }, found.Select(plugin => plugin.Name).OrderBy(n => n));
            // Six paths means one entry for each distinct kind in ScannerPluginFileTypes, since
            // the second names share the values of the first.
            Assert.All(found, plugin => Assert.Equal(6, plugin.PluginVersions[0].FilePaths.Count));
        }

        [Fact]
        public void GetLocalPluginListByModelFirmwareMatchesTheExactModelAndFirmware()
        {
            Plugins.Import(Plugins.Package("BYMF-PLAIN", models: new[] { "MF1" }, firmware: new[] { "MFW-1" }));
            Plugins.Import(Plugins.Package("BYMF-COMBINED", models: new[] { "MF1" }, firmware: new[] { "X", "MFW-1" }));
            Plugins.Import(Plugins.Package("BYMF-COMPONENT", models: new[] { "MF1" }, firmware: new[] { "X", "Y", "MFW-1" }));
            Plugins.Import(Plugins.Package("BYMF-PREFIX", models: new[] { "MF1" }, firmware: new[] { "MFW-10" }));
            Plugins.Import(Plugins.Package("BYMF-MODEL", models: new[] { "MF10" }, firmware: new[] { "MFW-1" }));

            // Matching here is exact: MFW-10 and model MF10 would pass a prefix test but must not
            // be found.
            List<ScannerPlugIn> found = Plugins.Manager.GetLocalPluginListByModelFirmware("MF1", "MFW-1");

            Assert.Equal(new[] { "BYMF-COMBINED", "BYMF-COMPONENT", "BYMF-PLAIN" }, found.Select(plugin => plugin.Name).OrderBy(n => n));
            Assert.True(File.Exists(found[0].PluginVersions[0].FilePaths[GlobalEnumerations.ScannerPluginFileTypes.META]));
        }

        [Fact]
        public void ExportedPluginImportsBackAfterDeletePlugin()
        {
            Plugins.Import(Plugins.Package("EXPORTED"));
            ScannerPlugInVersion version = Plugins.Manager.GetLocalPluginListByModel("MODEL-EXPORTED")[0].PluginVersions[0];
            // The export target lies under Root, so it is removed with everything else the tests
            // write.
            string destination = Directory.CreateDirectory(Path.Combine(Plugins.Root, "exported")).FullName;

            Plugins.Manager.ExportPlugin(version, destination);
            Plugins.Manager.DeletePlugin(Path.Combine(Plugins.PluginFolder, "FAM", "FAM-EXPORTED-S", "001"));
            Assert.Empty(Plugins.Manager.GetLocalPluginListByModel("MODEL-EXPORTED"));

            // The package written by ExportPlugin is named after the plugin and must import again
            // once the original is deleted.
            Assert.Equal("EXPORTED", Plugins.Import(Path.Combine(destination, "EXPORTED.SCNPLG")));
            Assert.Single(Plugins.Manager.GetLocalPluginListByModel("MODEL-EXPORTED"));
        }

        [Fact]
        public void DeletePluginRemovesTheFolderItsEmptyParentsAndTheListEntry()
        {
            Plugins.Import(Plugins.Package("DELETED", family: "DELFAM", releaseType: "CUSTOM"));

            // DeletePlugin takes the version folder and returns true on success.
            Assert.True(Plugins.Manager.DeletePlugin(Path.Combine(Plugins.PluginFolder, "DELFAM", "DELFAM-DELETED-C", "001")));

            // Removing the only version leaves the plugin and family folders empty, and these must
            // go too.
            Assert.False(Directory.Exists(Path.Combine(Plugins.PluginFolder, "DELFAM")));
            Assert.DoesNotContain(Plugins.Manager.GetLocalPluginList(), family => family.Name == "DELFAM");
            Assert.Empty(Plugins.Manager.GetLocalPluginListByModel("MODEL-DELETED"));
            Assert.True(Plugins.Manager.ValidatePluginList());
        }

        [Fact]
        public void ValidatePluginListFailsAfterAFileChangesAndHoldsAgainAfterRefresh()
        {
            Plugins.Import(Plugins.Package("TAMPERED"));
            Assert.True(Plugins.Manager.ValidatePluginList());

            // One extra byte in FW.DAT is enough to fail the stored hash.
            File.AppendAllText(Path.Combine(Plugins.PluginFolder, "FAM", "FAM-TAMPERED-S", "001", "FW.DAT"), " ");

            Assert.False(Plugins.Manager.ValidatePluginList());
            // The refresh drops the plugin whose file changed, as the empty lookup below shows,
            // and leaves a list that validates again.
            Plugins.Manager.RefreshLocalPluginList();
            Assert.True(Plugins.Manager.ValidatePluginList());
            Assert.Empty(Plugins.Manager.GetLocalPluginListByModel("MODEL-TAMPERED"));

            // a file that can't be deleted fails the refresh, and the plugins beside it stay
            Plugins.Import(Plugins.Package("LOCKED", family: "LOCKFAM"));
            // The stray file sits in the plugin folder beside 001, not inside a version folder.
            string locked = Path.Combine(Plugins.PluginFolder, "LOCKFAM", "LOCKFAM-LOCKED-S", "LOCKED.TMP");
            File.WriteAllText(locked, string.Empty);
            // An immutable file cannot be deleted, which makes the refresh hit an IO error.
            ChangeAttribute("+i", locked);
            try
            {
                // The refresh must fail, yet the plugin's own files must stay in place.
                Assert.ThrowsAny<System.Exception>(() => Plugins.Manager.RefreshLocalPluginList());
                Assert.True(File.Exists(Path.Combine(Plugins.PluginFolder, "LOCKFAM", "LOCKFAM-LOCKED-S", "001", "METADATA.XML")));
            }
            finally
            {
                // Clearing the attribute in finally lets the later refresh delete the file even
                // when an assertion above fails.
                ChangeAttribute("-i", locked);
            }

            // With the lock gone the refresh succeeds, removes the stray file and keeps the plugin
            // listed.
            Plugins.Manager.RefreshLocalPluginList();
            Assert.Single(Plugins.Manager.GetLocalPluginListByModel("MODEL-LOCKED"));
            Assert.False(File.Exists(locked));
        }

        /// <summary>
        /// Sets or clears a file attribute with chattr, as a locked file stands for an IO error.
        /// </summary>
        /// <param name="change">The attribute change, such as +i.</param>
        /// <param name="path">The file.</param>
        private static void ChangeAttribute(string change, string path)
        {
            using (Process chattr = Process.Start("chattr", new[] { change, path }))
            {
                chattr.WaitForExit();
                // A non-zero exit fails the test here, before any assertion that relies on the
                // attribute having changed.
                Assert.Equal(0, chattr.ExitCode);
            }
        }
    }
}
