/*
 * Imports a plugin package into a plugin manager whose folders sit under a given work folder, then
 * prints every local family, plugin and version. It finds the imported version by matching its
 * scanner definition's file name against the name the import returns. It then lists the plugins
 * for that version's first model and prints the scanner built from it, with each parameter's
 * default value. A plugin manager error ends the run with code 1.
 */
using System;
using System.IO;
using NGPluginManager;
using NGSolutionGlobals;

namespace NGPluginManagerExample
{
    /// <summary>
    /// Imports a plugin package and prints what the plugin manager then knows of it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example: dotnet run --project example -- PACKAGE WORKFOLDER.
        /// </summary>
        /// <param name="args">The package, and the folder to keep plugins in.</param>
        /// <returns>0 on success, 1 on a plugin manager error, 2 on wrong arguments.</returns>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- PACKAGE WORKFOLDER");
                return 2;
            }

            // Resolving to a full path keeps the three manager folders absolute whatever the
            // current directory is.
            string work = Path.GetFullPath(args[1]);

            try
            {
                // With work /tmp/w, the manager gets /tmp/w/plugins, /tmp/w/download and
                // /tmp/w/config.
                PluginManager manager = PluginManager.GetPluginManager(
                    Path.Combine(work, "plugins"), Path.Combine(work, "download"), Path.Combine(work, "config"));

                string name;
                // The returned name is the key for finding the imported version in the listing
                // below.
                manager.ImportPlugin(args[0], out name);
                Console.WriteLine("Imported " + name);

                ScannerPlugInVersion imported = null;
                foreach (ScannerFamily family in manager.GetLocalPluginList())
                {
                    Console.WriteLine("Family " + family.Name);
                    foreach (ScannerPlugIn plugin in family.Plugins)
                    {
                        foreach (ScannerPlugInVersion version in plugin.PluginVersions)
                        {
                            Console.WriteLine("  " + plugin.Name + " revision " + version.Revision + " build " + version.Build
                                + ", firmware " + version.Firmware + ", models " + string.Join(", ", version.Models));
                            // A definition path ending in abc.SCNDEF matches the name "abc"; if
                            // several versions match, the last one visited is kept.
                            if (Path.GetFileNameWithoutExtension(version.FilePaths[GlobalEnumerations.ScannerPluginFileTypes.ScannerDefinition]) == name)
                            {
                                imported = version;
                            }
                        }
                    }
                }

                // Only the first model of the imported version is used for the model lookup.
                Console.WriteLine("Plugins for model " + imported.Models[0] + ":");
                foreach (ScannerPlugIn plugin in manager.GetLocalPluginListByModel(imported.Models[0]))
                {
                    Console.WriteLine("  " + plugin.Family + " " + plugin.Name);
                }

                Scanner scanner = manager.GetScanner(imported);
                Console.WriteLine("Scanner " + scanner.Plugin.Name + ": " + scanner.State + ", capabilities " + string.Join(", ", scanner.Capabilities));
                foreach (RawParameterGroup group in scanner.RawParameterGroups.Values)
                {
                    Console.WriteLine("  " + group.Title);
                    foreach (Parameter parameter in group.Parameters)
                    {
                        // The caption is added only when non-empty, so value "1" with caption "On"
                        // prints "1 (On)".
                        Console.WriteLine("    " + parameter.Title + " = " + parameter.DefaultValue.Value
                            + (string.IsNullOrEmpty(parameter.DefaultValue.Caption) ? string.Empty : " (" + parameter.DefaultValue.Caption + ")"));
                    }
                }

                return 0;
            }
            catch (PluginManagerException e)
            {
                Console.Error.WriteLine(e.ID + ": " + e.Message);
                return 1;
            }
        }
    }
}
