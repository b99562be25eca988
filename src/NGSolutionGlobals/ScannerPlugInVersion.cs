using System;
using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// One version of a scanner plugin.
    /// </summary>
    public class ScannerPlugInVersion
    {
        /// <summary>
        /// Initializes a new instance of the ScannerPlugInVersion class.
        /// </summary>
        public ScannerPlugInVersion()
        {
            this.Models = new List<string>();
            this.FirmwareComponents = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the paths of the plugin's files by their kind.
        /// </summary>
        public Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string> FilePaths { get; set; }

        /// <summary>
        /// Gets or sets the build.
        /// </summary>
        public int Build { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the scanner family.
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Gets or sets the firmware.
        /// </summary>
        public string Firmware { get; set; }

        /// <summary>
        /// Gets or sets the firmware naming style.
        /// </summary>
        public int FirmwareNameStyleVersion { get; set; }

        /// <summary>
        /// Gets or sets the plugin name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// Gets or sets the RSM version.
        /// </summary>
        public double RSMVersion { get; set; }

        /// <summary>
        /// Gets or sets the plugin schema version.
        /// </summary>
        public double SchemaVersion { get; set; }

        /// <summary>
        /// Gets or sets the release date.
        /// </summary>
        public DateTime ReleaseDate { get; set; }

        /// <summary>
        /// Gets or sets the release type.
        /// </summary>
        public GlobalEnumerations.NGPluginTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the supported scanner models.
        /// </summary>
        public List<string> Models { get; set; }

        /// <summary>
        /// Gets or sets the name of the combined firmware.
        /// </summary>
        public string CombinedFirmware { get; set; }

        /// <summary>
        /// Gets the components of the combined firmware by their name.
        /// </summary>
        public Dictionary<string, string> FirmwareComponents { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the version is in the local plugin list.
        /// </summary>
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Gets or sets the capabilities that the scanner definition declares.
        /// </summary>
        public List<string> Capabilities { get; set; }
    }
}
