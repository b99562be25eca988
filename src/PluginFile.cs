using System.IO;
using System;

namespace NGPluginManager
{
    /// <summary>
    /// Base for every file in a plugin package. Subclasses set type and isValid in their
    /// constructors and go through the parameterless base constructor, so Name stays null unless
    /// assigned later; only the FileInfo constructor fills it.
    /// </summary>
    internal abstract class PluginFile
    {
        protected string name;

        protected FileInfo pluginFileInfo;
        public FileInfo PluginFileInfo
        {
            get { return pluginFileInfo; }
            set { pluginFileInfo = value; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        protected bool isValid;
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }

        /// <summary>
        /// There is no setter, so only a subclass constructor can change the type; a plain
        /// PluginFile keeps NotAssigned.
        /// </summary>
        protected PluginFileTypeEnum type = PluginFileTypeEnum.NotAssigned;
        public PluginFileTypeEnum Type
        {
            get { return this.type; }
        }

        internal PluginFile() { }

        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal PluginFile(FileInfo fileinfo)
        {
            name = fileinfo.Name;
            pluginFileInfo = fileinfo;
        }
    }

    internal class MetadataPluginFile : PluginFile
    { 
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal MetadataPluginFile(FileInfo fileinfo)
        {
            this.type = PluginFileTypeEnum.MetadataXml;
            // Validity is decided once, from the file as it is at construction; later changes to
            // the file are not reflected.
            isValid = Validater.CheckValidity(fileinfo.FullName);
            pluginFileInfo = fileinfo;
        }
    }

    internal class ScannerDefPluginFile : PluginFile
    {
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal ScannerDefPluginFile(FileInfo fileinfo)
        {
            type = PluginFileTypeEnum.ScannerDef;

            isValid = PluginHashVerifier.HashValidateFile(fileinfo.FullName);
            pluginFileInfo = fileinfo;
        }
            
    }

    internal class ScannerPlgPluginFile : PluginFile
    {
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal ScannerPlgPluginFile(FileInfo fileinfo)
        {
            type = PluginFileTypeEnum.ScannerPlg;

            // No content check is done for this type; it is always reported valid.
            isValid = true;
            pluginFileInfo = fileinfo;
        }

    }

    internal class FirmwarePluginFile : PluginFile
    {
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal FirmwarePluginFile(FileInfo fileinfo, string HashFromMetadata)
        {
            //validate the file hash.
            Byte[] fileInBytes = File.ReadAllBytes(fileinfo.FullName);

            // The whole file is read into memory; a missing or locked file throws from the
            // constructor and no object is created.
            string hash = HashComputer.GetHash(fileInBytes);

            // string.Equals is ordinal and case-sensitive, so the metadata hash must match the
            // text GetHash returns exactly, letter case included; a null HashFromMetadata gives
            // false.
            isValid = hash.Equals(HashFromMetadata);
            type = PluginFileTypeEnum.Firmware;
            pluginFileInfo = fileinfo;
        }
    }

    internal class ImagePluginFile : PluginFile
    {
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal ImagePluginFile(FileInfo fileinfo, string HashFromMetadata)
        {
            //validate the file hash.
            Byte[] fileInBytes = File.ReadAllBytes(fileinfo.FullName);

            string hash = HashComputer.GetHash(fileInBytes);

            isValid = hash.Equals(HashFromMetadata);
            type = PluginFileTypeEnum.ScannerImage;
            pluginFileInfo = fileinfo;
        }
    }

    internal class ReleaseNotesPluginFile : PluginFile
    {
        /// <summary>
        /// Initializes a new instance of the PluginFile class.
        /// </summary>
        /// <param name="fileinfo"></param>
        internal ReleaseNotesPluginFile(FileInfo fileinfo)
        {
            type = PluginFileTypeEnum.ReleaseNotes;

            // Like the plg file, release notes are accepted without any check.
            isValid = true;
            pluginFileInfo = fileinfo;
        }
    }
}
