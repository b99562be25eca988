using System.IO;
using System;

namespace NGPluginManager
{
    /// <summary>
    /// Level 2 of the cache: one directory per model and release type, whose children are plugin
    /// directories.
    /// </summary>
    internal class ModelReleaseTypeDirectory : PluginListDirectory
    {
        private FamilyDirectory parent;

        private string family;
        /// <summary>
        /// Holds the family of the last valid plugin found by Search. It stays null until then.
        /// </summary>
        public string Family
        {
            get { return family; }
        }
        /// <summary>
        /// create a new PluginCache level 2 - Model_ReleaseType directory
        /// </summary>
        /// <param name="familyparent">family directory</param>
        /// <param name="dirctoryPath">Model_ReleaseType directory</param>
        internal ModelReleaseTypeDirectory(FamilyDirectory familyparent, string dirctoryPath)
        {
            this.directoryType = PluginDirectoryType.ModelReleaseType;
            this.parent = familyparent;
            this.pluginTempDir = this.parent.PluginTempDir;
            this.dirInfo = new DirectoryInfo(dirctoryPath);

            if (!DirInfo.Exists)
            {
                DirInfo.Create();
            }

            this.name = this.dirInfo.Name;
            this.directoryList = new PluginListDirectoryList();
            this.isValid = true;
        }

        /// <summary>
        /// Recursive search.
        /// </summary>
        internal void Search()
        {
            try
            {
                FileInfo[] files = DirInfo.GetFiles();
                DirectoryInfo[] dirs;

                // Loose files are removed. Only plugin subdirectories belong at this level.
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }

                dirs = DirInfo.GetDirectories();

                foreach (DirectoryInfo dir in dirs)
                {
                    Plugin plugin = new Plugin(this, dir.FullName);

                    // Invalid plugin directories are deleted recursively.
                    if (plugin.IsValid)
                    {
                        string plgDirName = plugin.Metadata.Family.ToUpper() + PluginManagerResource.Hyphen + plugin.Metadata.Name.ToUpper() + PluginManagerResource.Hyphen + plugin.Metadata.ReleaseType.Substring(0, 1).ToUpper();

                        directoryList.Add(plugin);
                        family = plugin.Metadata.Family;
                    }
                    else
                    {
                        dir.Delete(true);
                    }
                }

                dirs = DirInfo.GetDirectories();

                // Valid only if at least one plugin directory survived.
                if (dirs.Length != 0)
                    this.isValid = true;
                else
                    this.isValid = false;
            }

            catch
            {
                this.isValid = false;
                throw;
            }
        }

        /// <summary>
        /// Insert temp plugin to directory, 
        /// return the plugin object if success. 
        /// </summary>
        /// <param name="tempplugin">Name of the plugin file</param>
        /// <returns>Plugin if added successfully</returns>
        internal Plugin Insert(Plugin tempplugin)
        {
            // scanner name - release type - Rev
            string plgDirName = tempplugin.DirInfo.Name;

            // The target directory is named after the temp plugin's own directory.
            DirectoryInfo pluginDir = new DirectoryInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + plgDirName);

            if (!pluginDir.Exists)
            {
                pluginDir.Create();
            }
            else
            {
                //get the metadata information.
                Plugin plugininDirectory = new Plugin(pluginDir.FullName);

                // Builds are compared as integers, and a non-numeric or out-of-range Build throws
                // here. Example: existing "12" with new "13" replaces; a new "12" or lower throws
                // PLUGIN_ALREADY_EXISTS.
                int tempdirbuild = Int32.Parse(plugininDirectory.Metadata.Build);
                int newpluginbuild = Int32.Parse(tempplugin.Metadata.Build);

                if (newpluginbuild > tempdirbuild)
                {
                    // Replacing deletes the whole existing directory before the new files arrive.
                    pluginDir.Delete(true);
                    pluginDir.Create();
                }
                else
                {
                    throw new PluginManagerException(ExceptionType.PLUGIN_ALREADY_EXISTS, plugininDirectory.ScannerPlgFile.PluginFileInfo.Name.ToUpper().Replace(PluginManagerResource.SCNPLG, string.Empty));
                }
            }

            // move files from temp to plugin folder
            DirectoryInfo tempdir = new DirectoryInfo(tempplugin.DirInfo.FullName);

            FileInfo[] movefiles = tempdir.GetFiles();

            // Files are moved, not copied, which empties the temp directory.
            foreach (FileInfo file in movefiles)
            {
                //copy to new directory.
                file.MoveTo(pluginDir.FullName + PluginManagerResource.ForwardSlash + file.Name);
            }

            // A non-recursive delete requires the temp directory to be empty. Any remaining
            // subdirectory makes it throw.
            tempdir.Delete();

            //create scanplg file.
            FileInfo scanplgfile = new FileInfo(tempplugin.ZIPFile);

            if (scanplgfile.Exists)
            {
                // Cleared first so the moved package file can later be deleted or replaced.
                scanplgfile.IsReadOnly = false;
                // The package is renamed after the scanner definition file: "X.SCNDEF" becomes "X"
                // plus the SCNPLG resource.
                scanplgfile.MoveTo(pluginDir.FullName + PluginManagerResource.ForwardSlash + tempplugin.ScannerDefFile.PluginFileInfo.Name.ToUpper().Replace(".SCNDEF", string.Empty) + PluginManagerResource.SCNPLG);
            }

            //set it as added plugin
            Plugin plugin = new Plugin(pluginDir.FullName);

            {
                Plugin oldplugin=null;

                //remove any older entry with same name and keep latest build..
                foreach (Plugin p in directoryList)
                {
                    // Matches an entry with the same name and revision but a different build. Only
                    // the first match is removed from the list, and its directory is left on disk.
                    if ((p.Metadata.Name == plugin.Metadata.Name) && (p.Metadata.Revision == plugin.Metadata.Revision) && (p.Metadata.Build != plugin.Metadata.Build))
                    {
                        oldplugin = p;
                        break;
                    }
                }

                //If new plugin is a firmware update, delete the older version.
                if (oldplugin != null)
                {
                    directoryList.Remove(oldplugin);

                    //The old plugin will be cleaned up and deleted when repoconfigxml is finalised.
                }
       
                //Add the new one to the list of plugin dir list.
                directoryList.Add(plugin);

                return plugin;
            }
        }

        /// <summary>
        /// Always returns true. A missing directory throws rather than returning false.
        /// </summary>
        internal bool Delete(Plugin plugin)
        {
            plugin.DirInfo.Delete(true);
            return true;
        }

        internal void CreateConfigXML(PluginListConfig configxml)
        {
            foreach (Plugin p in directoryList)
            {
                configxml.Insert(p);
            }
        }
    }
}
