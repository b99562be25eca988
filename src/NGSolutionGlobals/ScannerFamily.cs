using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A scanner family with its plugins.
    /// </summary>
    public class ScannerFamily
    {
        /// <summary>
        /// Initializes a new instance of the ScannerFamily class.
        /// </summary>
        /// <param name="name">Family name.</param>
        public ScannerFamily(string name)
        {
            this.Name = name;
            this.Plugins = new List<ScannerPlugIn>();
        }

        /// <summary>
        /// Gets the family name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the plugins of the family.
        /// </summary>
        public List<ScannerPlugIn> Plugins { get; private set; }

        /// <summary>
        /// Adds a version to the family's plugin of that version's name, creating the plugin the first time.
        /// </summary>
        /// <param name="version">The plugin version.</param>
        public void AddPluginVersion(ScannerPlugInVersion version)
        {
            ScannerPlugIn plugin = this.Plugins.Find(p => p.Name == version.Name);

            if (plugin == null)
            {
                plugin = new ScannerPlugIn(this.Name, version.Name);
                this.Plugins.Add(plugin);
            }

            plugin.AddPluginVersion(version);
        }
    }
}
