namespace NGPluginManager
{
    // Include Namespaces
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Xml;
    using NGSolutionGlobals;

    /// <summary>
    /// Class for handling the PluginManager.
    /// </summary>
    /// <remarks>
    /// The Plugin Manager is potentially responsible for providing the correct
    /// driver (driver synonomous with plugin) for a device item. The first
    /// requirement necessary for the plugin manager to accomplish this feat
    /// is to have a list of drivers. It is the responsibility of the Plugin
    /// Manager to manage the list of drivers that exists on the system. In
    /// addition to this responsibility the plugin manager is also responsible
    /// for downloading drivers and installing those downloaded plugins into
    /// the same pool as the other plugin drivers. This object will not do
    /// these things directly, however. Instead it is responsible for
    /// delegating these tasks to other objects inside of this module.
    /// </remarks>
    public class PluginManager
    {
        /// <summary>
        /// Name of the self hash node.
        /// </summary>
        private const string SELF_HASH = "self-hash";

        /// <summary>
        /// Name of the name attribute.
        /// </summary>
        private const string NAME = "name";

        /// <summary>
        /// Number of padding characters.
        /// </summary>
        private const int NO_PADDING_CHARS = 3;

        /// <summary>
        /// Padding character.
        /// </summary>
        private const char ZeroPadding = '0';

        /// <summary>
        /// The Static Singleton instance of Plugin Manager
        /// </summary>
        private static PluginManager singlePluginManagerInstance;

        /// <summary>
        /// To Manage Download Thread
        /// </summary>
        private Dictionary<int, Thread> DownloadThreads;

        /// <summary>
        /// To Mange Download Threads
        /// </summary>
        private ArrayList PluginDownloadThreadList;

        /// <summary>
        /// Resolving Thread List
        /// </summary>
        private ArrayList PluginResolvingThreadList;

        /// <summary>
        /// LookUp Thread List
        /// </summary>
        private ArrayList PluginLookupThreadList;

        /// <summary>
        /// Import Export Threads List.
        /// </summary>
        private ArrayList PluginImportExportThreadList;

        /// <summary>
        /// Web Service Lookup Thread List.
        /// </summary>
        private ArrayList PluginWebServiceLookupThreadList;

        /// <summary>
        /// To Search Plugins
        /// </summary>
        private PluginList pluginList;

        /// <summary>
        /// Plugin List Folder.
        /// </summary>
        private string pluginListFolder;

        /// <summary>
        /// Temporary Folder for Plugin Downloading
        /// </summary>
        private string pluginDownloadTempFolder;

        /// <summary>
        /// Plugin List Xml config File.
        /// </summary>
        private string pluginListConfigXML;

        /// <summary>
        /// File name of Config Xml File.
        /// </summary>
        private string xmlConfigFile;

        /// <summary>
        /// Config file folder.
        /// </summary>
        private string configXmlFolder;

        /// <summary>
        /// Gets or sets Plugin List Folder.
        /// </summary>
        public string PluginListFolder
        {
            get
            {
                return this.pluginListFolder;
            }

            set
            {
                this.pluginListFolder = value;
            }
        }

        /// <summary>
        /// Gets or sets Temporary Plugin Download Folder.
        /// </summary>
        public string PluginDownloadTempFolder
        {
            get
            {
                return this.pluginDownloadTempFolder;
            }

            set
            {
                this.pluginDownloadTempFolder = value;
            }
        }

        /// <summary>
        /// Gets or sets Plugin List Xml Config Path.
        /// </summary>
        public string PluginListConfigXML
        {
            get
            {
                return this.pluginListConfigXML;
            }

            set
            {
                this.pluginListConfigXML = value;
            }
        }

        /// <summary>
        /// Gets or sets Plugin List Xml name.
        /// </summary>
        public string XmlConfigFile
        {
            get
            {
                return this.xmlConfigFile;
            }

            set
            {
                this.xmlConfigFile = value;
            }
        }

        /// <summary>
        /// Gets or sets Config XML Folder.
        /// </summary>
        public string ConfigXmlFolder
        {
            get
            {
                return this.configXmlFolder;
            }

            set
            {
                this.configXmlFolder = value;
            }
        }

        #region Class Methods

