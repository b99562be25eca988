/*
 * Checks one plugin folder against its metadata file and records which of its files are present
 * and valid. Both constructors set the folder and temp path and call Initialise, which stores the
 * result of Search as the validity flag; the parent form serves cache scans, the single-path form
 * a folder read on its own, such as a temp copy or a freshly filled plugin folder. Search requires
 * a valid metadata file, then checks each file the metadata lists in a fixed order, stopping at
 * the first one that is absent or fails its check, and finally deletes any subfolders.
 */
using System.IO;
using System;

namespace NGPluginManager
{
    /// <summary>
    /// Provides api to insert or remove plugin.
    /// </summary>
    internal class Plugin : PluginListDirectory
    {
        private const string SCNDEF = "SCNDEF";
        private const string SCNPLG = "SCNPLG";
        private const string PNG = "PNG";
        private const string DAT = "DAT";
        private const string TXT = "TXT";
        /// <summary>
        /// Null when Search found no valid metadata file; it is set before any other file is
        /// checked.
        /// </summary>
        private Metadata metadata;
        public Metadata Metadata
        {
            get { return metadata; }
        }

        /// <summary>
        /// Path of the plugin package file; ModelReleaseTypeDirectory.Insert moves that file into
        /// the plugin folder, renamed after the scanner definition file.
        /// </summary>
        private string zipFile;
        public string ZIPFile
        {
            get { return zipFile; }
            set { this.zipFile = value; }
        }

        /// <summary>
        /// Null when the plugin is built from a bare path.
        /// </summary>
        private ModelReleaseTypeDirectory parent;
        
        private PluginFile metadataFile;
        /// <summary>
        /// Each is...File flag is set only after its file passed its check, and Add tests the flag
        /// before touching the matching file field, which may be null.
        /// </summary>
        private bool isMetadataFile = false;
        public PluginFile MetadataFile
        {
            get { return metadataFile; }
        }

        private PluginFile scannerDefFile;
        private bool isScannerDefFile = false;
        public PluginFile ScannerDefFile
        {
            get { return scannerDefFile; }
        }

        private PluginFile scannerPlgFile;
        private bool isScannerPlgFile = false;
        public PluginFile ScannerPlgFile
        {
            get { return scannerPlgFile; }
        }

        private PluginFile firmwareFile;
        private bool isFirmwareFile= false;
        public PluginFile FirmwareFile
        {
            get { return firmwareFile; }
        }

        private PluginFile imageFile;
        private bool isImageFile= false;
        public PluginFile ImageFile
        {
            get { return imageFile; }
        }
        
        private PluginFile releaseNotesFile;
        private bool isReleaseNotesFile= false;
        public PluginFile ReleaseNotesFile
        {
            get { return releaseNotesFile; }
        }

        /// <summary>
        /// create a new PluginCache level 4 - plugin (contains all the plgfiles - metadaata, scnDef, Firmware, release notes, image etc)
        /// </summary>
        /// <param name="modelreleasetypeparent">parent directory</param>
        /// <param name="dirctoryPath">plugin file path</param>
        internal Plugin(ModelReleaseTypeDirectory modelreleasetypeparent, string dirctoryPath)
        {
            this.directoryType = PluginDirectoryType.Plugin;
            this.parent = modelreleasetypeparent;
            this.dirInfo = new DirectoryInfo(dirctoryPath);
            // Inherits the temp path of its ModelReleaseTypeDirectory.
            this.pluginTempDir = parent.PluginTempDir;
            this.name = dirInfo.Name;

            Initialise();
        }

        /// <summary>
        /// To read the plugin from temp directory.
        /// Create a new PluginCache level 4 - plugin (contains all the plgfiles - metadaata, scnDef, Firmware, release notes, image etc)
        /// </summary>
        /// <param name="dirctoryPath">temp directory</param>
        internal Plugin(string dirctoryPath)
        {
            this.directoryType = PluginDirectoryType.Plugin;
            this.parent = null;
            this.dirInfo = new DirectoryInfo(dirctoryPath);
            // The folder itself serves as the temp path; PluginListDirectory.Insert moves
            // pluginTempDir when the plugin is placed.
            this.pluginTempDir = dirctoryPath;
            this.name = dirInfo.Name;

            Initialise();
        }

        private void Initialise()
        {
            // Search's return value overrides the isValid assignments Search makes on its failure
            // paths.
            this.isValid = Search();
        }

