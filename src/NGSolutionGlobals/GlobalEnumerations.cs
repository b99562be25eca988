namespace NGSolutionGlobals
{
    /// <summary>
    /// Holds the enumerations shared by the NG solution.
    /// </summary>
    public static class GlobalEnumerations
    {
        /// <summary>
        /// Kinds of file in a scanner plugin, the keys of ScannerPlugInVersion.FilePaths.
        /// The second names stand for the same kinds as the first.
        /// </summary>
        public enum ScannerPluginFileTypes
        {
            META,
            SCANNERXML,
            SCANNER_PIECE_PARTS,
            SCANNERIMAGE,
            FIRMWAREFILE,
            RELEASENOTES,
            MetadataFile = META,
            ScannerDefinition = SCANNERXML,
            ScannerPlgSource = SCANNER_PIECE_PARTS,
            PlugInZIPFile = SCANNER_PIECE_PARTS,
            ScannerImage = SCANNERIMAGE,
            FileSystemFile = FIRMWAREFILE,
            ReleaseNotes = RELEASENOTES
        }

        /// <summary>
        /// Release types of a plugin. The second names stand for the same types as the first.
        /// </summary>
        public enum NGPluginTypes
        {
            STANDARD,
            CUSTOMER,
            BETA,
            X_CUSTOM_BETA,
            NONE,
            UNKNOWN,
            Standard = STANDARD,
            Custom = CUSTOMER,
            Beta = BETA,
            XCustomBeta = X_CUSTOM_BETA,
            None = NONE,
            Unkown = UNKNOWN
        }

        /// <summary>
        /// Kinds of item in a scanner's parameter tree.
        /// </summary>
        public enum NGItemTypes
        {
            Group,
            Parameter
        }

        /// <summary>
        /// States of a Scanner object.
        /// </summary>
        public enum ScannerObjectStates
        {
            Initialized,
            Unsupported
        }
    }
}
