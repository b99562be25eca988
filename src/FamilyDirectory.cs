/*
 * Keeps one family folder of the plugin cache in step with disk. Search deletes loose files,
 * builds a ModelReleaseTypeDirectory per subfolder, keeps those that are valid and belong to this
 * family, and deletes the rest. Insert and Delete find the child whose name matches a key built
 * from the plugin's family, name and release type, and Insert creates that child when none
 * matches. CreateConfigXMLFile passes every kept plugin to the config writer through the children.
 */
using System.IO;

namespace NGPluginManager
{
    internal class FamilyDirectory : PluginListDirectory
    {
        PluginRootDirectory parent;

        /// <summary>
        /// create a new PluginCache level 1- family directtory
        /// </summary>
        /// <param name="rootparent">Root directory</param>
        /// <param name="dirctoryPath">family directory</param>
        internal FamilyDirectory(PluginRootDirectory rootparent, string dirctoryPath)
        {
            this.directoryType = PluginDirectoryType.Family;
            this.parent = rootparent;
            this.pluginTempDir = parent.PluginTempDir;
            this.dirInfo = new DirectoryInfo(dirctoryPath);

            // Creating an absent folder here lets Search list it without a not-found error.
            if (!this.DirInfo.Exists)
            {
                this.DirInfo.Create();
            }

            this.directoryList = new PluginListDirectoryList();
            this.name = this.dirInfo.Name;
            this.isValid = true;
        }
        
        /// <summary>
        /// Based of PluginType and parentTemp dir, search all files.
        /// </summary>
        internal void Search()
        {
            try
            {
                // Loose files in a family folder are deleted; only subfolders count.
                FileInfo[] files = DirInfo.GetFiles();
                DirectoryInfo[] dirs;

                foreach (FileInfo file in files)
                {
                    file.Delete();
                }

                dirs = DirInfo.GetDirectories();

                foreach (DirectoryInfo dir in dirs)
                {
                    ModelReleaseTypeDirectory modelReleaseTypeDir = new ModelReleaseTypeDirectory(this, dir.FullName);
                    
                    modelReleaseTypeDir.Search();

                    // A valid child is kept only if its Family, taken from its last valid plugin,
                    // equals this folder's name exactly, case included; e.g. folder ABC holding
                    // plugins of family Abc is deleted with everything under it.
                    if (modelReleaseTypeDir.IsValid)
                    {
                        // validate that the Model Release Type folder is in right Family.
                        if (this.Name.Equals(modelReleaseTypeDir.Family))
                            this.directoryList.Add(modelReleaseTypeDir);
                        //self correcting
                        else
                        {
                            dir.Delete(true);
                        }
                    }
                    else
                        dir.Delete(true);
                }

                dirs = this.DirInfo.GetDirectories();
                // Subfolders are listed again after the deletions, so the family is valid only if
                // at least one child folder survived.
                this.isValid = !(dirs.Length == 0);
            }

            catch
            {
                this.isValid = false;
                // Any error marks the family invalid and is rethrown as is; deletions already made
                // stay done.
                throw;
            }
        }

        internal Plugin Insert(Plugin plugin)
        {
            // Child key: family, Hyphen, name, Hyphen, first letter of the release type, all
            // uppercased; e.g. Abc, x1 and standard give ABC, X1 and S joined by Hyphen. An empty
            // ReleaseType makes Substring throw.
            string plgDirName =
                plugin.Metadata.Family.ToUpper() + PluginManagerResource.Hyphen +
                plugin.Metadata.Name.ToUpper() + PluginManagerResource.Hyphen +
                plugin.Metadata.ReleaseType.Substring(0, 1).ToUpper();

            foreach (ModelReleaseTypeDirectory modelReleaseTypeDir in directoryList)
            {
                if (modelReleaseTypeDir.Name.ToUpper() == plgDirName.ToUpper())
                {
                    return modelReleaseTypeDir.Insert(plugin);
                }
            }

            //create new plg dir...
            DirectoryInfo modelReleaseTypeDirInfo = new DirectoryInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + plgDirName);

            ModelReleaseTypeDirectory newModelReleaseTypeDir = new ModelReleaseTypeDirectory(this, modelReleaseTypeDirInfo.FullName);

            if (newModelReleaseTypeDir != null)
            {
                // The child joins the list only after its Insert returns; if Insert throws, the
                // new folder stays on disk but unlisted.
                Plugin plg = newModelReleaseTypeDir.Insert(plugin);

                //if valid assign to child list.
                this.directoryList.Add(newModelReleaseTypeDir);

                return plg;
            }
            else
            {
                modelReleaseTypeDirInfo.Delete(true);

                return null;
            }

            
        }

        internal bool Delete(Plugin plugin)
        {
            string plgDirName =
                 plugin.Metadata.Family.ToUpper() + PluginManagerResource.Hyphen +
                 plugin.Metadata.Name.ToUpper() + PluginManagerResource.Hyphen +
                 plugin.Metadata.ReleaseType.Substring(0, 1).ToUpper();

            foreach (ModelReleaseTypeDirectory modelReleaseTypeDir in directoryList)
            {
                if (modelReleaseTypeDir.Name.ToUpper() == plgDirName.ToUpper())
                {
                    // The child's Delete removes the plugin folder recursively and reports true;
                    // an emptied child folder is then removed, and no matching child gives false.
                    if (modelReleaseTypeDir.Delete(plugin))
                    {
                        //if modelReleaseTypeDir is empty delete it.
                        if (modelReleaseTypeDir.DirInfo.GetDirectories().Length == 0)
                            modelReleaseTypeDir.DirInfo.Delete();

                        return true;
                    }
                    else
                        return false;
                }
            }

            return false;
        }

        internal void CreateConfigXMLFile(PluginListConfig configxml)
        {
            foreach (ModelReleaseTypeDirectory modelReleaseTypeDir in directoryList)
            {
                modelReleaseTypeDir.CreateConfigXML(configxml);
            }
        }
    }
}
