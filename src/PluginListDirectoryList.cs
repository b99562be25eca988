/*
 * An ArrayList of plugin directory entries, tagged with the directory type the list stands for.
 * Add admits only four entry types. Insert first offers the metadata to each PluginListDirectory
 * held; in the model/release-type case it may then create a directory itself when the list's own
 * type matches.
 */
using System;
using System.Collections;
using System.IO;

namespace NGPluginManager
{    
    class PluginListDirectoryList : ArrayList
    {
        private PluginDirectoryType directoryListType = PluginDirectoryType.NotAssigned;
        internal PluginDirectoryType DirectoryListType
        {
            get { return directoryListType; }
            set { directoryListType = value; }
        }

        public override int Add(object value)
        {
            // Types are checked by simple name only, so the namespace is ignored and a derived
            // class with another name is rejected; a null value throws from GetType.
            if (value.GetType().Name.Equals("PluginListDirectory") || 
                value.GetType().Name.Equals("Plugin") || 
                value.GetType().Name.Equals("FamilyDirectory") ||
                value.GetType().Name.Equals("ModelReleaseTypeDirectory"))
            {
                return base.Add(value);
            }
            else
            {
                throw (new PluginManagerException("Invalid Type"));
            }
        }

        internal bool Insert(Metadata metadata, PluginDirectoryType type)
        {
            foreach (PluginListDirectory plugindir in this)
            {
                if (plugindir.Insert(metadata, type))
                {
                    return true;
                }                
            }

            if (type == PluginDirectoryType.Family)
            {
                string baseDir = metadata.Family;
                
            }

            else if (type == PluginDirectoryType.ModelReleaseType)
            {
                string baseDir = metadata.Family;

                // Example: family X with release type S gives XCOMMON MODELS -S, joined with no
                // separator; other release types use the first model alone. The Family case above
                // computes a name but still returns false.
                if(metadata.ReleaseType.Equals("S"))
                {
                    baseDir += "COMMON MODELS -S";
                }
                else
                {
                    baseDir = (string)metadata.Models[0];
                }

                if(directoryListType == type)
                {
                    // A relative path is resolved against the current working directory;
                    // CreateDirectory throws on failure rather than returning null.
                    DirectoryInfo dir = Directory.CreateDirectory(baseDir);
                    if (dir != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
