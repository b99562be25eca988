using System;
using System.Xml;
using System.IO;

namespace NGPluginManager
{
    /// <summary>
    /// Add and check Self hash
    /// </summary>
    public class Validater : HashComputer
    {
        // Loaded metadata document
        private static XmlDocument xmlDoc;

        // Name of the hash node
        private static string hashNodeName = "self-hash";

        // program constant minimizes chances of anyone figuring out the hash algorithm
        private static string programConstant = "1b9aed3c04496c104f32f623e9bce727";

        /// <summary>
        /// Add self hash value to the metadata.xml file
        /// </summary>
        /// <param name="pathToXmlFile">Path to the metadata.xml file</param>
        /// <returns>bool - true if successful</returns>
        public static bool AddSelfHash(String pathToXmlFile)
        {
            // The lock is needed because xmlDoc is one static document that every call replaces
            // and changes.
            lock (typeof(Validater))
            {
                bool status = false;
                if (LoadXmlDoc(pathToXmlFile) && AddHash())
                {
                    try
                    {
                        xmlDoc.Save(pathToXmlFile);
                        status = true;
                    }
                    catch (XmlException e)
                    {
                        Console.WriteLine(e.Message);
                        // A malformed document is rethrown, but a write that is refused only
                        // returns false.
                        throw;
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        Console.WriteLine(e.Message);                            
                        status = false;                            
                    }
                }

                return status;
            }
        }

        /// <summary>
        /// Validate self hash value in the metadata.xml file
        /// </summary>
        /// <param name="pathToXmlFile">Path to the metadata.xml file</param>
        /// <returns>bool - true if validation is successful</returns>
        public static bool CheckValidity(String pathToXmlFile)
        {
            lock (typeof(Validater))
            {
                if (LoadXmlDoc(pathToXmlFile) && Validator() == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Load metadata.xml file
        /// </summary>
        /// <param name="path">Path to the metadata.xml file</param>
        /// <returns>bool - true if successful</returns>
        private static bool LoadXmlDoc(String path)
        {
            bool status = false;

            // A new document is created on every load, so a failed load never leaves an earlier
            // file's content behind.
            xmlDoc = new XmlDocument();
            try
            {
                String content = File.ReadAllText(path);
                xmlDoc.LoadXml(content);
                status = true;
            }
            catch (Exception e)
            {
                // Any read or parse failure is reported as false instead of being thrown.
                Console.WriteLine(e.Message);
            }

            return status;
        }

        /// <summary>
        /// Compute the hash of the document content
        /// </summary>
        /// <returns>string - hash</returns>
        private static string ComputeHash()
        {
            // First, remove the existing "self-hash"
            XmlNode node = GetHashNode();
            if (node != null)
            {
                xmlDoc.DocumentElement.RemoveChild(node);
            }

            // The hash covers the document with the self-hash node removed, so appending the new
            // node afterwards does not change what gets hashed. CheckValidity rebuilds the same
            // input by removing the node again.
            return GetHash(xmlDoc.InnerXml + GetHash(programConstant));
        }

        /// <summary>
        /// Add "self-hash" node to the metadata.xml file
        /// </summary>
        /// <returns>bool - true if successful</returns>
        private static bool AddHash()
        {
            bool status = false;

            // This must run before the new node is appended; ComputeHash also drops any previous
            // self-hash, so the saved file holds the new value instead of an extra copy.
            String computedHash = ComputeHash();
            if (computedHash != null)
            {
                XmlNode node = xmlDoc.DocumentElement;
                XmlElement newNode = xmlDoc.CreateElement(hashNodeName);
                newNode.InnerText = computedHash;

                try
                {
                    node.AppendChild(newNode);
                    status = true;
                }
                catch (ArgumentException aex)
                {
                    status = false;
                    Console.WriteLine(aex.Message);
                    throw;
                }
                catch (InvalidOperationException invex)
                {
                    status = false;
                    Console.WriteLine(invex.Message);
                    throw;
                }                
            }

            return status;
        }

        /// <summary>
        /// Extract "self-hash" node
        /// </summary>
        /// <returns>XML Node - "self-hash"</returns>
        private static XmlNode GetHashNode()
        {
            XmlNode node = null;            

            try
            {
                // The "//" path matches the first self-hash anywhere in the document, not only
                // under the root.
                node = xmlDoc.SelectSingleNode("//" + hashNodeName);
            }
            catch (System.Xml.XPath.XPathException xex)
            {
                Console.WriteLine(xex.Message);
                throw;
            }          

            return node;
        }

        /// <summary>
        /// Validate if "self-hash" node matches computed hash
        /// </summary>
        /// <returns>bool - true if successful</returns>
        private static bool Validator()
        {
            bool status = false;

            try
            {
                // Read the stored hash before ComputeHash runs, because ComputeHash removes this
                // node from the document. The detached node still keeps its InnerText for the
                // comparison.
                XmlNode selfHashNode = GetHashNode();

                if (selfHashNode != null && ComputeHash().Equals(selfHashNode.InnerText) == true)
                {
                    status = true;
                }
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine(ex.Message);
            }            

            return status;

        }

    }
}