        /// <summary>
        /// To Get LocalPluginList.
        /// </summary>
        /// <returns>
        /// List of Scanner family.
        /// </returns>
        /// <remarks>
        /// This method returns list of scanner family.
        /// </remarks>
        public List<ScannerFamily> GetLocalPluginList()
        {
            try
            {
                return this.pluginList.GetLocalPluginList(this.PluginListConfigXML);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Get Local Plugin List by Model+Firmware.
        /// </summary>
        /// <param name="Model">
        /// Scanner Model.
        /// </param>
        /// <param name="Firmware">
        /// Scanner Firmware.
        /// </param>
        /// <returns>
        /// List of PlugIns.
        /// </returns>
        /// <remarks>
        /// This method returnes list of scanner plugins for the given model and firmware.
        /// </remarks>
        public List<ScannerPlugIn> GetLocalPluginListByModelFirmware(string Model, string Firmware)
        {
            try
            {
                return this.pluginList.GetLocalPluginListByModelFirmware(this.PluginListConfigXML, Model, Firmware);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Get Local Plugin List by Model.
        /// </summary>
        /// <param name="Model">
        /// Scanner Model.
        /// </param>
        /// <returns>
        /// List of PlugIns.
        /// </returns>
        public List<ScannerPlugIn> GetLocalPluginListByModel(string Model)
        {
            try
            {
                return this.pluginList.GetLocalPluginListByModel(this.PluginListConfigXML, Model);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Get Local Plugin list by Models.
        /// </summary>
        /// <param name="Model1">
        /// Model 1.
        /// </param>
        /// <param name="Model2">
        /// Model 2.
        /// </param>
        /// <returns>
        /// List of PlugIns.
        /// </returns>
        public List<ScannerPlugIn> GetLocalPluginListByModels(string Model1, string Model2)
        {
            try
            {
                return this.pluginList.GetLocalPluginListByModels(this.PluginListConfigXML, Model1, Model2);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Get LocalPluginList by Firmware.
        /// </summary>
        /// <param name="Firmware">
        /// The Firmware.
        /// </param>
        /// <returns>
        /// List of Plugins.
        /// </returns>
        /// <remarks>
        /// This method returnes list of plugin for given firmware.
        /// </remarks>
        public List<ScannerPlugIn> GetLocalPluginListByFirmware(string Firmware)
        {
            try
            {
                return this.pluginList.GetLocalPluginListByFirmware(this.PluginListConfigXML, Firmware);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Create a Scanner API for the Given plugin.
        /// </summary>
        /// <param name="pluginversion">
        /// Plugin version.
        /// </param>
        /// <returns>
        /// Scanner api.
        /// </returns>
        public Scanner GetScanner(ScannerPlugInVersion pluginversion)
        {
            try
            {
                PluginResolver resolver = new PluginResolver();

                return resolver.ReadPlugin(pluginversion);
            }
            catch (Exception e)
            {
                throw new PluginManagerException(
                    ExceptionType.GET_SCANNER_ERROR, PluginManagerResource.GET_SCANNER_ERROR, e);
            }
        }

        /// <summary>
        /// Fill Capabilities into given plugin version
        /// </summary>
        /// <param name="pluginversion">
        /// Scanner Plugin version
        /// </param>
        public void FillCapabilities(ScannerPlugInVersion pluginversion)
        {
            try
            {
                PluginResolver resolver = new PluginResolver();

                resolver.FillCapabilities(pluginversion);
            }
            catch (Exception e)
            {
                throw new PluginManagerException(
                    ExceptionType.GET_SCANNER_ERROR, PluginManagerResource.GET_SCANNER_ERROR, e);
            }
        }

        /// <summary>
        /// Import PlugIn to driver list.
        /// </summary>
        /// <param name="sourceZipFile">
        ///  The source zip file.
        /// </param>
        /// <param name="pluginName">
        /// The plugin name.
        /// </param>
        /// <returns>
        /// The bool.
        /// </returns>
        /// <remarks>
        /// This method imports given plugin zip file into driver list.
        /// </remarks>
        public bool ImportPlugin(string sourceZipFile, out string pluginName)
        {
            pluginName = "";

            string fileCheck    = string.Empty;
            string tempLocation = string.Empty;
            string pluginFolder = string.Empty;

            try
            {
                FileInfo pluginfileinfo = new FileInfo(sourceZipFile);

                string pluginZipFile = pluginfileinfo.Name;

                string[] data = new string[] { PluginManagerResource.ForwardSlash, PluginManagerResource.FULLSTOP };

                // Split only has to return at least two parts, because both are overwritten below
                // from FileInfo. A name with neither separator gives one part, and the next line
                // then throws. For example, "scan.v2.zip" gives a first part of "scan.v2".
                string[] zipFile = pluginZipFile.Split(data, 100, StringSplitOptions.None);

                zipFile[0] = pluginfileinfo.Name.Replace(pluginfileinfo.Extension, string.Empty);
                zipFile[1] = pluginfileinfo.Extension.Replace(PluginManagerResource.FULLSTOP, string.Empty);

                // Setup temporary location for unzipping
                DirectoryInfo di = new DirectoryInfo(this.PluginDownloadTempFolder);

                // The temp folder is emptied first so the extract and the revision folder start
                // clean.
                if (di.Exists)
                {
                    // Clear folder
                    foreach (FileInfo file in di.GetFiles())
                    {
                        // Read-only is cleared because deleting a read-only file throws.
                        file.IsReadOnly = false;

                        file.Delete();
                    }

                    foreach (DirectoryInfo dir in di.GetDirectories())
                    {
                        dir.Delete(true);
                    }
                }
                else
                {
                    di.Create();
                }

                // copy plugin zip file to temporary location
                File.Copy(
                    pluginfileinfo.FullName, this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + pluginZipFile);
                fileCheck = this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + pluginZipFile;

                FileInfo fileInfo = new FileInfo(fileCheck);
                // File.Copy keeps the source attributes. Clearing read-only here lets the finally
                // block delete the copy.
                fileInfo.IsReadOnly = false;

                // uncompress plugin zip file
                ZIPCompressionHandler.UncompressZIPPackage(
                    this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + pluginZipFile,
                    this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + zipFile[0],
                    true);
                // Recorded so the finally block can remove the extract folder.
                tempLocation = this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + zipFile[0];

                // create proper plugin folder
                string path = this.CreatePluginFolder(this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + zipFile[0]);
                // Recorded so the finally block removes the revision folder as well.
                pluginFolder = path;

                // Create plugin from whatever is in the temp folder.
                Plugin plugin = new Plugin(path);

                plugin.ZIPFile = this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + pluginZipFile;

                if (!plugin.IsValid)
                {
                    throw new PluginManagerException(
                        ExceptionType.PLUGIN_FILE_INVALID, PluginManagerResource.PLUGIN_FILE_INVALID);
                }

                // add plugin to plugin tree
                Plugin insertedPlugin = this.pluginList.PluginRoot.Insert(plugin);

                if (insertedPlugin.ScannerPlgFile != null)
                {
                    pluginName =
                        insertedPlugin.ScannerDefFile.PluginFileInfo.Name.Replace(
                            insertedPlugin.ScannerDefFile.PluginFileInfo.Extension, string.Empty);
                }
                else
                {
                    pluginName = string.Empty;
                }

                if (null != insertedPlugin)
                {
                    FileInfo pluginxml = new FileInfo(this.PluginListConfigXML);

                    // PluginListConfig needs an existing file with a root element, so a missing
                    // list is rebuilt from the plugin folders before the insert.
                    if (!pluginxml.Exists)
                    {
                        this.RefreshLocalPluginList();
                    }

                    PluginListConfig config = new PluginListConfig(this.PluginListConfigXML);

                    config.Insert(insertedPlugin);

                    // Added after config.Insert, which strips the old self-hash before saving.
                    Validater.AddSelfHash(this.PluginListConfigXML);

                    return Validater.CheckValidity(this.PluginListConfigXML);
                }
                else
                {
                    pluginName = pluginfileinfo.Name;
                    return false;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on both success and failure. It removes the copied zip, the extract folder
                // and the revision folder from the temp area when they exist.
                FileInfo fileInfo = new FileInfo(fileCheck);
                DirectoryInfo di = new DirectoryInfo(tempLocation);

                DirectoryInfo pluginFolderInfo = new DirectoryInfo(pluginFolder);

                if (fileInfo.Exists)
                {
                    fileInfo.IsReadOnly = false;
                    fileInfo.Delete();
                }

                if (di.Exists)
                {
                    di.Delete(true);
                }

                if (pluginFolderInfo.Exists)
                {
                    pluginFolderInfo.Delete(true);
                }
            }
        }

        /// <summary>
        /// Export Plugin to the destination
        /// </summary>
        /// <param name="scannerPluginVersion">
        ///  The Plugins to Export.
        /// </param>
        /// <param name="destinationFolder">
        /// Destination Folder.
        /// </param>
        /// <remarks>
        /// This method copies plugin zip file to given destination folder.
        /// </remarks>
        public void ExportPlugin(ScannerPlugInVersion scannerPluginVersion, string destinationFolder)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(destinationFolder);
                FileInfo fileInfo = new FileInfo(scannerPluginVersion.FilePaths[GlobalEnumerations.ScannerPluginFileTypes.PlugInZIPFile]);

                // CopyTo without overwrite throws when the destination already holds a file of
                // that name.
                fileInfo.CopyTo(destinationFolder + PluginManagerResource.ForwardSlash + fileInfo.Name);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Refresh LocalPluginList.
        /// </summary>
        /// <remarks>
        /// This method searches for plugin and creates a config xml file for quick reference.
        /// </remarks>
        public void RefreshLocalPluginList()
        {
            try
            {
                // Search deletes loose files and invalid family folders under the plugin root
                // before the list is rebuilt. This refresh therefore changes that folder as well
                // as the config file.
                this.pluginList.PluginRoot.Search();

                DirectoryInfo dInfo = new DirectoryInfo(this.ConfigXmlFolder);

                if (!dInfo.Exists)
                {
                    dInfo.Create();
                }

                // CreateConfigXMLFile replaces the existing file. AddSelfHash runs only after the
                // file is fully written. Every later write to the file must be followed by
                // AddSelfHash again, as ImportPlugin and DeletePlugin do.
                this.pluginList.PluginRoot.CreateConfigXMLFile(this.PluginListConfigXML);
                this.pluginList.PluginListConfigXmlPath = this.PluginListConfigXML;

                Validater.AddSelfHash(this.PluginListConfigXML);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// To Validate Plugin List.
        /// </summary>
        /// <returns>
        /// The Plugin list is valid or not.
        /// </returns>
        /// <remarks>
        /// This method is internal used to compare plugin config xml contents with actual plugin folder contents.
        /// </remarks>
        public bool ValidatePluginList()
        {
            try
            {
                XmlDocument savedListDoc = new XmlDocument();
                XmlDocument currentListDoc = new XmlDocument();
                savedListDoc.XmlResolver = null;
                currentListDoc.XmlResolver = null;

                // A saved list that fails its own check is reported invalid without rescanning.
                if (!Validater.CheckValidity(this.PluginListConfigXML))
                {
                    return false;
                }

                this.pluginList.PluginRoot.Search();
                // A fresh list is written, in the same form, to a temporary file beside the saved
                // one so the two can be compared.
                this.pluginList.PluginRoot.CreateConfigXMLFile(this.ConfigXmlFolder + PluginManagerResource.ForwardSlash + PluginManagerResource.tempconfigxml);
                Validater.AddSelfHash(this.ConfigXmlFolder + PluginManagerResource.ForwardSlash + PluginManagerResource.tempconfigxml);

                FileInfo fileInfo = new FileInfo(this.PluginListConfigXML);

                if (!fileInfo.Exists)
                {
                    return false;
                }

                savedListDoc.Load(this.PluginListConfigXML);
                currentListDoc.Load(this.ConfigXmlFolder + PluginManagerResource.ForwardSlash + PluginManagerResource.tempconfigxml);

                // Self-hash nodes differ between the two files, so they are removed before
                // comparing.
                foreach (XmlNode node in savedListDoc.DocumentElement.ChildNodes)
                {
                    if (PluginManager.SELF_HASH == node.LocalName)
                    {
                        savedListDoc.DocumentElement.RemoveChild(node);
                    }
                }

                foreach (XmlNode node in currentListDoc.DocumentElement.ChildNodes)
                {
                    if (PluginManager.SELF_HASH == node.LocalName)
                    {
                        currentListDoc.DocumentElement.RemoveChild(node);
                    }
                }

                // Each maps a family name to its sorted plugin names. Only the name attribute is
                // compared, so entries that differ only in build or revision count as equal.
                Dictionary<string, ArrayList> savedpluginlist = new Dictionary<string, ArrayList>();
                Dictionary<string, ArrayList> currentpluginlist = new Dictionary<string, ArrayList>();

                foreach (XmlNode familynode in savedListDoc.DocumentElement.ChildNodes)
                {
                    XmlAttributeCollection attribcol = familynode.Attributes;

                    foreach (XmlAttribute attrib in attribcol)
                    {
                        if (PluginManager.NAME == attrib.LocalName)
                        {
                            ArrayList plist = new ArrayList();

                            this.GetPluginList(familynode, plist);
                            // A family name that appears twice makes Add throw, which lands in the
                            // catch below.
                            savedpluginlist.Add(attrib.Value, plist);
                        }
                    }
                }

                foreach (XmlNode familynode in currentListDoc.DocumentElement.ChildNodes)
                {
                    XmlAttributeCollection attribcol = familynode.Attributes;

                    foreach (XmlAttribute attrib in attribcol)
                    {
                        if (PluginManager.NAME == attrib.LocalName)
                        {
                            ArrayList plist = new ArrayList();

                            this.GetPluginList(familynode, plist);
                            currentpluginlist.Add(attrib.Value, plist);
                        }
                    }
                }

                // File.Delete does nothing for a missing file in an existing folder, so the repeat
                // in the finally block does not fail on it.
                File.Delete(this.ConfigXmlFolder + PluginManagerResource.ForwardSlash + PluginManagerResource.tempconfigxml);

                if (savedpluginlist.Count != currentpluginlist.Count)
                {
                    return false;
                }

                foreach (string key in savedpluginlist.Keys)
                {
                    if (currentpluginlist.ContainsKey(key))
                    {
                        if (!this.ComparePluginLists(savedpluginlist[key], currentpluginlist[key]))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // Any failure while comparing rebuilds the list from disk. The list is then
                // reported valid if that rebuild works.
                try
                {
                    this.RefreshLocalPluginList();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            finally
            {
                // Clean up here
                File.Delete(this.ConfigXmlFolder + PluginManagerResource.ForwardSlash + PluginManagerResource.tempconfigxml);
            }

            return true;
        }

        /// <summary>
        /// To Delete PlugIns.
        /// </summary>
        /// <param name="pluginPath">plugin path</param>
        public bool DeletePlugin(string pluginPath)
        {
            try
            {
                Plugin plugin = new Plugin(pluginPath);

                this.pluginList.PluginRoot.Delete(plugin);
                // After the delete, the tree is rescanned and the config file rewritten, then
                // rehashed.
                this.pluginList.PluginRoot.Search();
                this.pluginList.PluginRoot.CreateConfigXMLFile(this.PluginListConfigXML);
                Validater.AddSelfHash(this.PluginListConfigXML);

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// To Get Plugin Manager Instance.
        /// </summary>
        /// <returns>
        /// The Plugin Manager instance.
        /// </returns>
        /// <remarks>
        /// This is Singleton instance exist of Plugin Manager.
        /// </remarks>
        public static PluginManager GetPluginManager(
            string pluginlistfolder, string plugintempfolder, string xmlpath)
        {
            // Only the first call creates the instance. Paths passed on later calls are ignored.
            if (PluginManager.singlePluginManagerInstance == null)
            {
                PluginManager.singlePluginManagerInstance = new PluginManager(
                    pluginlistfolder, plugintempfolder, xmlpath);
            }

            return PluginManager.singlePluginManagerInstance;
        }

        /// <summary>
        /// Gets pluginmanager instance.
        /// </summary>
        /// <returns>returns initialiased plugin manager</returns>
        public static PluginManager GetPluginManager()
        {
            // Throws until the three-argument overload has run once.
            if (PluginManager.singlePluginManagerInstance != null)
            {
                return PluginManager.singlePluginManagerInstance;
            }
            else
            {
                throw new PluginManagerException(ExceptionType.PLUGIN_MANAGER_NOT_INIT, PluginManagerResource.PLUGIN_MANAGER_NOT_INIT);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Prevents a default instance of the PluginManager class from being created.
        /// </summary>
        /// <param name="pluginlistfolder">
        /// The pluginlistfolder.
        /// </param>
        /// <param name="plugintempfolder">
        /// The plugintempfolder.
        /// </param>
        /// <param name="xmlConfigFolder">
        /// XML Config Folder.
        /// </param>
        private PluginManager(string pluginlistfolder, string plugintempfolder, string xmlConfigFolder)
        {
            this.PluginDownloadThreadList = new ArrayList();
            this.PluginResolvingThreadList = new ArrayList();
            this.PluginLookupThreadList = new ArrayList();
            this.PluginImportExportThreadList = new ArrayList();
            this.PluginWebServiceLookupThreadList = new ArrayList();
            this.DownloadThreads = new Dictionary<int, Thread>();

            this.pluginListFolder = pluginlistfolder;
            this.pluginDownloadTempFolder = plugintempfolder;
            // The third argument is a folder. The config path becomes that folder plus
            // ForwardSlash plus configxmlName.
            this.pluginListConfigXML = xmlConfigFolder;
            this.configXmlFolder = xmlConfigFolder;
            this.xmlConfigFile = PluginManagerResource.configxmlName;
            this.pluginListConfigXML += PluginManagerResource.ForwardSlash;
            this.pluginListConfigXML += PluginManagerResource.configxmlName;

            DirectoryInfo listDirInfo = new DirectoryInfo(this.PluginListFolder);

            if (!listDirInfo.Exists)
            {
                listDirInfo.Create();
            }

            this.pluginList = PluginList.GetPlugInList(this.PluginListFolder, this.PluginDownloadTempFolder);

            // A failed first refresh is swallowed so the manager is still created. ImportPlugin
            // rebuilds the config file later if it is missing.
            try
            {
                this.RefreshLocalPluginList();
            }
            catch
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get key.
        /// </summary>
        /// <returns>
        /// The System.Int32.
        /// </returns>
        private int GetKey()
        {
            return 0;
        }

        /// <summary>
        /// Releases Key.
        /// </summary>
        /// <param name="key">
        /// The key to release.
        /// </param>
        /// <returns>
        /// true if sucess; else false.
        /// </returns>
        private bool ReleaseKey(int key)
        {
            return false;
        }

        /// <summary>
        /// Create Plugin Folder.
        /// </summary>
        /// <param name="pluginunzipdir">
        /// The Plugin Unzip Directory.
        /// </param>
        /// <returns>
        /// Directory location.
        /// </returns>
        /// <remarks>
        /// This method is to create plugin folder from the given plugin zip folder.
        /// </remarks>
        private string CreatePluginFolder(string pluginunzipdir)
        {
            // Reads the metadata file from the extract, moves its top-level files into a temp
            // folder named after the padded revision, then deletes the extract. Subfolders of the
            // extract are not moved and are lost with it.
            Metadata metadata = new Metadata(
                pluginunzipdir + PluginManagerResource.ForwardSlash + PluginManagerResource.metadataxml);

            // Pads short revisions to three characters: "7" becomes "007", while "1234" is kept as
            // it is.
            string revisionFolder = metadata.Revision.PadLeft(PluginManager.NO_PADDING_CHARS, PluginManager.ZeroPadding);

            // The revision becomes a folder name under the temp folder. Empty names, ".", "..",
            // and names holding a directory separator or other invalid character are rejected.
            if (!PluginManager.IsSingleFolderName(revisionFolder))
            {
                throw new PluginManagerException(
                    ExceptionType.PLUGIN_FILE_INVALID, PluginManagerResource.PLUGIN_FILE_INVALID);
            }

            DirectoryInfo diPath = new DirectoryInfo(
                this.PluginDownloadTempFolder + PluginManagerResource.ForwardSlash + revisionFolder);
            diPath.Create();

            DirectoryInfo orig = new DirectoryInfo(pluginunzipdir);

            FileInfo[] files = orig.GetFiles();

            foreach (FileInfo filex in files)
            {
                filex.MoveTo(diPath.FullName + PluginManagerResource.ForwardSlash + filex.Name);
            }

            orig.Delete(true);

            return diPath.FullName;
        }

        /// <summary>
        /// Checks that a name denotes exactly one folder below its parent.
        /// </summary>
        /// <param name="name">The folder name.</param>
        /// <returns>True if the name is a single folder name; else false.</returns>
        private static bool IsSingleFolderName(string name)
        {
            // GetInvalidFileNameChars includes the directory separator, so a name that passes
            // holds no separator.
            return !string.IsNullOrEmpty(name)
                && name != "."
                && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// To Fill Plugin List.
        /// </summary>
        /// <param name="familynode">
        /// The family node.
        /// </param>
        /// <param name="pluginlist">
        /// The plugin list.
        /// </param>
        /// <remarks>
        /// This method populats the list of plugin for the given family node.
        /// </remarks>
        private void GetPluginList(XmlNode familynode, ArrayList pluginlist)
        {
            // Collects the name attribute of each child. Duplicates are kept.
            XmlNodeList productlist = familynode.ChildNodes;

            foreach (XmlNode product in productlist)
            {
                XmlAttributeCollection attribcol = product.Attributes;
                foreach (XmlAttribute attrib in attribcol)
                {
                    if (PluginManager.NAME == attrib.LocalName)
                    {
                        pluginlist.Add(attrib.Value);
                    }
                }
            }

            // Sorted so that two lists with the same names in a different document order compare
            // equal.
            pluginlist.Sort();
        }

        /// <summary>
        /// To Compare two plugin lists.
        /// </summary>
        /// <param name="savedlist">
        /// The savedlist.
        /// </param>
        /// <param name="currentlist">
        /// The currentlist.
        /// </param>
        /// <returns>
        /// The bool.
        /// </returns>
        /// <remarks>
        /// This method is to compare plugin list.
        /// </remarks>
        private bool ComparePluginLists(ArrayList savedlist, ArrayList currentlist)
        {
            if (savedlist.Count != currentlist.Count)
            {
                return false;
            }

            for (int i = 0; i < savedlist.Count; i++)
            {
                // Compares position by position with ordinal, case-sensitive string equality. Both
                // lists are sorted beforehand.
                if ((string)currentlist[i] != (string)savedlist[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The read parameters.
        /// </summary>
        /// <param name="groupList">
        /// The group list.
        /// </param>
        /// <returns>
        /// The System.Collections.Generic.List`1[T -> NGSolutionGlobals.ParameterItem].
        /// </returns>
        public List<ParameterItem> ReadParameters(XmlNodeList groupList)
        {
            PluginResolver resolver = new PluginResolver();
            return resolver.ReadParameters(groupList);
        }

        #endregion
    }

    /// <summary>
    /// Class For Event Arguments
    /// </summary>
    internal class PluginQueryStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the PluginQueryStartedEventArgs class
        /// </summary>
        public PluginQueryStartedEventArgs()
        {
        }
    }

    /// <summary>
    /// The Plugin Found Event Args.
    /// </summary>
    internal class PluginFoundEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PluginFoundEventArgs class.
        /// </summary>
        public PluginFoundEventArgs()
        {
        }
        #endregion
    }

    /// <summary>
    /// Class for PluginManager Exceptions
    /// </summary>
    public class PluginManagerException : Exception
    {
        /// <summary>
        /// Defines the exception id
        /// </summary>
        private ExceptionType id;

        /// <summary>
        /// Initializes a new instance of the PluginManagerException class
        /// </summary>
        public PluginManagerException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PluginManagerException class
        /// </summary>
        /// <param name="exceptionID">exception id</param>
        /// <param name="message">message</param>
        /// <param name="innerException">innerexception</param>
        public PluginManagerException(ExceptionType exceptionID, string message, Exception innerException)
            : base(message, innerException)
        {
            this.id = exceptionID;
        }

        /// <summary>
        /// Initializes a new instance of the PluginManagerException class
        /// </summary>
        /// <param name="exceptionID">exception id</param>
        /// <param name="message">mesage</param>
        public PluginManagerException(ExceptionType exceptionID, string message)
            : base(message)
        {
            this.id = exceptionID;
        }

        /// <summary>
        /// Initializes a new instance of the PluginManagerException class
        /// </summary>
        /// <param name="message">message</param>
        public PluginManagerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Gets the exception id
        /// </summary>
        public ExceptionType ID
        {
            get
            {
                // Left at the default ExceptionType value when the exception is built with the
                // message-only constructors.
                return id;
            }
        }
    }

    /// <summary>
    /// Class to handle RootCatalog. Provides functionality to initialize the Scanner List. Search specified
    /// directory to provide the Roots plugin list. Also provides Validation of the Scanner List.
    /// </summary>
    internal class PluginRootDirectory : PluginListDirectory
    {
        /// <summary>
        /// Directory Path for PluginRoot directory.
        /// </summary>
        private string pluginRootPath;

        /// <summary>
        /// To Singleton instance of Plugin root Class.
        /// </summary>
        private static PluginRootDirectory pluginrootinstance;

        /// <summary>
        /// Gets PluginRootDirectory Path.
        /// </summary>
        public string PluginRootPath
        {
            get
            {
                return this.pluginRootPath;
            }
        }

        #region Class methods

        /// <summary>
        /// To Initialise PluginList.
        /// </summary>
        internal void InitialisePluginList()
        {
            try
            {
                // Search errors are swallowed here. The list then holds whatever was added before
                // the failure.
                this.Search();
            }
            catch
            {
            }
        }

        /// <summary>
        /// To Search Plugin List.
        /// </summary>
        internal void Search()
        {
            try
            {
                // Clear the list as we're about to search for directories
                this.directoryList.Clear();

                // Immediate files in the directory will be invalid straight away.
                FileInfo[] fileinfo = this.DirInfo.GetFiles();

                // Loose files directly in the plugin root are deleted and logged in ErrorList.
                // Only folders count as families.
                foreach (FileInfo fileinfox in fileinfo)
                {
                    this.ErrorList.Add("In search file deleted" + fileinfox.FullName);
                    fileinfox.Delete();
                }

                DirectoryInfo[] dirinfo = this.DirInfo.GetDirectories();

                // Each subfolder is searched as a family. One that ends up invalid is deleted with
                // all its contents.
                foreach (DirectoryInfo dir in dirinfo)
                {
                    FamilyDirectory plugindir = new FamilyDirectory(this, dir.FullName);

                    if (null != plugindir)
                    {
                        plugindir.Search();
                    }

                    if (plugindir.IsValid)
                    {
                        this.directoryList.Add(plugindir);
                    }
                    else
                    {
                        dir.Delete(true);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// To Create a Config xml file.
        /// </summary>
        /// <param name="configxmlpath">
        /// The Config xml path.
        /// </param>
        /// <remarks>
        /// This method is to search the rootpath and create a config xml file for quick reference.
        /// </remarks>
        internal void CreateConfigXMLFile(string configxmlpath)
        {
            // The file is recreated empty first, so each family writes into a fresh plugin-list
            // root.
            PluginListConfig.Create(configxmlpath);
            PluginListConfig xmltree = new PluginListConfig(configxmlpath);

            foreach (FamilyDirectory family in this.directoryList)
            {
                family.CreateConfigXMLFile(xmltree);
            }
        }

        /// <summary>
        /// Verify Plugin list with config xml.
        /// </summary>
        /// <returns>
        /// True if it is valid else false.
        /// </returns>
        internal bool VerifyPluginListWithConfigXML()
        {
            string configXmlFilePath = string.Empty;

            this.CreateConfigXMLFile(configXmlFilePath);

            return false;
        }

        /// <summary>
        /// Insert plugins.
        /// </summary>
        /// <param name="plugin">
        /// The plugin to insert.
        /// </param>
        /// <returns>
        /// Inserted plugin.
        /// </returns>
        /// <remarks>
        /// This method inserts plugin into given location.
        /// </remarks>
        internal Plugin Insert(Plugin plugin)
        {
            foreach (FamilyDirectory product in this.directoryList)
            {
                // Family names match exactly and case-sensitively. An existing family takes the
                // plugin itself.
                if (product.Name.Equals(plugin.Metadata.Family))
                {
                    return product.Insert(plugin);
                }
            }

            string familyName = plugin.Metadata.Family;

            // The family name becomes a folder under the plugin root, so the same single-folder
            // rule as IsSingleFolderName applies.
            if (string.IsNullOrEmpty(familyName)
                || familyName == "."
                || familyName == ".."
                || familyName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new PluginManagerException(
                    ExceptionType.PLUGIN_FILE_INVALID, PluginManagerResource.PLUGIN_FILE_INVALID);
            }

            string familypath = this.PluginRootPath + PluginManagerResource.ForwardSlash
                                + familyName;
            DirectoryInfo dirs = new DirectoryInfo(familypath);

            // Create a new family folder if does not exist
            FamilyDirectory familyDir = new FamilyDirectory(this, dirs.FullName);
            if (null != familyDir)
            {
                Plugin updatedPlugin = familyDir.Insert(plugin);
                this.directoryList.Add(familyDir);
                return updatedPlugin;
            }
            else
            {
                dirs.Delete(true);
            }

            return null;
        }

        /// <summary>
        /// Delete Plugin
        /// </summary>
        /// <param name="plugin">
        /// The Plugin.
        /// </param>
        /// <returns>bool</returns>
        /// <remarks>
        /// Method to delete Given Plugin.
        /// </remarks>
        internal bool Delete(Plugin plugin)
        {
            foreach (FamilyDirectory product in this.directoryList)
            {
                if (product.Name.Equals(plugin.Metadata.Family))
                {
                    // Delete plugin delete the containing family tree if family has no plugins
                    if (product.Delete(plugin))
                    {
                        // DirectoryInfo.Delete without the recursive flag throws if any files
                        // remain in the family folder.
                        if (product.DirInfo.GetDirectories().Length == 0)
                        {
                            product.DirInfo.Delete();
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PluginRootDirectory class.
        /// </summary>
        /// <param name="pluginrootpath">
        /// Plugin Root Path.
        /// </param>
        /// <param name="plugintemp">
        /// Plugin Temp.
        /// </param>
        private PluginRootDirectory(string pluginrootpath, string plugintemp)
        {
            this.directoryType = PluginDirectoryType.Root;
            this.pluginRootPath = pluginrootpath;
            this.pluginTempDir = plugintemp;
            this.dirInfo = new DirectoryInfo(this.PluginRootPath);
            // Name is the last segment of the root path.
            this.name = this.dirInfo.Name;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Create a new PlugItemvRootDirectory object and assigns its SearchDir field the provided pluginRootPath.
        /// Builds the PlugitemvList
        /// </summary>
        /// <param name="pluginrootpath">
        /// Plugin Root Path.
        /// </param>
        /// <param name="plugintemp">
        /// Plugin Temp.
        /// </param>
        /// <returns>
        /// PluginRootDirectory instance.
        /// </returns>
        /// <remarks>
        /// Method to Create a PluginRoot Direcctory.
        /// </remarks>
        internal static PluginRootDirectory GetPluginRoot(string pluginrootpath, string plugintemp)
        {
            // The first call's paths win; later arguments are ignored. A failed initial search is
            // swallowed by InitialisePluginList, leaving an empty list.
            if (pluginrootinstance == null)
            {
                pluginrootinstance = new PluginRootDirectory(pluginrootpath, plugintemp);
                pluginrootinstance.InitialisePluginList();
            }

            return pluginrootinstance;
        }

        #endregion
    }

    /// <summary>
    /// To Read XML tags from XML files.
    /// </summary>
    /// <remarks>
    /// First usage - to Read Drivers Config xml files.
    /// </remarks>
    internal class PluginXMLReader
    {
        /// <summary>
        /// To Hold Plugin List Config XML path.
        /// </summary>
        private string pluginListConfigXML;

        /// <summary>
        /// The file stream text file reader.
        /// </summary>
        private StreamReader streamReader;

        /// <summary>
        /// The Xml Text Reader.
        /// </summary>
        private XmlTextReader xmlTextReader;

        /// <summary>
        /// Holds Xml file Path.
        /// </summary>
        private string xmlFilePath;

        #region Class Methods

        /// <summary>
        /// Gets or sets XmlFilePath.
        /// </summary>
        public string PluginListConfigXML
        {
            get
            {
                return this.pluginListConfigXML;
            }

            set
            {
                this.pluginListConfigXML = value;
            }
        }

        /// <summary>
        /// Gets or sets XmlFilePath.
        /// </summary>
        public string XmlFilePath
        {
            get
            {
                return this.xmlFilePath;
            }

            set
            {
                this.xmlFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets XMLReader.
        /// </summary>
        public XmlTextReader XMLReader
        {
            get
            {
                return this.xmlTextReader;
            }

            set
            {
                this.xmlTextReader = value;
            }
        }

        /// <summary>
        /// To Start Process XmlFile.
        /// </summary>
        /// <returns>
        /// True if operation is success else false.
        /// </returns>
        /// <remarks>
        /// This is the first method that needs to be called to read the Xml files.
        /// </remarks>
        internal bool StartProcessingXMLFile()
        {
            try
            {
                // StartProcessingXMLFile must run before ReadElement, and EndProcessingXMLFile
                // after it. End throws a wrapped exception if Start never ran.
                this.streamReader = new StreamReader(this.xmlFilePath);
                this.xmlTextReader = new XmlTextReader(this.streamReader);
                // Stops the reader from fetching external DTDs or entities.
                this.xmlTextReader.XmlResolver = null;

                if (this.xmlTextReader != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw new PluginManagerException(
                    ExceptionType.CANT_READ_XML, PluginManagerResource.CANT_READ_XML, e);
            }
        }

        /// <summary>
        /// To read Element from Xml with given tag name.
        /// </summary>
        /// <param name="name">
        /// Tag name.
        /// </param>
        /// <returns>
        /// Xml element value in InnerText for the given tag.
        /// </returns>
        internal string ReadElement(string name)
        {
            string elementValue = string.Empty;

            try
            {
                // The reader only moves forward, so each call starts where the last one stopped.
                // Names must be requested in document order, and an element already passed is not
                // found again.
                while (this.xmlTextReader.Read())
                {
                    if (this.xmlTextReader.NodeType == XmlNodeType.Element)
                    {
                        if (this.xmlTextReader.Name == name)
                        {
                            elementValue = this.xmlTextReader.ReadString();
                            break;
                        }
                    }
                }

                // Empty when the element was not found. The reader is then at the end of the file.
                return elementValue;
            }
            catch (Exception e)
            {
                throw new PluginManagerException(
                    ExceptionType.CANT_READ_XML, PluginManagerResource.CANT_READ_XML, e);
            }
        }

        /// <summary>
        /// To End Process Xml Files.
        /// </summary>
        /// <returns>
        /// True if operation is success else false.
        /// </returns>
        /// <remarks>
        /// This method is to be called once the reading operation is completed.
        /// </remarks>
        internal bool EndProcessingXMLFile()
        {
            try
            {
                // Both readers are closed, so a later ReadElement on this instance fails.
                this.streamReader.Close();
                this.xmlTextReader.Close();

                return true;
            }
            catch (Exception e)
            {
                throw new PluginManagerException(
                    ExceptionType.XML_FILE_ERROR, PluginManagerResource.CANT_READ_XML, e);
            }
        }

        #endregion

        #region Consctructor

        /// <summary>
        /// Initializes a new instance of the PluginXMLReader class.
        /// </summary>
        internal PluginXMLReader()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PluginXMLReader class.
        /// </summary>
        /// <param name="xmlfilepath">
        /// Xml file path.
        /// </param>
        internal PluginXMLReader(string xmlfilepath)
        {
            this.xmlFilePath = xmlfilepath;
        }
        #endregion
    }
}
