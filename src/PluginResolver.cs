/*
 * Turns a scanner plugin's XML files into in-memory objects. GetScannerPluginVersion picks one
 * plugin entry from an index file by model, and optionally firmware, and ReadPluginVersion streams
 * that entry into a ScannerPlugInVersion holding its metadata and a map of file paths. ReadPlugin
 * takes such a version and opens the scanner definition file it names. It fills a Scanner from the
 * metadata, the capability list and a tree of parameter groups and parameters built recursively by
 * CreateObjectTree. While the tree is built, AddToRawParameters fills two instance dictionaries
 * that ReadPlugin clears at the start of each call and then assigns to the returned Scanner.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using System.Windows;
using System.Xml.Schema;
using System.ComponentModel;
using NGSolutionGlobals;

namespace NGPluginManager
{
    internal class PluginResolver
    {
        #region Private Members
        private const string CAP_PROGRAMMING = "cap-programming";
        private const string CAP_BARCODE_DECODING = "cap-barcode-decoding";
        private const string CAP_FORMATTING = "cap-formatting";
        private const string CAP_IMAGING = "cap-imaging";

        /// <summary>
        /// Release-type names compared against the upper-cased metadata value in ReadPlugin, so
        /// "beta" and "Beta" both match BETA.
        /// </summary>
        private const string STANDARD = "STANDARD";
        private const string CUSTOM = "CUSTOM";
        private const string BETA = "BETA";
        private const string X_CUSTOM_BETA = "X_CUSTOM_BETA";
        private const string NONE = "NONE";

        /// <summary>
        /// Element names matched against the lower-cased reader name in ReadPluginVersion. firmware
        /// and models also name elements in the GetScannerPluginVersion queries. Locals or
        /// parameters called description or firmware hide these constants inside their methods.
        /// </summary>
        private const string build = "build";
        private const string description = "description";
        private const string family = "family";
        private const string firmware = "firmware";
        private const string firmwarenamingstyle = "firmware-naming-style";
        private const string name = "name";
        private const string revision = "revision";
        private const string pluginschemaversion = "plugin-schema-version";
        private const string metafilepath = "metafilepath";
        private const string scannerdef = "scannerdef";
        private const string scannerplg = "scannerplg";
        private const string scannerimage = "scannerimage";
        private const string firmwarefile = "firmwarefile";
        private const string releasenotes = "releasenotes";
        private const string models = "models";
        private const string rsmversion = "rsm-version";
        private const string releasedate = "release-date";

        /// <summary>
        /// Maps a category name to the raw group of every parameter found under it. Parameters
        /// outside any category-style group land under "root".
        /// </summary>
        Dictionary<String, RawParameterGroup> RawParameters = new Dictionary<String, RawParameterGroup>();
        /// <summary>
        /// Flat lookup of parameters by ID. When IDs repeat, the parameter read last replaces the
        /// earlier one.
        /// </summary>
        Dictionary<String, Parameter> RawParameterDictionary = new Dictionary<String,Parameter>();
        private NGSolutionGlobals.ScannerPlugIn plugin = null;
        private string pluginpath;
        #endregion Private Members

        /// <summary>
        /// Any exception thrown inside, including the PluginManagerException for a missing file, is
        /// caught below. The caller then gets a Scanner marked Unsupported instead of an error,
        /// carrying whatever fields were set before the failure.
        /// </summary>
        public Scanner ReadPlugin(NGSolutionGlobals.ScannerPlugInVersion pluginversion)
        {
            Scanner scanner = new Scanner();
            try
            {
                Dictionary<NGSolutionGlobals.GlobalEnumerations.ScannerPluginFileTypes, string> filedictionary
                            = pluginversion.FilePaths;

                // The indexer throws KeyNotFoundException if the version has no scanner-definition
                // path; the catch below turns that into Unsupported.
                string scandef = filedictionary[NGSolutionGlobals.GlobalEnumerations.ScannerPluginFileTypes.ScannerDefinition];
                FileInfo info = new FileInfo(scandef);

                if (!info.Exists)
                {
                    throw new PluginManagerException(ExceptionType.CANT_READ_PLUGIN, PluginManagerResource.CANT_READ_PLUGIN);
                }

                // Metadata is loaded from the directory that contains the scanner definition, so
                // both files are expected side by side.
                DirectoryInfo plugindirectory = info.Directory;
                Plugin plugin = new Plugin(plugindirectory.FullName);

                CapabilityList caplist = new CapabilityList();
                scanner.Capabilities = caplist.ReadScandef(scandef);

                string metadataValue = string.Empty;
                #region Read Metadata
                scanner.Family = plugin.Metadata.Family;

                // A blank Build leaves the scanner's default build. A non-numeric one makes
                // int.Parse throw, which ends as Unsupported.
                metadataValue = plugin.Metadata.Build.Trim();

                if (string.Empty != metadataValue)
                {
                    scanner.Plugin.Build = int.Parse(metadataValue);
                }
                scanner.Plugin.Description = plugin.Metadata.Description;
                scanner.Plugin.Family = plugin.Metadata.Family;
                scanner.Plugin.Firmware = plugin.Metadata.Firmware;

                // Unlike Build, this value is not trimmed before the empty check; int.Parse itself
                // tolerates whitespace around the digits.
                if (string.Empty != plugin.Metadata.FirmwareNameStyleVersion)
                {
                    scanner.Plugin.FirmwareNameStyleVersion = int.Parse(plugin.Metadata.FirmwareNameStyleVersion);
                }

                scanner.Plugin.FilePaths = pluginversion.FilePaths;
                scanner.Plugin.Models = pluginversion.Models;
                scanner.Plugin.Revision = plugin.Metadata.Revision;
                scanner.Plugin.Name = plugin.Metadata.Name;

                DateTime tempDate;
                // Only text in exact day/month/four-digit-year form with slashes is accepted.
                // Anything else leaves ReleaseDate unset without raising an error.
                if (DateTime.TryParseExact(plugin.Metadata.ReleaseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDate))
                {
                    scanner.Plugin.ReleaseDate = tempDate;
                }

                metadataValue = plugin.Metadata.RsmVersion.Trim();
                if (string.Empty != metadataValue)
                {
                    // Parsing with en-US keeps "1.5" meaning one and a half, whatever culture the
                    // machine runs under.
                    scanner.Plugin.RSMVersion = double.Parse(metadataValue, new System.Globalization.CultureInfo("en-US", false));
                }

                metadataValue = plugin.Metadata.PluginSchemaVersion.Trim();

                if (string.Empty != metadataValue)
                {
                    scanner.Plugin.SchemaVersion = double.Parse(metadataValue, new System.Globalization.CultureInfo("en-US", false));
                }

                // Any text that is not one of the five known names falls to the default branch and
                // gives the Unkown type.
                string releasetype = plugin.Metadata.ReleaseType.ToUpper();

                switch (releasetype)
                {
                    case STANDARD:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.Standard;
                        break;
                    case CUSTOM:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.Custom;
                        break;
                    case BETA:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.Beta;
                        break;
                    case X_CUSTOM_BETA:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.XCustomBeta;
                        break;
                    case NONE:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.None;
                        break;
                    default:
                        scanner.Plugin.Type = GlobalEnumerations.NGPluginTypes.Unkown;
                        break;
                }
                #endregion Read Metadata

                #region ReadScanDef

                XmlDocument xmldocument = new XmlDocument();
                // With no resolver, the load does not fetch external resources such as DTDs or
                // entities referenced by the file.
                xmldocument.XmlResolver = null;
                xmldocument.Load(info.FullName);

                // Cleared first so entries from a previous ReadPlugin on this resolver do not mix
                // with the new definition.
                RawParameters.Clear();
                RawParameterDictionary.Clear();
                // Takes every element directly under parameter-categories in the root scanner-def
                // element; these are the top-level items of the tree.
                XmlNodeList outernodes = xmldocument.SelectNodes("child::scanner-def/child::parameter-categories/child::*");

                List<ParameterItem> parameters = ReadParameters(outernodes);

                scanner.RawParameterGroups = RawParameters;
                scanner.RawParameterDictionary = RawParameterDictionary;
                scanner.ScannerParameters = parameters;
                #endregion ReadScanDef

                // Reached only when every step above succeeded.
                scanner.State = GlobalEnumerations.ScannerObjectStates.Initialized;
                return scanner;
            }
            catch (Exception)
            {
                scanner.State = GlobalEnumerations.ScannerObjectStates.Unsupported;
                return scanner;
            }
        }

        private static class XPathConstants
        {
            public const string parameter_categories = "child::scanner-def/child::parameter-categories/child::*";
            public const string title = "child::title";
            public const string title_text_id = "child::title/attribute::text-id";
            public const string desc = "child::desc";
            public const string desc_text_id = "child::desc/attribute::text-id";
            public const string ui_type = "child::style/attribute::ui-type";
            public const string style_dict = "child::style/attribute::*";
            public const string id = "attribute::id";
            public const string name = "attribute::name";
            public const string value_type = "attribute::value-type";
            public const string permission = "attribute::permission";
            public const string default_value = "child::default-value";
            public const string data_type = "child::options/attribute::data-type";
            public const string caption = "child::caption";
            public const string caption_text_id = "child::caption/attribute::text-id";
            public const string sequence = "attribute::sequence";
            public const string value = "attribute::value";
            public const string options = "child::options";
            public const string dependent_group = "child::group";
            public const string spin_max = "child::options/child::max/attribute::value";
            public const string spin_min = "child::options/child::min/attribute::value";
            public const string spin_step = "child::options/child::stepper/attribute::value";
            public const string spin_measure = "child::options/child::measurement/attribute::value";
            public const string info = "child::options/child::info/attribute::value";
            public const string reg_ex = "child::options/child::validation/attribute::value";
        }
        /// <summary>
        /// Starts the recursion with "root" as category, title and path. Called on its own, it adds
        /// to the raw dictionaries without clearing them first.
        /// </summary>
        public List<ParameterItem> ReadParameters(XmlNodeList groupList)
        {
            return CreateObjectTree(groupList, "root", "root", "root");
        }
        /// <summary>
        /// Fill the capabilities list in the received ScannerPluginVersion object.
        /// </summary>
        /// <param name="pluginversion"></param>
        public void FillCapabilities(ScannerPlugInVersion pluginversion)
        {
            Dictionary<NGSolutionGlobals.GlobalEnumerations.ScannerPluginFileTypes, string> FileDictionary
                            = pluginversion.FilePaths;

            string scandef
                = FileDictionary[NGSolutionGlobals.GlobalEnumerations.ScannerPluginFileTypes.ScannerDefinition];

            FileInfo info = new FileInfo(scandef);

            // Unlike ReadPlugin, this method lets the PluginManagerException reach its caller.
            if (!info.Exists)
            {
                throw new PluginManagerException(ExceptionType.CANT_READ_PLUGIN, PluginManagerResource.CANT_READ_PLUGIN);
            }

            CapabilityList caplist = new CapabilityList();
            pluginversion.Capabilities = caplist.ReadScandef(scandef);
        }
        /// <summary>
        /// Create the Tree of Objects
        /// </summary>
        /// <param name="children"></param>
        /// <param name="category"></param>
        /// <param name="title"></param>
        /// <param name="absolutePath"></param>
        /// <returns></returns>
        private List<ParameterItem> CreateObjectTree(XmlNodeList children, string category, string title, string absolutePath)
        {
            // Holds only the items at this level, in document order; nested items go into each
            // group's Items list instead.
            List<ParameterItem> outerobject = new List<ParameterItem>();
            foreach (XmlNode node in children)
            {
                XmlElement element;
                try
                {
                    element = (XmlElement)node;
                }
                catch (InvalidCastException)
                {
                    return outerobject;
                }

                // Elements named anything other than group or parameter are skipped.
                if (element.Name == "group")
                {
                    int titletextid = 0;
                    ParameterGroup group = new ParameterGroup();

                    // SelectSingleNode returns null for a missing node, so reading InnerText
                    // throws. The id, name, style ui-type, title, desc and both text-id attributes
                    // are therefore required on every group.
                    group.ID = element.SelectSingleNode("attribute::id").InnerText;
                    group.Name = element.SelectSingleNode("attribute::name").InnerText;
                    group.UIType = element.SelectSingleNode("child::style/attribute::ui-type").InnerText;
                    group.Title = element.SelectSingleNode("child::title").InnerText;
                    group.Path = absolutePath;                
                    // A text-id that is not an integer becomes 0. titletextid is only scratch
                    // space for TryParse and is reused for the description ID.
                    group.TitleTextID = Int32.TryParse(element.SelectSingleNode("child::title/attribute::text-id").InnerText, out titletextid) ? titletextid : 0;
                    group.Description = element.SelectSingleNode("child::desc").InnerText;
                    group.DescriptionTextID = Int32.TryParse(element.SelectSingleNode("child::desc/attribute::text-id").InnerText, out titletextid) ? titletextid : 0;
                    
                    // Every attribute of the style element is copied, ui-type included.
                    foreach (XmlNode styleAttribute in element.SelectNodes("child::style/attribute::*"))
                    {
                        group.StyleDict.Add(styleAttribute.Name, styleAttribute.InnerText);
                    }

                    // The group is listed before its children are read, so a parent always
                    // precedes its descendants.
                    ParameterItem paraitem = new ParameterItem();
                    paraitem.Item = group;
                    paraitem.ItemType = GlobalEnumerations.NGItemTypes.Group;
                    outerobject.Add(paraitem);

                    // Only group and parameter children are recursed into; title, desc and style
                    // children are not items.
                    XmlNodeList childNodes = node.SelectNodes("child::*[self::group or self::parameter]");
                    // A category group, matched case-insensitively, hands its own name and title
                    // down as category and title and leaves the path unchanged. Any other group
                    // keeps the inherited category and title, and adds two backslashes plus its
                    // title to the path only when it has children. For example, path "root" and a
                    // non-category group titled Beeper with children give its children the path
                    // root, two backslashes, Beeper.
                    group.Items = CreateObjectTree(childNodes, group.UIType.ToLower() == "category" ? group.Name : category, group.UIType.ToLower() == "category" ? group.Title : title, absolutePath + (childNodes.Count > 0 && group.UIType.ToLower() != "category" ? "\\\\" + group.Title : ""));
                }
                else if (element.Name == "parameter")
                {
                    int titletextid = 0;
                    Parameter parameter = new Parameter();

                   // The item joins the list before its fields are filled in.
                   ParameterItem paraitem = new ParameterItem();

                   paraitem.Item = parameter;
                   paraitem.ItemType = GlobalEnumerations.NGItemTypes.Parameter;
                    
                   outerobject.Add(paraitem);

                   //Group Attributes
                   parameter.ID = element.SelectSingleNode("attribute::id").InnerText;
                   // name, permission and value-type are required attributes just like id; a
                   // missing one throws.
                   parameter.Name = element.SelectSingleNode("attribute::name").InnerText;
                   parameter.AbsolutePath = absolutePath;
                   parameter.Permission = element.SelectSingleNode("attribute::permission").InnerText;
                   parameter.ValueType = element.SelectSingleNode("attribute::value-type").InnerText;

                   //Style attributes
                   parameter.UIType = element.SelectSingleNode("child::style/attribute::ui-type").InnerText.ToUpper();

                   // style ui-type is upper-cased on read, so the later checks against "TEXT",
                   // "DEFAULT" and "RANGE" work whatever case the file uses.
                   parameter.Title = element.SelectSingleNode("child::title").InnerText;
                   parameter.TitleTextID = Int32.TryParse(element.SelectSingleNode("child::title/attribute::text-id").InnerText, out titletextid) ? titletextid : 0;

                   string description = element.SelectSingleNode("child::desc").InnerText;
                   // Only IDs shorter than six characters get the suffix. For ID "42" and desc
                   // "Volume", the description becomes "Volume", a newline, then "Attribute 42".
                   // An empty desc gives just "Attribute 42".
                   if (parameter.ID.Length < 6)
                   {
                    //Add hex address to the description ->
                       if (!string.IsNullOrEmpty(description))
                           description += Environment.NewLine;

                       description += "Attribute " + parameter.ID;
                   }

                   parameter.Description = description;
                   parameter.DescriptionTextID = Int32.TryParse(element.SelectSingleNode("child::desc/attribute::text-id").InnerText, out titletextid) ? titletextid : 0;
                   
                   //Parameter default and current Value
                   parameter.DefaultValue = new ParameterValue();
                   // default-value is required. The current value starts equal to it, and both
                   // captions stay empty unless a listed option matches.
                   parameter.DefaultValue.Value = element.SelectSingleNode("child::default-value").InnerText;
                   parameter.DefaultValue.Caption = "";

                   parameter.CurrentValue = new ParameterValue();
                   parameter.CurrentValue.Caption = "";
                   parameter.CurrentValue.Value = parameter.DefaultValue.Value;
                   
                   //Options
                   parameter.DataType = element.SelectSingleNode("child::options/attribute::data-type").InnerText;
                   //Style Attributes
                   foreach (XmlNode styleAttribute in element.SelectNodes("child::style/attribute::*")) 
                   {
                       // As with groups, every style attribute is kept so that later code can read
                       // styles beyond ui-type.
                       parameter.StyleDict.Add(styleAttribute.Name, styleAttribute.InnerText);
                   }
                   

                   // data-type is compared case-sensitively, so only exactly "STRING" or "RANGE"
                   // take the special branches. Every other value is read as a list of options.
                   if (parameter.DataType == "STRING")
                   {
                       try
                       {
                           // The null-conditional reads make validation and info optional, leaving
                           // null when absent.
                           parameter.RegExValidatorString = element.SelectSingleNode("child::options/child::validation/attribute::value")?.InnerText;
                           parameter.InlineInfo = element.SelectSingleNode("child::options/child::info/attribute::value")?.InnerText;

                           // A string parameter is always shown as TEXT unless the file asked for
                           // TEXT or DEFAULT.
                           if ((parameter.UIType != "TEXT") && (parameter.UIType != "DEFAULT"))
                           {
                               parameter.UIType = "TEXT";
                           }
                       }
                       catch
                       {
                       }
                   }
                   else if (parameter.DataType == "RANGE")
                   {
                       // max, min, stepper and measurement nodes must all exist or InnerText
                       // throws. Values that are present but not integers become 0.
                       parameter.SpinnerMax = Int32.TryParse(element.SelectSingleNode("child::options/child::max/attribute::value").InnerText, out titletextid) ? titletextid : 0;
                       parameter.SpinnerMin = Int32.TryParse(element.SelectSingleNode("child::options/child::min/attribute::value").InnerText, out titletextid) ? titletextid : 0;
                       parameter.SpinnerStep = Int32.TryParse(element.SelectSingleNode("child::options/child::stepper/attribute::value").InnerText, out titletextid) ? titletextid : 0;
                       parameter.InlineInfo = element.SelectSingleNode("child::options/child::measurement/attribute::value").InnerText;
                       // A range parameter is always shown as RANGE, whatever ui-type the file
                       // gave.
                       if (parameter.UIType != "RANGE")
                       {
                           parameter.UIType = "RANGE";
                       }
                   }
                   else
                   {
                       // Enumerating an XmlNode walks its ChildNodes. Each child of options is
                       // taken as one option and must carry a value attribute, a caption and a
                       // caption text-id.
                       foreach (XmlNode optionNode in element.SelectSingleNode("child::options"))
                       {
                           titletextid = 0;
                           ParameterValue option = new ParameterValue();
                           option.Value = optionNode.SelectSingleNode("attribute::value").InnerText;
                           option.Caption = optionNode.SelectSingleNode("child::caption").InnerText;
                           option.CaptionTextID = Int32.TryParse(optionNode.SelectSingleNode("child::caption/attribute::text-id").InnerText, out titletextid) ? titletextid : 0;

                           // The option whose value equals the default supplies the caption for
                           // both default and current value. With default "1" and options "0" Off
                           // and "1" On, both captions become On.
                           if (option.Value == parameter.CurrentValue.Value)
                           {
                               parameter.DefaultValue.Caption = option.Caption;
                               parameter.DefaultValue.CaptionTextID = option.CaptionTextID;
                               parameter.CurrentValue.Caption = parameter.DefaultValue.Caption;
                               parameter.CurrentValue.CaptionTextID = parameter.DefaultValue.CaptionTextID;
                           }

                           // add nested group -
                           if (optionNode.SelectSingleNode("child::group") != null)
                           {
                               // Recurses over the group elements inside the option, keeping the
                               // parent's category and title and adding the parameter's title to
                               // the path. Only the first resulting group is kept as the dependent
                               // group. Parameters inside every nested group are still registered
                               // in the raw dictionaries during the recursion.
                               option.DependentGroup 
                                   = (ParameterGroup)(CreateObjectTree(optionNode.SelectNodes("child::group/self::*[self::group or self::parameter]"), category, title, absolutePath + "\\\\" + parameter.Title)[0]).Item;
                           }

                           // Options are keyed by their value string.
                           parameter.ParaValues.Add(option.Value, option);
                       }
                   }

                    // Registration happens last, so parameters nested in option groups are
                    // registered before the parameter that owns them.
                    AddToRawParameters(parameter, category, title);
                }
            }

            // An empty node list gives an empty list.
            return outerobject;
        }
        /// <summary>
        /// Registers the parameter in the raw group of its category and in the flat parameter dictionary.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="category"></param>
        private void AddToRawParameters(Parameter parameter, string category, string title)
        {
            // The first parameter seen in a category creates its group with that call's title;
            // later parameters in the same category reuse it.
            if (!RawParameters.ContainsKey(category))
            {
                RawParameters.Add(category, new RawParameterGroup(category, title));
            }

            // Each parameter keeps a reference to the raw group it belongs to.
            parameter.ScannerParameterGroup = RawParameters[category];
            RawParameters[category].Parameters.Add(parameter);

            // Removing first lets a repeated ID replace the earlier entry instead of making Add
            // throw. Both parameters still remain in their group lists.
            if (RawParameterDictionary.ContainsKey(parameter.ID))
            {
                RawParameterDictionary.Remove(parameter.ID);
            }
            RawParameterDictionary.Add(parameter.ID, parameter);
        }

        public NGSolutionGlobals.ScannerPlugIn Plugin
        {
            get { return plugin; }
            set { plugin = value; }
        }

        public string PluginPath
        {
            get { return pluginpath; }
            set { pluginpath = value; }
        }

        /// <summary>
        /// Picks the first plugin element, in document order, whose firmware child equals firmware
        /// and whose models element lists model. Both comparisons are exact and case-sensitive. A
        /// plugin lacking a firmware or models child makes the query throw. The class name
        /// qualifies firmware because the parameter of the same name hides the constant.
        /// </summary>
        internal ScannerPlugInVersion GetScannerPluginVersion(string xmlpath, string model, string firmware)
        {
            XElement xelem = XElement.Load(xmlpath);

            IEnumerable<XElement> query
                = from c in xelem.Descendants("plugin")
                where c.Element(PluginResolver.firmware).Value.Equals(firmware)
                && c.Element(models).Elements("model").Any(d => d.Value.Equals(model))

                  select c;

            // First throws InvalidOperationException when no plugin matches; nothing here catches
            // it.
            XElement xmltonode = query.First();
            // The reader covers only the chosen plugin element and starts before its first node.
            XmlReader xmlreader = xmltonode.CreateReader();

            ScannerPlugInVersion pluginversion = ReadPluginVersion(xmlreader);
            return pluginversion;
        }

        /// <summary>
        /// Same lookup without the firmware filter: the first plugin listing the model wins, even
        /// if later entries list it too.
        /// </summary>
        internal ScannerPlugInVersion GetScannerPluginVersion(string xmlpath, string model)
        {
            XElement xelem = XElement.Load(xmlpath);

            IEnumerable<XElement> query
                = from c in xelem.Descendants("plugin")
                  where c.Element(models).Elements("model").Any(d => d.Value.Equals(model))

                  select c;

            XElement xmltonode = query.First();
            XmlReader xmlreader = xmltonode.CreateReader();

            ScannerPlugInVersion pluginversion = ReadPluginVersion(xmlreader);
            return pluginversion;
        }

        /// <summary>
        /// Walks every node once and acts on non-empty elements. Self-closing elements are skipped,
        /// so their fields keep their defaults. Element names are lower-cased before matching, and
        /// unknown names are read but ignored.
        /// </summary>
        private ScannerPlugInVersion ReadPluginVersion(XmlReader reader)
        {
            ScannerPlugInVersion pluginversion = new ScannerPlugInVersion();
            Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string> FileDictionary = new Dictionary<GlobalEnumerations.ScannerPluginFileTypes, string>();
            pluginversion.FilePaths = FileDictionary;

            bool read;
            do
            {
                read = reader.Read();
                if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                {
                    string nodename = reader.Name.ToLower();
                    // plugin and models hold child elements rather than text, so their value is
                    // left empty. Every other element's text is read with ReadString, which moves
                    // the reader past that text.
                    string nodevalue = nodename == models || nodename == "plugin" ? string.Empty : reader.ReadString();

                    switch (nodename)
                    {

                        case build:
                            // A non-numeric build throws FormatException, and it reaches the
                            // caller of GetScannerPluginVersion.
                            pluginversion.Build = int.Parse(nodevalue);
                            break;
                        case description:
                            pluginversion.Description = nodevalue;
                            break;
                        case family:
                            pluginversion.Family = nodevalue;
                            break;
                        case firmware:
                            pluginversion.Firmware = nodevalue;
                            break;
                        case firmwarenamingstyle:
                            // A non-integer firmware-naming-style throws FormatException, and it
                            // reaches the caller as well.
                            pluginversion.FirmwareNameStyleVersion = int.Parse(nodevalue.Trim());
                            break;
                        case name:
                            pluginversion.Name = nodevalue;
                            break;
                        case revision:
                            pluginversion.Revision = nodevalue;
                            break;
                        case pluginschemaversion:
                            // Uses en-US decimal rules as ReadPlugin does, but a bad value throws
                            // here, unlike rsm-version below.
                            pluginversion.SchemaVersion = double.Parse(nodevalue.Trim(), new CultureInfo("en-US", false));
                            break;
                        case metafilepath:
                            // Dictionary.Add throws ArgumentException if the same file element
                            // appears twice in one plugin entry.
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.MetadataFile, nodevalue);
                            break;
                        case scannerdef:
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.ScannerDefinition, nodevalue);
                            break;
                        case scannerplg:
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.ScannerPlgSource, nodevalue);
                            break;
                        case scannerimage:
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.ScannerImage, nodevalue);
                            break;
                        case firmwarefile:
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.FileSystemFile, nodevalue);
                            break;
                        case releasenotes:
                            pluginversion.FilePaths.Add(GlobalEnumerations.ScannerPluginFileTypes.ReleaseNotes, nodevalue);
                            break;
                        case rsmversion:
                            double rsm_val = 0.0;
                            // NumberStyles.Any accepts signs, thousands separators and whitespace.
                            // A value that still fails leaves RSMVersion at 0.0.
                            double.TryParse(nodevalue, NumberStyles.Any, new CultureInfo("en-US", false), out rsm_val);
                            pluginversion.RSMVersion = rsm_val;
                            break;
                        case releasedate:
                            DateTime tempDate;
                            // Same exact day/month/year format as in ReadPlugin; other text leaves
                            // ReleaseDate unset.
                            if (DateTime.TryParseExact(nodevalue, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDate))
                            {
                                pluginversion.ReleaseDate = tempDate;
                            }
                            break;
                        case models:
                            // The subtree reader walks just the models element. Each child named
                            // exactly "model", case-sensitively, adds its text to Models in
                            // document order.
                            XmlReader modelsreader = reader.ReadSubtree();
                            bool readtrue;
                            do
                            {
                                readtrue = modelsreader.Read();
                                if (modelsreader.NodeType == XmlNodeType.Element && "model" == modelsreader.Name)
                                {
                                    pluginversion.Models.Add(modelsreader.ReadString());
                                }
                            } while (readtrue);
                            break;
                        default:
                            break;
                    }


                }
            } while (read);

            // Returned even when expected elements were absent; missing file paths only show up
            // later, when callers look them up.
            return pluginversion;
        }
    }
}
