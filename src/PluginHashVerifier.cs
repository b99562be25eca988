/*
 * Runs Validater.CheckValidity on a plugin XML file and returns its result unchanged, turning any
 * exception it throws into a PluginManagerException of type PLUGIN_FILE_INVALID that keeps the
 * original inside.
 */
using System;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace NGPluginManager
{
    static class PluginHashVerifier
    {
        internal static bool HashValidateFile(string pathToXmlFile)
        {            
            try
            {                
                return Validater.CheckValidity(pathToXmlFile);  
            }
            catch (Exception e)
            {                
                throw new PluginManagerException(ExceptionType.PLUGIN_FILE_INVALID, PluginManagerResource.PLUGIN_FILE_INVALID, e);
            }
        }
    }
}
