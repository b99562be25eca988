/*
 * Turns a plugin catalog XML file into in-memory lists of ScannerPlugIn or ScannerFamily objects,
 * filtered by firmware, by one or two model prefixes, by exact model and firmware, or not at all.
 * The firmware and model queries load the whole file with LINQ to XML, group matching plugin
 * elements by name (and family), and sort or keep document order. The two GetLocalPluginList
 * overloads instead stream the file through PluginXMLReader, tracking the current family between
 * its start and end elements. Every path hands each plugin element to ReadPluginVersion, which
 * fills one ScannerPlugInVersion from that element's subtree. Instances come only from
 * GetPlugInList, which creates one shared object on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using NGSolutionGlobals;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace NGPluginManager
{
    /// <summary>
    /// One shared instance is kept in singlePluginListInstance; callers reach it through
    /// GetPlugInList, and the query methods read XML paths passed to them rather than state set at
    /// construction, apart from the streaming overloads storing their path.
    /// </summary>
    class PluginList
    {
        #region xmlstring
	    /// <summary>
	    /// Lowercase element names matched against the lowercased reader.Name in
	    /// ReadPluginVersion's switch, so element names in the file match regardless of case.
	    /// </summary>
	    const string build = "build";
        const string description = "description";
        const string family = "family";
        const string firmware = "firmware";
        const string firmwarenamingstyle = "firmware-naming-style";
        const string name = "name";
        const string revision = "revision";
        const string pluginschemaversion = "plugin-schema-version";
        const string metafilepath = "metafilepath";
        const string scannerdef = "scannerdef";
        const string scannerplg = "scannerplg";
        const string scannerimage = "scannerimage";
        const string firmwarefile = "firmwarefile";
        const string releasenotes = "releasenotes";
        const string model = "model";
        const string rsmversion = "rsm-version";
        const string releasetype = "release-type";
        const string combinedfirmware = "combined-firmware";
        /// <summary>
        /// Both combinedfirmwarename and componentname are attribute names read with GetAttribute,
        /// not element names.
        /// </summary>
        const string combinedfirmwarename = "name";
        const string component = "component";
        const string componentname = "name";
        const string releasedate = "release-date";
        /// <summary>
        /// Release-type values compared against the lowercased text of the release-type element.
        /// </summary>
        const string custom = "custom";
        const string standard = "standard";
        const string beta = "beta";
        const string unknown = "unknown";
        const string x_custom_beta = "x_custom_beta";
        const string none = "none";
        #endregion

        #region Private Data Members
        ArrayList ErrorList = new ArrayList();
        String pluginsRootPath;
        /// <summary>
        /// Set once by the constructor from PluginRootDirectory.GetPluginRoot and exposed read-only
        /// through PluginRoot.
        /// </summary>
        PluginRootDirectory pluginRoot;
        /// <summary>
        /// Overwritten by every call to either GetLocalPluginList overload; those overloads then
        /// read it back through PluginListConfigXmlPath to open the reader.
        /// </summary>
        String pluginListConfigXmlPath;
        /// <summary>
        /// Created lazily by GetPlugInList and returned unchanged by every later call.
        /// </summary>
        static PluginList singlePluginListInstance;
        #endregion

        #region Public Data Members
        public String PluginListConfigFilePath { get; set; }
        public Boolean IsXMLConfigValid { get; set; }
        public Dictionary<String, String> PluginListDictionary { get; set; }
        public string PluginsRootPath
        {
            get { return pluginsRootPath; }
            set { pluginsRootPath = value; }
        }
        public PluginRootDirectory PluginRoot
        {
            get { return pluginRoot; }
        }
        public string PluginListConfigXmlPath
        {
            get { return pluginListConfigXmlPath; }
            set { pluginListConfigXmlPath = value; }
        } 
        #endregion

        #region Methods

        //function works to load different xml file in local system
        internal List<ScannerPlugIn> GetLocalPluginListByFirmware(string xmlpath, string firmware)
        {
            try
            {
                XElement xd = XElement.Load(xmlpath);
                List<XElement> pluginList = null;


                List<ScannerPlugIn> lScannerPluginIn = new List<ScannerPlugIn>();
                // A plugin is kept if any combined-firmware child has a component whose text
                // starts with firmware or whose name attribute does, or if its firmware element
                // does; all tests are case-insensitive prefix matches, so "av200" matches
                // "AV200-8.34". The firmware element's Value is read directly, so a plugin that
                // fails the combined-firmware test must carry a firmware element.
                pluginList = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).
                     Where(plugin => plugin.Elements(PluginManagerResource.CONFIGXML_COMBINED_FIRMWARE).Where(cf =>  // For Combined firmware plugin file
                                                     cf.Elements(PluginManagerResource.CONFIGXML_COMPONENT).Where(component => component.Value.ToString().StartsWith(firmware, StringComparison.InvariantCultureIgnoreCase)).Any() // check at <component>AV200-8.34</component>
                                                     || cf.Attribute(PluginManagerResource.CONFIGXML_NAME).Value.ToString().StartsWith(firmware, StringComparison.InvariantCultureIgnoreCase)).Any() // check at <combined-firmware name = "AV200-8.34"></combined-firmware>
                                     || plugin.Element(PluginManagerResource.CONFIGXML_FIRMWARE).Value.ToString().StartsWith(firmware, StringComparison.InvariantCultureIgnoreCase)   // check at <firmware>SI6-ESP-8.34</firmware>
                           ).ToList(); //for the regular plugin files


                if (null == pluginList)
                    return lScannerPluginIn;

                // Grouping here is by the name attribute alone, in document order; the first
                // element with a given name creates the ScannerPlugIn with its family, and later
                // ones only add versions.
                foreach (XElement xe in pluginList)
                {
                    Boolean isPluginInList = false;
                    // CreateReader starts before the plugin element, so the first Read inside
                    // ReadPluginVersion lands on the plugin itself.
                    XmlReader xmlreader = xe.CreateReader();
                    ScannerPlugInVersion scannerPlugInVersion = ReadPluginVersion(xmlreader);
                    foreach (ScannerPlugIn spi in lScannerPluginIn)
                    {
                        if (spi.Name == xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value)
                        {
                            spi.AddPluginVersion(scannerPlugInVersion);
                            isPluginInList = true;
                            break;
                        }
                    }

                    if (isPluginInList == false)
                    {
                        ScannerPlugIn lScannerPlugIn = new ScannerPlugIn(xe.Element(PluginManagerResource.CONFIGXML_FAMILY).Value,
                                                                   xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value);
                        lScannerPlugIn.AddPluginVersion(scannerPlugInVersion);
                        lScannerPluginIn.Add(lScannerPlugIn);
                    }

                }
                return lScannerPluginIn;
            }
            catch (Exception exp)
            {
                // Load, query and parse failures reach the caller as the same exception object.
                throw exp;
            }
        }

        //function works to load different xml file in local system
        internal List<ScannerPlugIn> GetLocalPluginListByModel(string xmlpath,string model)
        {
            // There is no catch here, so a missing file or malformed XML surfaces directly from
            // XElement.Load.
            XElement xd = XElement.Load(xmlpath);

            List<ScannerPlugIn> lspilist = new List<ScannerPlugIn>();
            SortedDictionary<string, ScannerPlugIn> sortedlspilist = new SortedDictionary<string, ScannerPlugIn>();

            //create a list of elements
            List<XElement> pluginList = new List<XElement>();

            // Prefix match with the default, culture-sensitive StartsWith, so model "DS2208"
            // matches an entry "DS2208-SR". Each plugin must have the models element, since its
            // Elements call is made on the result of Element.
            var pluginsIn = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Element(PluginManagerResource.CONFIGXML_MODELS).Elements(PluginManagerResource.CONFIGXML_MODEL).Any(d => d.Value.StartsWith(model)));

            pluginList = pluginsIn.ToList();
            
            foreach (XElement xe in pluginList)
            {
                Boolean isPluginInList = false;
                foreach (ScannerPlugIn lspi in lspilist)
                {
                    if (lspi.Name == xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value)
                    {
                        isPluginInList = true;
                    }
                }
                if (isPluginInList == false)
                {
                    // Collects every plugin sharing this name and family, including versions that
                    // do not list the model, so the result holds all versions of any plugin that
                    // has at least one matching version.
                    var lsPlugIn = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Attribute(PluginManagerResource.CONFIGXML_NAME).Value.Equals(xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value) && c.Element(PluginManagerResource.CONFIGXML_FAMILY).Value.Equals(xe.Element(PluginManagerResource.CONFIGXML_FAMILY).Value));
                    List<XElement> lpluginList = lsPlugIn.ToList();
                    // The set always includes xe itself, because xe matches its own name and
                    // family.
                    if (0 < lpluginList.Count)
                    {
                        ScannerPlugIn lScannerPlugIn = new ScannerPlugIn(xe.Element(PluginManagerResource.CONFIGXML_FAMILY).Value, xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value);

                        foreach (XElement pluginXelement in lpluginList)
                        {
                            XmlReader xmlreader = pluginXelement.CreateReader();
                            ScannerPlugInVersion scannerPlugInVersion = ReadPluginVersion(xmlreader);
                            lScannerPlugIn.AddPluginVersion(scannerPlugInVersion);
                        }

                        // Plugins that produce a Key already stored are dropped, so only the first
                        // one built for that Key survives.
                        if (!sortedlspilist.ContainsKey(lScannerPlugIn.Key))
                        {
                            sortedlspilist.Add(lScannerPlugIn.Key, lScannerPlugIn);
                        }
                    } //end if contains element

                } //end if
            }
            // SortedDictionary orders by Key with the default string comparer; reversing turns
            // ascending into descending, so keys A, B, C are returned as C, B, A.
            lspilist = sortedlspilist.Values.ToList<ScannerPlugIn>();
            // Reversing makes the latest always on top
            lspilist.Reverse();

            return lspilist;
        }

        //function works to load different xml file in local system
        internal List<ScannerPlugIn> GetLocalPluginListByModels(string xmlpath, string model1,string model2)
        {
            // Same flow as GetLocalPluginListByModel, but a plugin must prefix-match both model
            // strings.
            XElement xd = XElement.Load(xmlpath);


            List<ScannerPlugIn> lspilist = new List<ScannerPlugIn>();

            SortedDictionary<string, ScannerPlugIn> sortedlspilist = new SortedDictionary<string, ScannerPlugIn>();


            //create a list of elements
            List<XElement> pluginList = new List<XElement>();


            IEnumerable<XElement> pluginsIn = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Element(PluginManagerResource.CONFIGXML_MODELS).Elements(PluginManagerResource.CONFIGXML_MODEL).Any(d => d.Value.StartsWith(model1)));
            pluginList = pluginsIn.ToList();
            // The two tests can be met by different model entries: with model1 "DS" and model2
            // "LI", a plugin listing DS2208 and LI4278 is kept.
            pluginList = pluginList.FindAll(delegate(XElement c) { return c.Element(PluginManagerResource.CONFIGXML_MODELS).Elements(PluginManagerResource.CONFIGXML_MODEL).Any(d => d.Value.StartsWith(model2)); });

            foreach (XElement xe in pluginList)
            {
                Boolean isPluginInList = false;

                foreach (ScannerPlugIn lspi in lspilist)
                {
                    if (lspi.Name == xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value)
                    {
                        isPluginInList = true;
                    }
                }
                if (isPluginInList == false)
                {
                    var lsPlugIn = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Attribute(PluginManagerResource.CONFIGXML_NAME).Value.Equals(xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value) && c.Element(PluginManagerResource.CONFIGXML_FAMILY).Value.Equals(xe.Element(PluginManagerResource.CONFIGXML_FAMILY).Value));
                    List<XElement> lpluginList = lsPlugIn.ToList();

                    if (0 < lpluginList.Count)
                    {
                        ScannerPlugIn lScannerPlugIn = new ScannerPlugIn(xe.Element(PluginManagerResource.CONFIGXML_FAMILY).Value, xe.Attribute(PluginManagerResource.CONFIGXML_NAME).Value);

                        foreach (XElement pluginXelement in lpluginList)
                        {
                            XmlReader xmlreader = pluginXelement.CreateReader();
                            ScannerPlugInVersion scannerPlugInVersion = ReadPluginVersion(xmlreader);
                            lScannerPlugIn.AddPluginVersion(scannerPlugInVersion);
                        }
                        if (!sortedlspilist.ContainsKey(lScannerPlugIn.Key))
                        {
                            sortedlspilist.Add(lScannerPlugIn.Key, lScannerPlugIn);
                        }
                    } //end if contains element

                } //end if
            }
            lspilist = sortedlspilist.Values.ToList<ScannerPlugIn>();
            // Descending Key order, as in GetLocalPluginListByModel.
            lspilist.Reverse();
            return lspilist;
        }

        //function works to load different xml file in local system
        internal List<ScannerPlugIn> GetLocalPluginListByModelFirmware(string xmlpath, string model, string firmware)
        {
            XElement xd = XElement.Load(xmlpath);
            List<XElement> pluginList = null;

            List<ScannerPlugIn> lspilist = new List<ScannerPlugIn>();

            // Unlike the other model queries, this uses exact, case-sensitive equality, so
            // "DS2208" does not match "DS2208-SR".
            IEnumerable<XElement> pluginsByModel = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Element(PluginManagerResource.CONFIGXML_MODELS).Elements(PluginManagerResource.CONFIGXML_MODEL).Any(d => d.Value.Equals(model)));
            pluginList = pluginsByModel.ToList();
            foreach (XElement lPlugin in pluginList)
            {
                Boolean isPluginInList = false;

                // lspilist gains an entry at the end of each successful pass, so later elements
                // with an already listed name are skipped.
                foreach (ScannerPlugIn spi in lspilist)
                {
                    if (spi.Name == lPlugin.Attribute(PluginManagerResource.CONFIGXML_NAME).Value)
                    {
                        isPluginInList = true;
                    }
                }

                if (!isPluginInList)
                {
                    // Gathers every plugin with the same name and family, which is then narrowed
                    // to the versions supporting the requested firmware.
                    var lsPluginList = xd.Descendants(PluginManagerResource.CONFIGXML_PLUGIN).Where(c => c.Attribute(PluginManagerResource.CONFIGXML_NAME).Value.Equals(lPlugin.Attribute(PluginManagerResource.CONFIGXML_NAME).Value) && c.Element(PluginManagerResource.CONFIGXML_FAMILY).Value.Equals(lPlugin.Element(PluginManagerResource.CONFIGXML_FAMILY).Value));
                    List<XElement> NameList = lsPluginList.ToList();
                    // DescendantsAndSelf yields each gathered plugin element itself (and any
                    // nested plugin elements); the firmware tests are exact equality, not the
                    // prefix tests of GetLocalPluginListByFirmware.
                    IEnumerable<XElement> lsPlugin = from data in NameList.DescendantsAndSelf(PluginManagerResource.CONFIGXML_PLUGIN)
                                                     where
                                                      (//a plugin is only "eligible" for the current firmware if
                                                          //either the plugin contains a combined firmware with an entry
                                                          //in that firmware or a combined firmware name, or the firmware in the plugin files matches
                                                          data.Elements(PluginManagerResource.CONFIGXML_COMBINED_FIRMWARE).Where(cf => (
                                                                cf.Elements(PluginManagerResource.CONFIGXML_COMPONENT).Where(component => component.Value.ToString() == firmware).Any() // check for components in plugin combined-firmware componnet
                                                                || cf.Attribute(PluginManagerResource.CONFIGXML_NAME).Value.ToString() == firmware) // check for plugin combined-firmware Name 
                                                              ).Any() //end combined firmware plugin
                                                          || data.Element(PluginManagerResource.CONFIGXML_FIRMWARE).Value.ToString() == firmware //or regular plugin firmware name matches
                                                      )
                                                     select data;

                    List<XElement> lpluginList = lsPlugin.ToList();

                    // When no version of this name carries the firmware, the plugin is left out; a
                    // later element with the same name repeats the query and gets the same empty
                    // result.
                    if (0 < lpluginList.Count)
                    {
                        ScannerPlugIn lScannerPlugIn = new ScannerPlugIn(lPlugin.Element(PluginManagerResource.CONFIGXML_FAMILY).Value, lPlugin.Attribute(PluginManagerResource.CONFIGXML_NAME).Value);
                        foreach (XElement xe in lpluginList)
                        {
                            XmlReader xmlreader = xe.CreateReader();
                            ScannerPlugInVersion scannerPlugInVersion = ReadPluginVersion(xmlreader);
                            lScannerPlugIn.AddPluginVersion(scannerPlugInVersion);
                        }
                        // Results stay in document order of each plugin's first appearance; no
                        // sorting is applied here.
                        lspilist.Add(lScannerPlugIn);
                    } //end if contains element

                } //end if
            }
            return lspilist;
        }


        //function works to load different xml file in local system
        internal List<ScannerFamily> GetLocalPluginList(string pluginlistconfigxmlpath)
        {
            // Stored before the reader is built because PluginXMLReader is given the value back
            // through the property.
            pluginListConfigXmlPath = pluginlistconfigxmlpath;
            List<ScannerFamily> scannerFamilyList = new List<ScannerFamily>();
            ScannerFamily scannerFamily = null;
            PluginXMLReader pluginXmlReader = new PluginXMLReader(PluginListConfigXmlPath);
            try
            {
                // Streams the file: a family start element opens a new ScannerFamily, each plugin
                // element adds a version to the current family, and the family end element appends
                // that family to the result.
                pluginXmlReader.StartProcessingXMLFile();
                Boolean read = false;
                do
                {
                    // Read returns false at end of file; the body still runs once more on that
                    // final state, where no branch matches.
                    read = pluginXmlReader.XMLReader.Read();
                    if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.Element) && (PluginManagerResource.CONFIGXML_PLUGIN == pluginXmlReader.XMLReader.Name))
                    {
                        // ReadSubtree makes ReadPluginVersion consume the whole plugin, leaving
                        // the outer reader on its end element, so a family child inside a plugin
                        // never reaches the family branch.
                        XmlReader XMLSubTreeReader = pluginXmlReader.XMLReader.ReadSubtree();
                        ScannerPlugInVersion scannerPlugInVersion = ReadPluginVersion(XMLSubTreeReader);
                        // Plugins that appear before any family element are read but discarded.
                        if (null != scannerFamily)
                            scannerFamily.AddPluginVersion(scannerPlugInVersion);
                    }
                    else if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.Element)
                        && (PluginManagerResource.CONFIGXML_FAMILY == pluginXmlReader.XMLReader.Name))
                    {
                        String family = pluginXmlReader.XMLReader.GetAttribute(PluginManagerResource.CONFIGXML_NAME);
                        if (family != string.Empty)
                        {
                            // A self-closing family element yields no EndElement node, so a family
                            // written that way is created but never added to the list.
                            scannerFamily = new ScannerFamily(family);
                        }
                    }
                    else if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.EndElement)
                            && (PluginManagerResource.CONFIGXML_FAMILY == pluginXmlReader.XMLReader.Name))
                    {

                        scannerFamilyList.Add(scannerFamily);
                    }
                }
                while (read);
                // EndProcessingXMLFile is called here on success and, when XMLReader is non-null,
                // in the catch block.
                pluginXmlReader.EndProcessingXMLFile();
                return scannerFamilyList;
            }
            catch (Exception exp)
            {
                if (null != pluginXmlReader.XMLReader)
                    pluginXmlReader.EndProcessingXMLFile();
                // Every failure, including parse errors from ReadPluginVersion, is wrapped with
                // the local read-error type, keeping the original as the inner exception.
                throw new PluginManagerException(ExceptionType.LOCAL_PLUGIN_LIST_READ_ERROR, PluginManagerResource.LOCAL_PLUGIN_LIST_READ_ERROR, exp);
            }
        }

        // function works to load different xml file in local system
        internal List<ScannerFamily> GetLocalPluginList(string pluginlistconfigxmlpath, string Model, string Firmware)
        {
            pluginListConfigXmlPath = pluginlistconfigxmlpath;
            List<ScannerFamily> scannerFamilyList = new List<ScannerFamily>();
            ScannerFamily scannerFamily = null;
            PluginXMLReader pluginXmlReader = new PluginXMLReader(PluginListConfigXmlPath);
            Boolean read; 
            XmlReader XMLSubTreeReader;
            ScannerPlugInVersion scannerPlugInVersion;
            string family;
            Boolean IsModelexist;

            try
            {
                pluginXmlReader.StartProcessingXMLFile();
                IsModelexist = false;
                do
                {
                    read = pluginXmlReader.XMLReader.Read();
                    if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.Element) && (PluginManagerResource.CONFIGXML_PLUGIN == pluginXmlReader.XMLReader.Name))
                    {
                        XMLSubTreeReader = pluginXmlReader.XMLReader.ReadSubtree();
                        scannerPlugInVersion = ReadPluginVersion(XMLSubTreeReader);

                        // Exact, case-sensitive comparison against each model read from the
                        // plugin.
                        foreach (string SupportedModel in scannerPlugInVersion.Models)
                        {
                            if (SupportedModel == Model)
                                IsModelexist = true;
                        }

                        if (scannerPlugInVersion.Firmware == Firmware)
                        {
                            if (IsModelexist && null != scannerFamily)
                                scannerFamily.AddPluginVersion(scannerPlugInVersion);
                        }
                        // Reset after every plugin so a match in one plugin cannot carry over to
                        // the next.
                        IsModelexist = false;
                    }
                    else if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.Element)
                        && (PluginManagerResource.CONFIGXML_FAMILY == pluginXmlReader.XMLReader.Name))
                    {
                        family = pluginXmlReader.XMLReader.GetAttribute(PluginManagerResource.CONFIGXML_NAME);
                        // A missing or empty name attribute leaves scannerFamily pointing at the
                        // previously created family.
                        if (!string.IsNullOrEmpty(family))
                        {
                                scannerFamily = new ScannerFamily(family);                            
                        }
                    }
                    else if ((pluginXmlReader.XMLReader.NodeType == XmlNodeType.EndElement)
                            && (PluginManagerResource.CONFIGXML_FAMILY == pluginXmlReader.XMLReader.Name))
                    {
                            // A family with no qualifying plugins is still appended, holding no
                            // versions.
                            scannerFamilyList.Add(scannerFamily);
                    }
                }
                while (read);
                pluginXmlReader.EndProcessingXMLFile();

                return scannerFamilyList;
            }
            catch (Exception exp)
            {
                if (null != pluginXmlReader.XMLReader)
                    pluginXmlReader.EndProcessingXMLFile();
                throw new PluginManagerException(ExceptionType.LOCAL_PLUGIN_LIST_READ_ERROR, PluginManagerResource.LOCAL_PLUGIN_LIST_READ_ERROR, exp);
            }
        }

        /// <summary>
        /// Loads the plugin list from Root and the specified temp folder 
        /// into the singlePluginListInstance
        /// </summary>
        /// <param name="pluginRootPath"></param>
        /// <param name="pluginTemp"></param>
        /// <returns></returns>
        static internal PluginList GetPlugInList(String pluginRootPath, String pluginTemp)
        {
            // The paths only matter on the first call; later calls return the existing instance
            // whatever they are given.
            if (null == singlePluginListInstance)
            {
                singlePluginListInstance = new PluginList(pluginRootPath, pluginTemp);
            }
            return singlePluginListInstance;
        }

        //Private constructor for the singleton pattern
        private PluginList(String pluginRootPath, String pluginTemp)
        {
            pluginRoot = PluginRootDirectory.GetPluginRoot(pluginRootPath, pluginTemp);
        }

        /// <summary>
        /// Reads Plugin Schema Version
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        ScannerPlugInVersion ReadPluginVersion(XmlReader reader)
        {
            // FilePaths is replaced with a fresh dictionary so each version collects its own file
            // entries.
            ScannerPlugInVersion scannerPlugInVersion = new ScannerPlugInVersion();
            scannerPlugInVersion.FilePaths = new Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string>();
            Boolean pluginVersionEltKeyRead = false;
            Boolean modelEltRead;
            Boolean componentEltRead;
            XmlReader ModelSubTreeReader;
            XmlReader ComboFirmwareSubTreeReader;
            String strValue;
            Double doubleValue;

            do
            {
                // The outer loop runs until the reader reports end of input, which for a subtree
                // or element reader means the end of that one plugin.
                pluginVersionEltKeyRead = reader.Read();
                // Self-closing elements are skipped, so for example a self-closing build element
                // leaves Build at its default.
                if ((reader.NodeType == XmlNodeType.Element) && (!reader.IsEmptyElement))
                {

                    String pluginVersionElementKey = reader.Name.ToLower();
                    switch (pluginVersionElementKey)
                    {
                        case build:
                            // For text fields, one extra Read moves onto the element's text node
                            // before taking Value; an element written as an open and close tag
                            // with nothing between lands on its end element instead, giving an
                            // empty Value.
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value.Trim();
                            // The empty check keeps Int32.Parse from throwing on an element with
                            // no text; non-numeric text still throws FormatException.
                            if (string.Empty != strValue)
                            {
                                scannerPlugInVersion.Build = Int32.Parse(strValue);
                            }
                            break;
                        case description:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.Description = strValue;
                            break;
                        case family:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.Family = strValue;
                            break;
                        case firmware:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.Firmware = strValue;
                            break;
                        case firmwarenamingstyle:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value.Trim();
                            if (string.Empty != strValue)
                            {
                                scannerPlugInVersion.FirmwareNameStyleVersion = Int32.Parse(strValue);
                            }
                            break;
                        case name:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.Name = strValue;
                            break;
                        case rsmversion:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            doubleValue = 0.0;
                            // Parsed with en-US number rules, so "1.25" gives 1.25 on any machine;
                            // text that fails to parse gives 0.0.
                            Double.TryParse(strValue, NumberStyles.Any
                                                     , new CultureInfo("en-US", false), out doubleValue);
                            scannerPlugInVersion.RSMVersion = doubleValue;
                            break;
                        case revision:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.Revision = strValue;
                            break;
                        case pluginschemaversion:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value.Trim();
                            if (string.Empty != strValue)
                            {
                                // The schema version must be integer text: "2" gives 2.0, while
                                // "2.1" throws FormatException from Int32.Parse.
                                scannerPlugInVersion.SchemaVersion = Convert.ToDouble(Int32.Parse(strValue));
                            }
                            break;
                        case metafilepath:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            // FilePaths.Add throws ArgumentException if a plugin lists the same
                            // file type twice.
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.META, strValue);
                            break;
                        case scannerdef:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNERXML, strValue);
                            break;
                        case scannerplg:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNER_PIECE_PARTS, strValue);
                            break;
                        case scannerimage:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.SCANNERIMAGE, strValue);
                            break;
                        case firmwarefile:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.FIRMWAREFILE, strValue);
                            break;
                        case releasenotes:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            scannerPlugInVersion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.RELEASENOTES, strValue);
                            break;
                        case releasedate:
                            pluginVersionEltKeyRead = reader.Read();
                            strValue = reader.Value;
                            DateTime relDate;
                            // Only month-first dates with one- or two-digit month and day and a
                            // four-digit year parse; any other text leaves ReleaseDate unchanged.
                            if (DateTime.TryParseExact(strValue, "M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture,
                                                System.Globalization.DateTimeStyles.None, out relDate))
                            {
                                scannerPlugInVersion.ReleaseDate = relDate;
                            }
                            break;
                        case releasetype:
                            pluginVersionEltKeyRead = reader.Read();
                            // Lowercased before matching, so "Beta" and "BETA" both map to BETA;
                            // any unrecognised value falls to UNKNOWN.
                            strValue = reader.Value.ToLower();
                            switch (strValue)
                            {
                                case beta:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.BETA;
                                    break;
                                case custom:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.CUSTOMER;
                                    break;
                                case none:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.NONE;
                                    break;
                                case standard:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.STANDARD;
                                    break;
                                case unknown:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.UNKNOWN;
                                    break;
                                case x_custom_beta:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.X_CUSTOM_BETA;
                                    break;
                                default:
                                    scannerPlugInVersion.Type = GlobalEnumerations.NGPluginTypes.UNKNOWN;
                                    break;
                            }
                            break;
                        case model:
                            // The model element is read through its own subtree reader; each
                            // element in it matching CONFIGXML_MODEL has its text appended to
                            // Models, and the outer reader resumes after that element.
                            ModelSubTreeReader = reader.ReadSubtree();
                            do
                            {
                                modelEltRead = ModelSubTreeReader.Read();
                                if ((ModelSubTreeReader.NodeType == XmlNodeType.Element) && (PluginManagerResource.CONFIGXML_MODEL == ModelSubTreeReader.Name))
                                {
                                    modelEltRead = ModelSubTreeReader.Read();
                                    strValue = ModelSubTreeReader.Value;
                                    scannerPlugInVersion.Models.Add(strValue);

                                }
                            }
                            while (modelEltRead == true);
                            break;
                        case combinedfirmware:

                            // The name attribute is read before ReadSubtree moves the reader,
                            // since attributes are only available on the start element; a
                            // combined-firmware element without that attribute makes Trim throw.
                            strValue = reader.GetAttribute(combinedfirmwarename).Trim();
                            scannerPlugInVersion.CombinedFirmware = strValue;
                            ComboFirmwareSubTreeReader = reader.ReadSubtree();
                            do
                            {
                                componentEltRead = ComboFirmwareSubTreeReader.Read();
                                if ((ComboFirmwareSubTreeReader.NodeType == XmlNodeType.Element) && (component == ComboFirmwareSubTreeReader.Name))
                                {

                                    // The component's name attribute must be taken before Read
                                    // moves onto its text node; the component text is then stored
                                    // under that name.
                                    var keyName = ComboFirmwareSubTreeReader.GetAttribute(componentname);
                                    componentEltRead = ComboFirmwareSubTreeReader.Read();
                                    strValue = ComboFirmwareSubTreeReader.Value;
                                    scannerPlugInVersion.FirmwareComponents.Add(keyName, strValue);
                                }
                            }
                            while (componentEltRead == true);
                            break;
                        default:
                            break;
                    }//end switch

                }//end if   
            }
            while (pluginVersionEltKeyRead == true);//end while

            //Indicate mewly inserted plugins
            scannerPlugInVersion.IsAvailable = true;

            // IsAvailable is set to true on every version returned, whatever the file contained.
            return scannerPlugInVersion;
        }
        #endregion
    }

}
