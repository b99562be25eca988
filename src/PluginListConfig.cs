/*
 * Keeps the plugin list as an XML document on disk, loaded once when the object is built and
 * rewritten after each successful insert. Insert has CreateXmlDoc deep-clone the loaded document
 * and append a new family element holding one fully described plugin element. If a family of the
 * same name already exists, that plugin is moved into it, replacing an entry with equal name and
 * revision. Otherwise the new family is kept as is. The clone is saved and only then becomes the
 * in-memory document, so a duplicate or an earlier exception leaves the loaded copy untouched.
 * Create writes a fresh, empty list file for this class to load.
 */
using System.IO;
using System.Xml;
using System.Linq;
using System.Security.Cryptography;
using System;
namespace NGPluginManager
{
    class PluginListConfig
    {
        /// <summary>
        /// Path of the list file; the constructor loads from it and every Save in Insert writes to
        /// it, so changing it redirects later saves.
        /// </summary>
        private string pluginListConfigXML;

        public string PluginListConfigXML
        {
            get { return this.pluginListConfigXML; }
            set { this.pluginListConfigXML = value; }
        }

        /// <summary>
        /// Set to true in the constructor whatever the file held; nothing in this class sets it to
        /// false.
        /// </summary>
        private bool isValid;

        public bool IsValid
        {
            get { return isValid; }
        }

        /// <summary>
        /// In-memory document that CreateXmlDoc clones for each insert; Insert replaces it with the
        /// saved clone on success.
        /// </summary>
        private XmlDocument configXML;

        internal PluginListConfig(string pluginlistconfigxml)
        {            
            this.pluginListConfigXML = pluginlistconfigxml;
            this.configXML = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            this.configXML.XmlResolver = null;
            FileInfo fileinfo = new FileInfo(this.PluginListConfigXML);
            // When the file is missing the document stays empty with no root element, so a later
            // Insert fails on DocumentElement and throws ERROR_UPDATING_CONFIGXML.
            if (fileinfo.Exists)
            {
                this.configXML.Load(this.PluginListConfigXML);                
            }
            this.isValid = true;            
        }

        /// <summary>
        /// Any existing file at the path is deleted and replaced, so all earlier entries are lost.
        /// </summary>
        internal static void Create(string pluginlistconfigxml)
        {
            FileInfo file = new FileInfo(pluginlistconfigxml);
            if (file.Exists) { file.Delete(); }
            // Close releases the handle opened by Create so that Save can open the same file for
            // writing.
            file.Create().Close();
            XmlDocument configXML = new XmlDocument();            
            XmlElement root = configXML.CreateElement("plugin-list");
            // With IsEmpty false the root is written with a separate end tag rather than as a
            // self-closing element.
            root.IsEmpty = false;
            configXML.AppendChild(root);            
            configXML.Save(pluginlistconfigxml);
        }

