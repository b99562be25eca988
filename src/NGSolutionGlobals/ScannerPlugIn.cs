using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A scanner plugin of one family and name, with its versions.
    /// </summary>
    public class ScannerPlugIn
    {
        /// <summary>
        /// Initializes a new instance of the ScannerPlugIn class.
        /// </summary>
        /// <param name="family">Scanner family.</param>
        /// <param name="name">Plugin name.</param>
        public ScannerPlugIn(string family, string name)
        {
            this.Family = family;
            this.Name = name;
            this.PluginVersions = new List<ScannerPlugInVersion>();
        }

        /// <summary>
        /// Gets the scanner family.
        /// </summary>
        public string Family { get; private set; }

        /// <summary>
        /// Gets the plugin name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the versions of the plugin.
        /// </summary>
        public List<ScannerPlugInVersion> PluginVersions { get; private set; }

        /// <summary>
        /// Gets the key of the plugin: unique per family and name, and sorting by the newest release date of its versions.
        /// </summary>
        public string Key
        {
            get
            {
                return this.PluginVersions.Max(version => version.ReleaseDate).ToString("s", CultureInfo.InvariantCulture)
                    + "|" + this.Family + "|" + this.Name;
            }
        }

        /// <summary>
        /// Adds a version to the plugin.
        /// </summary>
        /// <param name="version">The plugin version.</param>
        public void AddPluginVersion(ScannerPlugInVersion version)
        {
            this.PluginVersions.Add(version);
        }
    }
}
