/*
 * Loads a plugin's metadata file once, in the constructor, into fields the cache relies on:
 * family, name and release type name the cache folders, build and revision decide which copy of a
 * plugin is kept, file names and hashes tell Plugin which files to check, and models feed
 * PluginListDirectory.Insert. ReadMetadata makes one forward pass with the XmlReader exposed by
 * PluginXMLReader, matching each element name against PluginManagerResource constants and reading
 * its text, and walks the models, files and combined firmware elements with a nested subtree
 * reader. Fields not found keep their empty or false defaults, and a failure while reading
 * surfaces as a PluginManagerException.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

namespace NGPluginManager
{
    /// <summary>
    /// Reads and provides the data from Metadata file.
    /// </summary>
    internal class Metadata
    {
        /// <summary>
        /// Value of the combinedfirmwarename attribute on the combined firmware element; empty
        /// without that element and null when the element lacks the attribute.
        /// </summary>
        private string combinedFirmware = string.Empty;
        /// <summary>
        /// Maps each component's name attribute to its text; when a name repeats the first version
        /// read is kept, e.g. A=1.0 then A=2.0 keeps 1.0.
        /// </summary>
        private Dictionary<string, string> firmwareComponents = new Dictionary<string, string>(); 

        /// <summary>
        /// Get the Combined firmware.
        /// </summary>
        public string CombinedFirmware
        {
            get { return combinedFirmware;}
        }

        /// <summary>
        /// Gets the firmware components.
        /// </summary>
        public Dictionary<string,string> FirmwareComponents
        {
            get { return firmwareComponents; }
        }
        private string rsmVersion = string.Empty;
        /// <summary>
        /// Get RSM Version.
        /// </summary>
        public string RsmVersion
        {
            get { return rsmVersion; }
        }
        private string family = string.Empty;
        /// <summary>
        /// Get Family.
        /// </summary>
        public string Family
        {
            get { return family; }
        }
        private string name = string.Empty;
        /// <summary>
        /// Gets or sets scanner name.
        /// </summary>
        public string Name
        {
            get { return name; }
            // The only settable field, so Name can change after reading; FamilyDirectory builds
            // its child key from whatever value Name holds at that moment.
            set { name = value; }
        }

        private string description = string.Empty;
        /// <summary>
        /// Get scanner description.
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Model strings in document order, duplicates included; PluginListDirectory.Insert uses
        /// only the first entry for a non-standard release type.
        /// </summary>
        private ArrayList models = new ArrayList();
        /// <summary>
        /// Get array of models.
        /// </summary>
        public ArrayList Models
        {
            get { return models; }
        }

        private string firmware = string.Empty;
        /// <summary>
        /// Get Firmware.
        /// </summary>
        public string Firmware
        {
            get { return firmware; }
        }

        private string firmwareversion = string.Empty;
        /// <summary>
        /// Get FirmwareVersion.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.firmwareversion; }
        }

        /// <summary>
        /// Compared together with Name by ModelReleaseTypeDirectory.Insert to spot an older build
        /// of the same plugin revision.
        /// </summary>
        private string revision = string.Empty;
        /// <summary>
        /// Get Revision.
        /// </summary>
        public string Revision
        {
            get { return revision; }
        }

        /// <summary>
        /// Kept as text but parsed with Int32.Parse when two copies of a plugin are compared, so a
        /// non-numeric build makes that comparison throw.
        /// </summary>
        private string build = string.Empty;
        /// <summary>
        /// Get Build.
        /// </summary>
        public string Build
        {
            get { return this.build; }
        }

        /// <summary>
        /// Only its first character goes into cache folder keys, and its uppercased value is
        /// compared with STANDARD to choose the folder value in PluginListDirectory.Insert.
        /// </summary>
        private string releaseType = string.Empty;
        private string releaseDate = string.Empty;
        /// <summary>
        /// Get ReleaseDate.
        /// </summary>
        public string ReleaseDate
        {
            get { return this.releaseDate; }
        }
        /// <summary>
        /// Get ReleaseType.
        /// </summary>
        public string ReleaseType
        {
            get { return this.releaseType; }
        }

        private string pluginschemaversion = string.Empty;
        /// <summary>
        /// Get PluginSchemaVersion.
        /// </summary>
        public string PluginSchemaVersion
        {
            get { return this.pluginschemaversion; }
        }

        private string firmwarenamingstyle = string.Empty;
        /// <summary>
        /// Get FirmwareStyle.
        /// </summary>
        public string FirmwareNamingStyle
        {
            get { return this.firmwarenamingstyle; }
        }

        private string firmwareNameStyleVersion = string.Empty;
        /// <summary>
        /// Get FirmwareNameStyleVersion.
        /// </summary>
        public string FirmwareNameStyleVersion
        {
            get { return firmwareNameStyleVersion; }
        }

        private string fullName = string.Empty;
        /// <summary>
        /// Scanner family-name-releaseType
        /// </summary>
        public string FullName
        {
            get { return fullName; }
        }
        /// <summary>
        /// Holds the path given to the constructor; Plugin passes the full path of the metadata
        /// file itself, and ReadMetadata opens exactly this path.
        /// </summary>
        private string pluginPath = string.Empty;
        /// <summary>
        /// The location of metadata.xml (the plugin folder location)
        /// </summary>
        public string PluginPath
        {
            get { return pluginPath; }
        }

        /// <summary>
        /// File names here are the raw element text; Plugin trims each one and joins it to the
        /// plugin folder path to find the file.
        /// </summary>
        private string firmwareFileName = string.Empty;
        /// <summary>
        /// Get Firmware FileName.
        /// </summary>
        public string FirmwareFileName
        {
            get { return this.firmwareFileName; }
        }

        private string pictureFileName = string.Empty;
        /// <summary>
        /// Get Picture FileName.
        /// </summary>
        public string PictureFileName
        {
            get { return pictureFileName; }
        }

        private string scannerDefFileName = string.Empty;
        /// <summary>
        /// Get ScannerDef FileName.
        /// </summary>
        public string ScannerDefFileName
        {
            get { return this.scannerDefFileName; }
        }

        private string releaseNotesFileName = string.Empty;
        /// <summary>
        /// Get ReleaseNotes FileName.
        /// </summary>
        public string ReleaseNotesFileName
        {
            get { return this.releaseNotesFileName; }
        }

        /// <summary>
        /// Taken from the hash attribute of the firmware element, or null if that attribute is
        /// absent; FirmwarePluginFile compares it with the MD5 string from HashComputer, case
        /// included.
        /// </summary>
        private string firmwareFileHash = string.Empty;
        /// <summary>
        /// Get FirmwareFile Hash.
        /// </summary>
        public string FirmwareFileHash
        {
            get { return this.firmwareFileHash; }
        }

        /// <summary>
        /// Checked the same way for the picture file, by ImagePluginFile.
        /// </summary>
        private string pictureFileHash = string.Empty;
        /// <summary>
        /// Get PictureFile Hash.
        /// </summary>
        public string PictureFileHash
        {
            get { return this.pictureFileHash; }
        }

        /// <summary>
        /// Each Is...File flag is set as soon as its element appears, even with empty text, and
        /// then makes Plugin require that file.
        /// </summary>
        private bool isFirmwareFile = false;
        /// <summary>
        /// Get information if the Plugin contains a firmwarefile.
        /// </summary>
        public bool IsFirmwareFile
        {
            get { return this.isFirmwareFile; }
        }

        private bool isPictureFile = false;
        /// <summary>
        /// Get information if the Plugin contains a PictureFile.
        /// </summary>
        public bool IsPictureFile
        {
            get { return this.isPictureFile; }
        }

        private bool isScannerDefFile = false;
        /// <summary>
        /// Get information if the Plugin contains a ScannerDefFile.
        /// </summary>
        public bool IsScannerDefFile
        {
            get { return this.isScannerDefFile; }
        }
        
        private bool isReleaseNotesFile = false;
        /// <summary>
        /// Get information if the Plugin contains a ReleaseNotesFile.
        /// </summary>
        public bool IsReleaseNotesFile
        {
            get { return this.isReleaseNotesFile; }
        }

        /// <summary>
        /// Initializes a new instance of the Metadata class.
        /// </summary>
        /// <param name="pluginmetadatapath">Path to Metadata.xml.</param>
        internal Metadata(string pluginmetadatapath)
        {
            // All reading happens here; a false result from ReadMetadata leaves every field at its
            // default with no error raised.
            this.pluginPath = pluginmetadatapath;
            ReadMetadata();
        }

        /// <summary>
        /// Returns false when StartProcessingXMLFile or EndProcessingXMLFile reports false and true
        /// otherwise; any exception during the pass becomes a METADATA_READ_ERROR
        /// PluginManagerException holding the original as its inner exception.
        /// </summary>
        private bool ReadMetadata()
        {
            // Read Metadata.xml
            PluginXMLReader reader = new PluginXMLReader(PluginPath);
            try
            {
                if (reader.StartProcessingXMLFile())
                {
                    // One forward pass over all nodes: an element whose name matches no constant
                    // is passed over while its children are still visited, and a repeated scalar
                    // element overwrites the earlier value.
                    while (reader.XMLReader.Read())
                    {
                        if (reader.XMLReader.NodeType == XmlNodeType.Element)
                        {
                            // The checks form one else-if chain, so each element fills at most one
                            // field; element names are compared case-sensitively with the resource
                            // constants.
                            if (PluginManagerResource.combinedfirmware == reader.XMLReader.Name)
                            {
                                combinedFirmware = reader.XMLReader.GetAttribute(PluginManagerResource.combinedfirmwarename);

                                // The subtree reader sees only this element and its descendants,
                                // so component elements elsewhere in the file are not collected.
                                XmlReader subtree = reader.XMLReader.ReadSubtree();
                                string component = string.Empty;
                                string version = string.Empty;
                                while (subtree.Read())
                                {
                                    if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.component == subtree.Name))
                                    {
                                        component = subtree.GetAttribute(PluginManagerResource.componentname);
                                        version = subtree.ReadString();
                                        // A component without a name attribute gives a null key,
                                        // which makes the dictionary throw and the whole read
                                        // fail.
                                        if (!firmwareComponents.ContainsKey(component))
                                        {
                                            firmwareComponents.Add(component, version);
                                        }
                                    }
                                }
                            }

                            else if (PluginManagerResource.rsm_version == reader.XMLReader.Name)
                                this.rsmVersion = reader.XMLReader.ReadString();

                            else if (PluginManagerResource.family == reader.XMLReader.Name)
                            {
                                // Family names the family folder and must equal that folder's name
                                // exactly for the plugin's group to be kept.
                                this.family = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.name == reader.XMLReader.Name)
                            {
                                this.name = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.description == reader.XMLReader.Name)
                            {
                                this.description = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.firmware == reader.XMLReader.Name)
                            {
                                this.firmware = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.firmwareversion == reader.XMLReader.Name)
                            {
                                this.firmwareversion = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.revision == reader.XMLReader.Name)
                            {
                                this.revision = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.build == reader.XMLReader.Name)
                            {
                                this.build = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.releasetype == reader.XMLReader.Name)
                            {
                                this.releaseType = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.releasedate == reader.XMLReader.Name)
                            {
                                this.releaseDate = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.pluginschemaversion == reader.XMLReader.Name)
                            {
                                this.pluginschemaversion = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.firmwarenamingstyle == reader.XMLReader.Name)
                            {
                                this.firmwarenamingstyle = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.firmwarenamingstyleversion == reader.XMLReader.Name)
                            {
                                this.firmwareNameStyleVersion = reader.XMLReader.ReadString();
                            }
                            else if (PluginManagerResource.models == reader.XMLReader.Name)
                            {
                                // Every model element inside models adds its text to the list, in
                                // order.
                                XmlReader subtree = reader.XMLReader.ReadSubtree();

                                while (subtree.Read())
                                {
                                    if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.model == subtree.Name))
                                    {
                                        string model = subtree.ReadString();
                                        this.models.Add(model);
                                    }

                                }
                            }
                            else if (PluginManagerResource.files == reader.XMLReader.Name)
                            {
                                XmlReader subtree = reader.XMLReader.ReadSubtree();

                                while (subtree.Read())
                                {
                                    // The hash attribute is read before ReadString because
                                    // ReadString moves the reader off the element, after which its
                                    // attributes can no longer be read.
                                    if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.files_firmware == subtree.Name))
                                    {
                                        this.firmwareFileHash = subtree.GetAttribute(PluginManagerResource.hash);
                                        this.firmwareFileName = subtree.ReadString();
                                        this.isFirmwareFile = true;
                                    }
                                    else if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.files_picture == subtree.Name))
                                    {
                                        this.pictureFileHash = subtree.GetAttribute(PluginManagerResource.hash);
                                        this.pictureFileName = subtree.ReadString();
                                        this.isPictureFile = true;
                                    }
                                    else if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.files_release_note == subtree.Name))
                                    {
                                        // Release notes and scanner definition elements carry no
                                        // hash here; their files are judged by their own
                                        // PluginFile classes instead.
                                        this.releaseNotesFileName = subtree.ReadString();
                                        this.isReleaseNotesFile = true;
                                    }
                                    else if ((subtree.NodeType == XmlNodeType.Element) && (PluginManagerResource.files_scanner_def == subtree.Name))
                                    {
                                        this.scannerDefFileName = subtree.ReadString();
                                        this.isScannerDefFile = true;
                                    }
                                }
                            }
                        }
                    }

                    // A complete pass still returns false if EndProcessingXMLFile reports false.
                    if (reader.EndProcessingXMLFile())
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }

            catch (Exception e)
            {
                // EndProcessingXMLFile runs on the failure path too, before the exception is
                // wrapped.
                reader.EndProcessingXMLFile();
                throw new PluginManagerException(ExceptionType.METADATA_READ_ERROR, PluginManagerResource.METADATA_READ_ERROR, e);
            }
        }
    }
}
