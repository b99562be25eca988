/*
 * Computes an MD5 digest of a byte array or of text and returns it as a string made by formatting
 * each of the 16 digest bytes with HashByteFormat and joining them in order; FirmwarePluginFile
 * and ImagePluginFile compare this string with the hashes in the metadata.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NGPluginManager
{
    public class HashComputer
    {
        /// <summary>
        /// Get the hash of byte array.
        /// </summary>
        /// <param name="bytesInFile">byte array</param>
        /// <returns>hash of the byte array</returns>
        internal static string GetHash(Byte[] bytesInFile)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(bytesInFile);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString(PluginManagerResource.HashByteFormat));
            }

            return sb.ToString();
        }

        internal static string GetHash(string text)
        {
            MD5 md5 = MD5.Create();
            // Text is encoded with Encoding.Default, so the same string can hash differently under
            // a different default encoding.
            byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(text));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString(PluginManagerResource.HashByteFormat));
            }

            return sb.ToString();
        }
    }
}
