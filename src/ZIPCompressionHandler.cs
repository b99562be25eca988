/*
 * Unpacks plugin archives in two ways. UncompressZIPPackage opens an Open Packaging Conventions
 * package read-only, copies its metadata part on its own into the folder named by an environment
 * variable, then writes every part of the package under a destination folder. UncompressZIPFile
 * decompresses one GZip file byte by byte. A gzip failure is wrapped in a PluginManagerException
 * tagged CANT_UNCOMPRESS, while a package failure reaches the caller as the caught exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security;
using System.IO.Compression;
using System.IO.Packaging;

namespace NGPluginManager
{
    /// <summary>
    /// Handles ZIP package and GZIP decompression
    /// </summary>
    class ZIPCompressionHandler
    {
        /// <summary>
        /// Function to uncompress ZIP File from source path to destination path
        /// </summary>
        /// <param name="sourcePackagePath">Source path of .zip file</param>
        /// <param name="destinationPackagePath">Destination path to the uncompressed files</param>
        public static void UncompressZIPPackage(String sourcePackagePath, String destinationPackagePath, bool Overwrite)
        {
            try
            {
                using (Package zip = Package.Open(sourcePackagePath, FileMode.Open, FileAccess.Read))
                {                    
                    PackagePartCollection packageParts = zip.GetParts();
                    // The metadata part is looked up by a relative part URI taken from the
                    // resources, so it is found wherever it sits in the list of parts.
                    PackagePart metadataPart = zip.GetPart(new Uri(PluginManagerResource.metadataxmlFromPlugin, UriKind.Relative));

                    // The metadata copy is written first and kept apart from the extracted tree,
                    // at the value of the environment variable plus a separator and the metadata
                    // file name.
                    String tempMetaDataLocation = Environment.GetEnvironmentVariable(PluginManagerResource.temp) + PluginManagerResource.ForwardSlash + PluginManagerResource.metadataxml;
                    using (FileStream targetStream = new FileStream(tempMetaDataLocation, FileMode.Create, FileAccess.ReadWrite))
                    {
                        CopyStream(metadataPart.GetStream(), targetStream);
                    }

                    String packagefileName;
                    Directory.CreateDirectory(destinationPackagePath);
                    foreach (PackagePart part in packageParts)
                    {
                        // Part URIs are package-relative and start with a slash, so they are
                        // appended straight to the destination path, and separators are then made
                        // uniform.
                        packagefileName = destinationPackagePath + part.Uri.OriginalString;
                        packagefileName = packagefileName.Replace(PluginManagerResource.BackSlash ,PluginManagerResource.ForwardSlash);
                        // Part URIs are percent-encoded, so each path is unescaped before use, and
                        // the parent folder is created for nested parts.
                        Directory.CreateDirectory(Path.GetDirectoryName(Uri.UnescapeDataString(packagefileName)));
                        using (FileStream targetStream = new FileStream(Uri.UnescapeDataString(packagefileName), FileMode.Create, FileAccess.ReadWrite))
                        {
                            CopyStream(part.GetStream(), targetStream);
                        }
                    }

                    zip.Close();
                }                
            }            
            catch (Exception e)
            {
                throw e;
            }                                
        }

        /// <summary>
        /// Uncompress gz file 
        /// </summary>
        /// <param name="sourcePath"> source path </param>
        /// <param name="destinationPath"> destination path</param>
        public static void UncompressZIPFile(String sourcePath, String destinationPath)
        {
            try
            {
                Stream filePackage;
                using StreamReader rd = new StreamReader(sourcePath);
                using FileStream resultFile = File.Create(destinationPath);
                filePackage = rd.BaseStream;
                using GZipStream zipFile = new GZipStream(filePackage, CompressionMode.Decompress);

                byte b;
                int count = 0;

                while (true)
                { 
                    count++;
                    // ReadByte returns -1 at end of stream and 0 to 255 otherwise, so the cast
                    // below loses nothing.
                    int r = zipFile.ReadByte();
                    if (r == -1)
                    {
                        break;
                    }

                    b = (byte)r;
                    resultFile.WriteByte(b);

                    if (count == 1024)
                    {
                        resultFile.Flush();
                    }
                 }

                // The final flush writes whatever bytes are still buffered.
                resultFile.Flush();
                resultFile.Close();
                zipFile.Close();
            }
            catch (Exception e)
            {
                throw new PluginManagerException(ExceptionType.CANT_UNCOMPRESS,
                    PluginManagerResource.CANT_UNCOMPRESS, e);
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, writing only bytesRead, so a last chunk
        /// of 100 bytes adds exactly 100. Neither stream is closed here; the callers' using blocks
        /// own them.
        /// </summary>
        private static void CopyStream(System.IO.Stream source, System.IO.Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
                target.Write(buf, 0, bytesRead);
        }
    }
}
