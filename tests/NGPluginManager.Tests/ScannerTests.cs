/*
 * Tests how PluginManager turns a plugin package's scanner definition into a Scanner, a capability
 * list and a parameter tree. Each test that uses a package first imports it through the Plugins
 * helper, then takes the first version of the first local plugin listed for its model and hands
 * that version to Plugins.Manager. GetScanner and ReadParameters are both checked against the same
 * expected tree in AssertParameterTree, so a change to the shared definition affects both tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NGSolutionGlobals;
using Xunit;

namespace NGPluginManager.Tests
{
    /// <summary>
    /// The scanner-definition jobs of PluginManager.
    /// </summary>
    public class ScannerTests
    {
        [Fact]
        public void GetScannerReadsThePluginsScannerDefinition()
        {
            // The CUSTOM release type given here is what the plugin-type assertion below expects
            // to come back as Custom.
            Plugins.Import(Plugins.Package("SCANNER", releaseType: "CUSTOM"));
            ScannerPlugInVersion version = Plugins.Manager.GetLocalPluginListByModel("MODEL-SCANNER")[0].PluginVersions[0];

            Scanner scanner = Plugins.Manager.GetScanner(version);

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.Initialized, scanner.State);
            Assert.Equal("FAM", scanner.Family);
            Assert.Equal("SCANNER", scanner.Plugin.Name);
            Assert.Equal(1, scanner.Plugin.Build);
            Assert.Equal("FW-SCANNER", scanner.Plugin.Firmware);
            Assert.Equal(GlobalEnumerations.NGPluginTypes.Custom, scanner.Plugin.Type);
            Assert.Equal(1.5, scanner.Plugin.RSMVersion);
            Assert.Equal(2.0, scanner.Plugin.SchemaVersion);
            // Assert.Same requires the scanner's plugin to hold the version's own FilePaths
            // object, not an equal copy.
            Assert.Same(version.FilePaths, scanner.Plugin.FilePaths);
            Assert.Equal(new[] { "cap-programming", "cap-imaging" }, scanner.Capabilities);
            AssertParameterTree(scanner.ScannerParameters);

            RawParameterGroup general = Assert.Single(scanner.RawParameterGroups).Value;
            Assert.Equal("general", general.Category);
            Assert.Equal("General", general.Title);
            // Group parameters are checked in their stored order, while the dictionary keys below
            // are sorted ordinally because dictionary order is not checked; ordinal sorting puts
            // the digit IDs before "PREFIX".
            Assert.Equal(new[] { "101", "100", "PREFIX", "300" }, general.Parameters.Select(parameter => parameter.ID));
            Assert.Equal(new[] { "100", "101", "300", "PREFIX" }, scanner.RawParameterDictionary.Keys.OrderBy(id => id, StringComparer.Ordinal));
            // Each raw parameter must point back to the very group object that holds it.
            Assert.Same(general, scanner.RawParameterDictionary["PREFIX"].ScannerParameterGroup);
        }

        [Fact]
        public void GetScannerOfADefinitionThatLacksAnElementIsUnsupported()
        {
            // Only the General description element is removed, so the Unsupported state below can
            // come only from that missing element; GetScanner reports it through State rather than
            // by throwing.
            Plugins.Import(Plugins.Package("UNSUPPORTED", scannerDefinition: Plugins.ScannerDefinition.Replace("<desc text-id='2'>General settings</desc>", string.Empty)));
            ScannerPlugInVersion version = Plugins.Manager.GetLocalPluginListByModel("MODEL-UNSUPPORTED")[0].PluginVersions[0];

            Assert.Equal(GlobalEnumerations.ScannerObjectStates.Unsupported, Plugins.Manager.GetScanner(version).State);
        }

        [Fact]
        public void FillCapabilitiesSetsTheCapabilitiesTheDefinitionDeclares()
        {
            Plugins.Import(Plugins.Package("CAPABLE"));
            ScannerPlugInVersion version = Plugins.Manager.GetLocalPluginListByModel("MODEL-CAPABLE")[0].PluginVersions[0];

            // The capabilities are written onto the version object passed in, which is why the
            // version itself is checked afterwards.
            Plugins.Manager.FillCapabilities(version);

            Assert.Equal(new[] { "cap-programming", "cap-imaging" }, version.Capabilities);
        }

        [Fact]
        public void ReadParametersReadsTheTreeOfTheNodesHandedIn()
        {
            XmlDocument definition = new XmlDocument();
            definition.LoadXml(Plugins.ScannerDefinition);

            // Reads the tree straight from the category nodes of the raw definition, without
            // importing a package, and expects the same tree that GetScanner produced.
            AssertParameterTree(Plugins.Manager.ReadParameters(definition.SelectNodes("scanner-def/parameter-categories/*")));
        }

        /// <summary>
        /// Checks the parameter tree of Plugins.ScannerDefinition.
        /// </summary>
        /// <param name="tree">The tree read.</param>
        private static void AssertParameterTree(List<ParameterItem> tree)
        {
            ParameterItem item = Assert.Single(tree);
            Assert.Equal(GlobalEnumerations.NGItemTypes.Group, item.ItemType);
            ParameterGroup group = (ParameterGroup)item.Item;
            Assert.Equal("General", group.Title);
            Assert.Equal(2, group.DescriptionTextID);
            Assert.Equal("category", group.StyleDict["ui-type"]);

            // Every child of General is cast to Parameter, so a nested group at this level would
            // make the cast throw.
            Parameter[] parameters = group.Items.Select(child => (Parameter)child.Item).ToArray();
            Assert.Equal(new[] { "Beeper", "Prefix", "Timeout" }, parameters.Select(parameter => parameter.Title));

            Parameter beeper = parameters[0];
            // The description joins the desc text and the attribute line with Environment.NewLine;
            // Prefix has only desc text and Timeout only the attribute line.
            Assert.Equal("Beeper volume" + Environment.NewLine + "Attribute 100", beeper.Description);
            Assert.Equal("red", beeper.StyleDict["color"]);
            Assert.Equal("1", beeper.DefaultValue.Value);
            Assert.Equal("On", beeper.DefaultValue.Caption);
            Assert.Equal("On", beeper.CurrentValue.Caption);
            Assert.Equal(new[] { "0", "1" }, beeper.ParaValues.Keys);
            // Choosing value "1" brings in a dependent group, Tone, with its own parameter.
            ParameterGroup tone = beeper.ParaValues["1"].DependentGroup;
            Assert.Equal("Tone", tone.Title);
            Assert.Equal("High", ((Parameter)Assert.Single(tone.Items).Item).DefaultValue.Caption);

            Parameter prefix = parameters[1];
            Assert.Equal("Data prefix", prefix.Description);
            Assert.Equal("^[A-Z]*$", prefix.RegExValidatorString);
            Assert.Equal("Capitals only", prefix.InlineInfo);
            Assert.Equal("TEXT", prefix.UIType);

            Parameter timeout = parameters[2];
            Assert.Equal("Attribute 300", timeout.Description);
            // Minimum, maximum and step are compared together in that order: 0, 10 and 2.
            Assert.Equal(new[] { 0, 10, 2 }, new[] { timeout.SpinnerMin, timeout.SpinnerMax, timeout.SpinnerStep });
            Assert.Equal("ms", timeout.InlineInfo);
            Assert.Equal("RANGE", timeout.UIType);
        }
    }
}
