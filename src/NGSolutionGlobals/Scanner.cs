using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A scanner as its plugin's scanner definition describes it.
    /// </summary>
    public class Scanner
    {
        /// <summary>
        /// Initializes a new instance of the Scanner class.
        /// </summary>
        public Scanner()
        {
            this.Plugin = new ScannerPlugInVersion();
        }

        /// <summary>
        /// Gets or sets the scanner family.
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Gets the plugin version the scanner is read from.
        /// </summary>
        public ScannerPlugInVersion Plugin { get; private set; }

        /// <summary>
        /// Gets or sets the capabilities of the scanner.
        /// </summary>
        public List<string> Capabilities { get; set; }

        /// <summary>
        /// Gets or sets the tree of parameter groups and parameters.
        /// </summary>
        public List<ParameterItem> ScannerParameters { get; set; }

        /// <summary>
        /// Gets or sets the parameters by their category group.
        /// </summary>
        public Dictionary<string, RawParameterGroup> RawParameterGroups { get; set; }

        /// <summary>
        /// Gets or sets the parameters by their id.
        /// </summary>
        public Dictionary<string, Parameter> RawParameterDictionary { get; set; }

        /// <summary>
        /// Gets or sets the state of the scanner object.
        /// </summary>
        public GlobalEnumerations.ScannerObjectStates State { get; set; }
    }
}