        /// <summary>
        /// Search for metadata.xml, scannerdef.scndef, firmware, image file, release notes and scanner defination file within the plugin.
        /// </summary>
        /// <returns>true if found, false otherwise.</returns>
        private bool Search()
        {
            FileInfo[] files = DirInfo.GetFiles();
            
            //metadata.xml
            //check the metadata.xml file. (Mandatory)
            foreach (FileInfo file in files)
            {
                //get metadata.xml
                if (file.Name.ToUpper() == PluginManagerResource.metadataxml && !this.isMetadataFile)
                {
                    // Only the first file whose uppercased name equals metadataxml is used; its
                    // validity comes from Validater.CheckValidity, and the Metadata constructor
                    // may throw PluginManagerException, which then leaves this constructor.
                    this.metadataFile = new MetadataPluginFile(file);

                    //check first if it has metadata.xml file.
                    //also read and check if it has valid files inside.
                    if (this.metadataFile.IsValid)
                    {
                        this.isMetadataFile = true;
                        this.metadata = new Metadata(file.FullName);
                    }
                    else
                    {
                        this.metadataFile = null;
                        // An invalid metadata file ends the scan at once with the plugin invalid.
                        return false;
                    }
                }

                // Any file whose uppercased extension equals SCNPLG is recorded with no further
                // check; with several, the last one listed wins.
                if (file.Extension.ToUpper() == PluginManagerResource.SCNPLG)
                {
                    this.scannerPlgFile = new ScannerPlgPluginFile(file);
                    this.isScannerPlgFile = true;
                }
            }

            // No metadata file means no plugin.
            if (!this.isMetadataFile)
                return false;

            //get firmware file.
            //read metadta and set it.
            if (metadata.IsFirmwareFile)
            {
                // Listed files are checked in the order firmware, picture, scanner definition,
                // release notes, and the first one absent or invalid stops Search; e.g. an absent
                // firmware file leaves the picture unchecked. Each metadata name is trimmed and
                // appended to the folder path after ForwardSlash.
                FileInfo firmwarefile = new FileInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + this.Metadata.FirmwareFileName.Trim());

                if (firmwarefile.Exists)
                {
                    // The file's MD5 string must equal the metadata hash exactly, case included.
                    this.firmwareFile = new FirmwarePluginFile(firmwarefile, this.Metadata.FirmwareFileHash);

                    if (this.firmwareFile.IsValid)
                    {
                        this.isFirmwareFile = true;
                    }
                    else
                    {
                        this.isValid=false;
                        this.firmwareFile = null;
                        return false;
                    }
                }
                else
                {
                    this.isValid = false;
                    return false;
                }
            }

            //get image file.
            //read metadta and set it.
            if (metadata.IsPictureFile)
            {
                FileInfo imagefile = new FileInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + this.Metadata.PictureFileName.Trim());

                if (imagefile.Exists)
                {
                    this.imageFile = new ImagePluginFile(imagefile, this.Metadata.PictureFileHash);

                    if (this.imageFile.IsValid)
                    {
                        this.isImageFile = true;
                    }
                    else
                    {
                        //delete the faulty entry.
                        this.isValid = false;
                        this.imageFile = null;
                        return false;
                    }
                }
                else
                {
                    this.isValid = false;
                    return false;
                }
            }

            //get scannerdef file.
            //read metadta and set it.
            if(metadata.IsScannerDefFile)
            {
                FileInfo scdefile = new FileInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + this.Metadata.ScannerDefFileName.Trim());

                if (scdefile.Exists)
                {
                    // Validity of the scanner definition comes from ScannerDefPluginFile, not from
                    // a metadata hash.
                    this.scannerDefFile=new ScannerDefPluginFile(scdefile);

                    if (this.scannerDefFile.IsValid)
                    {
                        this.isScannerDefFile = true;
                    }
                    else
                    {
                        //delete the faulty entry.
                        this.isValid = false;
                        this.scannerDefFile = null;
                        return false;
                    }
                }
                else
                {
                    this.isValid = false;
                    return false;
                }

            }

            //get release notes file.
            //read metadta and set it.
            if (metadata.IsReleaseNotesFile)
            {
                FileInfo releaseNoteFile = new FileInfo(this.DirInfo.FullName + PluginManagerResource.ForwardSlash + this.Metadata.ReleaseNotesFileName.Trim());

                if (releaseNoteFile.Exists)
                {
                    // ReleaseNotesPluginFile always reports valid, so only an absent file fails
                    // here.
                    this.releaseNotesFile =new ReleaseNotesPluginFile(releaseNoteFile);

                    if (this.releaseNotesFile.IsValid)
                    {
                        this.isReleaseNotesFile = true;
                    }
                    else
                    {
                        //delete the faulty entry.
                        this.isValid = false;
                        this.releaseNotesFile = null;
                        return false;
                    }
                }
                else
                {
                    this.isValid = false;
                    return false;
                }
            }

            // Files are listed again and each is passed to Add, which only compares names and
            // changes nothing.
            files = DirInfo.GetFiles();

            foreach (FileInfo file in files)
            {
                this.Add(file);
            }


           // Every subfolder is deleted recursively, so a valid plugin folder holds only files.
           DirectoryInfo[] dirs = this.DirInfo.GetDirectories();

           if (dirs.Length != 0)
           {
               foreach (DirectoryInfo dir in dirs)
               {
                   dir.Delete(true);
               }
           }

            // Reached only when every listed file exists and passed its check.
            return true;
        }

        /// <summary>
        /// Validate the plgFile before adding it to the plugin dir.
        /// </summary>
        /// <param name="fileInfo"></param>
        public bool Add(FileInfo fileInfo)
        {
            // Compares the name, ignoring case, with each recognised file in the order firmware,
            // image, metadata, release notes, scanner definition, package, and returns true at the
            // first match; e.g. readme.txt matches release notes named README.TXT. Unrecognised
            // names, and files whose flag is unset, give false.
            if (this.isFirmwareFile)
            {
                if (fileInfo.Name.ToUpper() == this.FirmwareFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            } 
            if (this.isImageFile)
            {
                if (fileInfo.Name.ToUpper() == this.ImageFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            } 
            if (this.isMetadataFile)
            {
                if (fileInfo.Name.ToUpper() == this.MetadataFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            } 
            if (this.isReleaseNotesFile)
            {
                if (fileInfo.Name.ToUpper() == this.ReleaseNotesFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            } 
            if (this.isScannerDefFile)
            {
                if (fileInfo.Name.ToUpper() == this.ScannerDefFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            }
            if (this.isScannerPlgFile)
            {
                if (fileInfo.Name.ToUpper() == this.ScannerPlgFile.PluginFileInfo.Name.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
