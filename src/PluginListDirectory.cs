/*
 * Base for every cache level, holding the folder, name, level type, child list, validity and temp
 * path that the subclasses fill in. Insert routes a metadata record down the levels by matching a
 * computed value against each level's name, and at the plugin level moves the temp folder into
 * place.
 */
using System.IO;
using System.Collections;
using System;

namespace NGPluginManager
{
    /// <summary>
    /// Provides functionality to create new plugin cache directory or open an existing plugin cache.
    /// </summary>
    internal abstract class PluginListDirectory
    {
        protected DirectoryInfo dirInfo;
        public DirectoryInfo DirInfo
        {
            get { return dirInfo; }
            set { dirInfo = value; }
        }

        protected string name;
        protected PluginDirectoryType directoryType;
        /// <summary>
        /// Starts as an empty list; FamilyDirectory and ModelReleaseTypeDirectory assign a fresh
        /// one again in their constructors.
        /// </summary>
        protected PluginListDirectoryList directoryList = new PluginListDirectoryList();
        public string Name
        {
            get { return name; }
        }

        protected ArrayList ErrorList = new ArrayList();
        public PluginListDirectoryList DirectoryList
        {
            get { return this.directoryList; }
        }

        protected bool isValid;
        public bool IsValid
        {
            get { return this.isValid; }
        }

        public PluginDirectoryType DirectoryType
        {
            get { return this.directoryType; }
        }

        protected string pluginTempDir;
        public string PluginTempDir
        {
            get { return this.pluginTempDir; }
            set { this.pluginTempDir = value; }
        }

        internal PluginListDirectory() { }
        internal PluginListDirectory(string s) { }
        internal PluginListDirectory(PluginListDirectory parent, string s) {}

        internal bool Insert(Metadata metadata, PluginDirectoryType type)
        {
            if (this.directoryType == PluginDirectoryType.Plugin)
            {
                // The destination is a sibling of this folder named by the build; e.g. for folder
                // Cache/F/A and build 12 the temp folder moves to Cache/F/12. Directory.Move
                // throws if that path already exists.
                DirectoryInfo dirInfo = new DirectoryInfo(Path.Combine(this.dirInfo.Parent.FullName, metadata.Build));
                Directory.Move(pluginTempDir, dirInfo.FullName);
                return true;
            }
            else
            {
                PluginDirectoryType subtype;
                string val;

                // The family level matches on the family; the model level matches on family plus
                // COMMONMODLESS for a STANDARD release and on the first model otherwise, so an
                // empty model list throws; any other type returns false.
                if (type == PluginDirectoryType.Family)
                {
                    subtype = PluginDirectoryType.ModelReleaseType;
                    val = metadata.Family;
                }
                else if (type == PluginDirectoryType.ModelReleaseType)
                {
                    subtype = PluginDirectoryType.Plugin;
                    val = metadata.Family;

                    if (metadata.ReleaseType.ToUpper().Equals(PluginManagerResource.STANDARD))
                    {
                        val += PluginManagerResource.COMMONMODLESS;
                    }
                    else
                    {
                        //only first model in the list is used for connectivity rightnow.
                        val = (String)metadata.Models[0];
                    }
                }
                else
                    return false;

                // Recurses only when this level's type equals the requested one and val equals its
                // name exactly, case included.
                if ((directoryType == type) && (val.Equals(name)))
                    return directoryList.Insert(metadata, subtype);
                else
                    return false;
            }
            
        }
    }
}