        /// <summary>
        /// Returns false without saving when the matching family already holds a plugin with the
        /// same name, build and revision; otherwise it saves and returns true. Any exception,
        /// including one caused by an existing plugin lacking a name, build or revision attribute,
        /// is rethrown as ERROR_UPDATING_CONFIGXML.
        /// </summary>
        internal bool Insert(Plugin plugin)
        {
            try
            {
                XmlDocument newPluginConfigXml = CreateXmlDoc(plugin);
                string family = plugin.Metadata.Family;
                string revision = plugin.Metadata.Revision;
                string build = plugin.Metadata.Build;
                string name = plugin.Metadata.Name;

                bool revisionsAreEqual = false;
                bool namesAreEqual = false;
                bool buildsAreEqual = false;

                // Live child list of the clone's root; its last entry is the family element that
                // CreateXmlDoc just appended.
                XmlNodeList allFamilyPluginsList = newPluginConfigXml.DocumentElement.ChildNodes;
                foreach (XmlNode node in allFamilyPluginsList)
                {
                    // Self-hash children of the root are dropped from the clone, so the file saved
                    // below no longer contains them.
                    if ("self-hash" == node.LocalName)
                        newPluginConfigXml.DocumentElement.RemoveChild(node);
                }
                foreach (XmlNode pluginList in allFamilyPluginsList)
                {

                    // Skips the freshly appended family, so the new plugin is compared only
                    // against families that were already in the list.
                    if (pluginList != newPluginConfigXml.DocumentElement.LastChild)
                    {                        
                        XmlAttributeCollection pluginListAttributes = pluginList.Attributes;
                        XmlNode pluginToReplace = null;

                        foreach (XmlAttribute attribute in pluginListAttributes)
                        {
                            // Names are compared ordinally and case-sensitively, and only the
                            // first family with a matching name is used, because this branch
                            // always returns.
                            if (attribute.LocalName == "name" && attribute.Value == family)
                            {
                                XmlNodeList currentPluginList = pluginList.ChildNodes;
                                foreach (XmlNode currentPlugin in currentPluginList)
                                {                                    
                                    // Example: an existing plugin with name A, build 2, revision 1
                                    // makes a new A/2/1 return false, a new A/3/1 replace it, and
                                    // a new A/2/2 sit beside it.
                                    revisionsAreEqual = currentPlugin.Attributes["revision"].InnerText == revision;
                                    namesAreEqual = currentPlugin.Attributes["name"].InnerText == name;                                    
                                    buildsAreEqual = currentPlugin.Attributes["build"].InnerText == build;
                                    if (buildsAreEqual)
                                    {
                                        if (revisionsAreEqual)
                                        {
                                            if (namesAreEqual)
                                            {
                                                return false;
                                            }                                            
                                        }
                                    }
                                    // Same name and revision with a different build marks the
                                    // entry for replacement; if several entries qualify, the last
                                    // one seen is replaced.
                                    if (namesAreEqual)
                                    {
                                        if (revisionsAreEqual)
                                        {
                                            pluginToReplace = currentPlugin;                                            
                                        }                                        
                                    }
                                    buildsAreEqual = false;
                                    revisionsAreEqual = false;
                                    namesAreEqual = false;                                    
                                }
                                if (pluginToReplace != null)
                                {                                    
                                    pluginList.RemoveChild(pluginToReplace);
                                }
                                    // AppendChild moves the new plugin element out of the
                                    // temporary family, which is then empty and removed. The
                                    // existing family gains the plugin, and no second family of
                                    // the same name is written.
                                    pluginList.AppendChild(newPluginConfigXml.DocumentElement.LastChild.LastChild);
                                    newPluginConfigXml.DocumentElement.RemoveChild(newPluginConfigXml.DocumentElement.LastChild);
                                    // The file is written before the in-memory document is
                                    // switched, so a failing Save leaves configXML as it was.
                                    newPluginConfigXml.Save(this.PluginListConfigXML);
                                    this.configXML = newPluginConfigXml;
                                    return true;                                
                            }
                        }
                    }
                }
                // No family of this name exists, so the new family element with its single plugin
                // stays at the end of the root.
                this.configXML = newPluginConfigXml;
                this.configXML.Save(this.PluginListConfigXML);
                return true;
            }
            catch (Exception ex)
            {
                throw new PluginManagerException(ExceptionType.ERROR_UPDATING_CONFIGXML, "Error updating configxml", ex);
            }
        }

