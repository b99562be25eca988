using System;
using System.Collections.Generic;
using System.Xml;

namespace NGSolutionGlobals
{
    /// <summary>
    /// Reads what a scanner can do from its scanner definition.
    /// </summary>
    public class CapabilityList
    {
        /// <summary>
        /// The capability names a scanner definition can declare.
        /// </summary>
        private static readonly string[] Known = { "cap-programming", "cap-barcode-decoding", "cap-formatting", "cap-imaging" };

        /// <summary>
        /// Reads the capabilities that a scanner definition declares under scanner-def/capabilities.
        /// </summary>
        /// <param name="path">Path to the .SCNDEF file.</param>
        /// <returns>The names of the declared capabilities.</returns>
        public List<string> ReadScandef(string path)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(path);

            List<string> capabilities = new List<string>();

            foreach (XmlNode node in document.SelectNodes("child::scanner-def/child::capabilities/child::*"))
            {
                if (Array.IndexOf(Known, node.Name) >= 0)
                {
                    capabilities.Add(node.Name);
                }
            }

            return capabilities;
        }
    }
}