        /// <summary>
        /// Works on a deep clone, so the loaded document is not changed here. Each LastChild chain
        /// reaches the node appended just before it. DocumentElement.LastChild is the new family,
        /// one more LastChild is its plugin element, and one more is the child element most
        /// recently added to that plugin, which then receives its text.
        /// </summary>
        private XmlDocument CreateXmlDoc(Plugin plugin)
        {
            
            XmlDocument newPluginConfigXml = (XmlDocument)this.configXML.Clone();

            XmlAttribute familyNameAttribute = newPluginConfigXml.CreateAttribute("name");
            familyNameAttribute.Value = plugin.Metadata.Family;

            XmlElement familyName = newPluginConfigXml.CreateElement("family");
            familyName.Attributes.Append(familyNameAttribute);

            newPluginConfigXml.DocumentElement.AppendChild(familyName);

            XmlAttribute attribute;
            // Name, build and revision are set as attributes because Insert matches on those;
            // build, name and revision are repeated below as child elements.
            XmlElement pluginElement = newPluginConfigXml.CreateElement("plugin");
            attribute = newPluginConfigXml.CreateAttribute("name");
            attribute.Value = plugin.Metadata.Name;
            pluginElement.Attributes.Append(attribute);
            attribute = newPluginConfigXml.CreateAttribute("build");
            attribute.Value = plugin.Metadata.Build;
            pluginElement.Attributes.Append(attribute);
            attribute = newPluginConfigXml.CreateAttribute("revision");
            attribute.Value = plugin.Metadata.Revision;
            pluginElement.Attributes.Append(attribute);
            newPluginConfigXml.DocumentElement.LastChild.AppendChild(pluginElement);            
            

            XmlElement build = newPluginConfigXml.CreateElement("build");
            XmlText buildText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Build);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(build);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(buildText);

            XmlElement metaReleaseType = newPluginConfigXml.CreateElement("release-type");
            XmlText releaseTypeText = newPluginConfigXml.CreateTextNode(plugin.Metadata.ReleaseType);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaReleaseType);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(releaseTypeText);

            XmlElement metaReleaseDate = newPluginConfigXml.CreateElement("release-date");
            XmlText releaseDateText = newPluginConfigXml.CreateTextNode(plugin.Metadata.ReleaseDate);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaReleaseDate);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(releaseDateText);

            XmlElement metaDescription = newPluginConfigXml.CreateElement("description");
            XmlText descriptionText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Description);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaDescription);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(descriptionText);

            XmlElement metaFamily = newPluginConfigXml.CreateElement("family");
            XmlText familyText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Family);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaFamily);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(familyText);

            XmlElement metaFirmware = newPluginConfigXml.CreateElement("firmware");
            XmlText firmwareText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Firmware);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaFirmware);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(firmwareText);

            XmlElement metaFirmwareNamingStyle = newPluginConfigXml.CreateElement("firmware-naming-style");
            XmlText firmwareNamingStyleText = newPluginConfigXml.CreateTextNode(plugin.Metadata.FirmwareNamingStyle);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaFirmwareNamingStyle);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(firmwareNamingStyleText);

            XmlElement metaName = newPluginConfigXml.CreateElement("name");
            XmlText nameText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Name);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaName);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(nameText);

            XmlElement metaRevision = newPluginConfigXml.CreateElement("revision");
            XmlText revisionText = newPluginConfigXml.CreateTextNode(plugin.Metadata.Revision);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaRevision);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(revisionText);

            XmlElement metaPluginSchemaVersion = newPluginConfigXml.CreateElement("plugin-schema-version");
            XmlText pluginSchemaVersionText = newPluginConfigXml.CreateTextNode(plugin.Metadata.PluginSchemaVersion);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaPluginSchemaVersion);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(pluginSchemaVersionText);

            XmlElement metaRSMVersion = newPluginConfigXml.CreateElement("rsm-version");
            XmlText rsmVersionText = newPluginConfigXml.CreateTextNode(plugin.Metadata.RsmVersion);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaRSMVersion);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(rsmVersionText);

            // The file-path elements are always created and stay empty when the plugin has no such
            // file object, so each plugin built here has the same set of children.
            XmlElement metaFilepath = newPluginConfigXml.CreateElement("metafilepath");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaFilepath);
            if (plugin.MetadataFile != null)
            {
                XmlText metaFilePathText = newPluginConfigXml.CreateTextNode(plugin.MetadataFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaFilePathText);
            }

            XmlElement metaScannerdef = newPluginConfigXml.CreateElement("scannerdef");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaScannerdef);
            if (plugin.ScannerDefFile != null)
            {
                XmlText metaScannerdefText = newPluginConfigXml.CreateTextNode(plugin.ScannerDefFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaScannerdefText);
            }

            XmlElement metaScannerplg = newPluginConfigXml.CreateElement("scannerplg");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaScannerplg);
            if (plugin.ScannerPlgFile != null)
            {
                XmlText metaScannerplgText = newPluginConfigXml.CreateTextNode(plugin.ScannerPlgFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaScannerplgText);
            }

            XmlElement metaImage = newPluginConfigXml.CreateElement("scannerimage");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaImage);
            if (plugin.ImageFile != null)
            {
                XmlText metaImageText = newPluginConfigXml.CreateTextNode(plugin.ImageFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaImageText);
            }

            XmlElement metaFirmwarefile = newPluginConfigXml.CreateElement("firmwarefile");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaFirmwarefile);
            if (plugin.FirmwareFile != null)
            {
                XmlText metaFirmwarefileText = newPluginConfigXml.CreateTextNode(plugin.FirmwareFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaFirmwarefileText);
            }

            XmlElement metaRelnotes = newPluginConfigXml.CreateElement("releasenotes");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(metaRelnotes);
            if (plugin.ReleaseNotesFile != null)
            {
                XmlText metaRelnotesText = newPluginConfigXml.CreateTextNode(plugin.ReleaseNotesFile.PluginFileInfo.FullName);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(metaRelnotesText);
            }



            XmlElement supportedModels = newPluginConfigXml.CreateElement("models");
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(supportedModels);
            // Each model becomes a model element inside models; the four-step chain reaches the
            // model element appended just before it.
            foreach (string model in plugin.Metadata.Models)
            {
                XmlElement supportedModel = newPluginConfigXml.CreateElement("model");
                XmlText supportedModelText = newPluginConfigXml.CreateTextNode(model);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(supportedModel);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.LastChild.AppendChild(supportedModelText);
            }

            // The combined-firmware element carries its name in an attribute. Because it is
            // appended last, the component loop below reaches it as the parent with three
            // LastChild steps.
            XmlElement combinedFirmwareFile = newPluginConfigXml.CreateElement(PluginManagerResource.combinedfirmware);
            XmlAttribute combinedFirmwareFileName = newPluginConfigXml.CreateAttribute(PluginManagerResource.combinedfirmwarename);
            combinedFirmwareFileName.Value = plugin.Metadata.CombinedFirmware;
            combinedFirmwareFile.Attributes.Append(combinedFirmwareFileName);
            newPluginConfigXml.DocumentElement.LastChild.LastChild.AppendChild(combinedFirmwareFile);

            // Adds one component element per FirmwareComponents entry, with the entry's key as its
            // name attribute and its value as text, in the order ElementAt yields them.
            for (int index = 0; index < plugin.Metadata.FirmwareComponents.Count; index++)
            {
                XmlElement firmwarefile = newPluginConfigXml.CreateElement(PluginManagerResource.component);
                XmlAttribute firmwarename = newPluginConfigXml.CreateAttribute(PluginManagerResource.componentname);
                firmwarename.Value = plugin.Metadata.FirmwareComponents.ElementAt(index).Key;
                firmwarefile.Attributes.Append(firmwarename);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.AppendChild(firmwarefile);
                XmlText firmwarefilePath = newPluginConfigXml.CreateTextNode(plugin.Metadata.FirmwareComponents.ElementAt(index).Value);
                newPluginConfigXml.DocumentElement.LastChild.LastChild.LastChild.LastChild.AppendChild(firmwarefilePath);
            }



            return newPluginConfigXml;
        }
    }
}
