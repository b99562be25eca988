using System;
using System.IO;
using System.IO.Packaging;
using System.Security.Cryptography;
using NGPluginManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NGPluginManager.Tests
{
    /// <summary>
    /// The one plugin manager of the test process, and the plugin packages the tests import.
    /// </summary>
    internal static class Plugins
    {
        /// <summary>
        /// The folder that holds everything the tests write.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "ngpm-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The scanner definition of a test plugin: a category holding a list parameter with a
        /// dependent group, a STRING and a RANGE parameter.
        /// </summary>
        public const string ScannerDefinition = @"<scanner-def>
  <capabilities><cap-programming /><cap-imaging /><cap-unheard-of /></capabilities>
  <parameter-categories>
    <group id='G1' name='general'>
      <style ui-type='category' />
      <title text-id='1'>General</title>
      <desc text-id='2'>General settings</desc>
      <parameter id='100' name='beeper' permission='rw' value-type='byte'>
        <style ui-type='combo' color='red' />
        <title text-id='3'>Beeper</title>
        <desc text-id='4'>Beeper volume</desc>
        <default-value>1</default-value>
        <options data-type='LIST'>
          <option value='0'><caption text-id='5'>Off</caption></option>
          <option value='1'><caption text-id='6'>On</caption>
            <group id='G2' name='tone'>
              <style ui-type='panel' />
              <title text-id='7'>Tone</title>
              <desc text-id='8'>Beeper tone</desc>
              <parameter id='101' name='pitch' permission='rw' value-type='byte'>
                <style ui-type='combo' />
                <title text-id='9'>Pitch</title>
                <desc text-id='10'>Pitch</desc>
                <default-value>2</default-value>
                <options data-type='LIST'>
                  <option value='2'><caption text-id='11'>High</caption></option>
                </options>
              </parameter>
            </group>
          </option>
        </options>
      </parameter>
      <parameter id='PREFIX' name='prefix' permission='rw' value-type='string'>
        <style ui-type='edit' />
        <title text-id='12'>Prefix</title>
        <desc text-id='13'>Data prefix</desc>
        <default-value>AB</default-value>
        <options data-type='STRING'><validation value='^[A-Z]*$' /><info value='Capitals only' /></options>
      </parameter>
      <parameter id='300' name='timeout' permission='rw' value-type='byte'>
        <style ui-type='spin' />
        <title text-id='14'>Timeout</title>
        <desc text-id='15'></desc>
        <default-value>4</default-value>
        <options data-type='RANGE'><min value='0' /><max value='10' /><stepper value='2' /><measurement value='ms' /></options>
      </parameter>
    </group>
  </parameter-categories>
</scanner-def>";

        /// <summary>
        /// The shared plugin manager.
        /// </summary>
        private static PluginManager manager;

        /// <summary>
        /// Gets the folder that holds the plugins.
        /// </summary>
        public static string PluginFolder
        {
            // Root holds a new Guid per process, so runs never see each other's plugins.
            get { return Path.Combine(Root, "plugins"); }
        }

        /// <summary>
        /// Gets the folder that holds the plugin list.
        /// </summary>
        public static string ConfigFolder
        {
            get { return Path.Combine(Root, "config"); }
        }

        /// <summary>
        /// Gets the plugin manager of the test process, set up on new folders under Root.
        /// </summary>
        public static PluginManager Manager
        {
            get
            {
                // This is not thread-safe. It relies on the assembly's disabled test
                // parallelization.
                if (manager == null)
                {
                    // TEMP is set before the manager exists, so code that reads TEMP writes under
                    // Root.
                    Directory.CreateDirectory(Path.Combine(Root, "env-temp"));
                    Environment.SetEnvironmentVariable("TEMP", Path.Combine(Root, "env-temp"));
                    manager = PluginManager.GetPluginManager(PluginFolder, Path.Combine(Root, "download"), ConfigFolder);
                }

                return manager;
            }
        }

        /// <summary>
        /// Writes and signs a plugin's files and packs them into a plugin package.
        /// </summary>
        /// <param name="name">Plugin name, also the scanner definition's name.</param>
        /// <param name="family">Scanner family.</param>
        /// <param name="build">Build number.</param>
        /// <param name="releaseType">Release type.</param>
        /// <param name="models">Supported models.</param>
        /// <param name="firmware">Firmware, then the combined firmware's name and its components.</param>
        /// <param name="releaseDate">Release date, M/d/yyyy.</param>
        /// <param name="scannerDefinition">The scanner definition.</param>
        /// <param name="change">Called on the folder of signed files before they are packed.</param>
        /// <returns>Path of the package.</returns>
        public static string Package(
            string name,
            string family = "FAM",
            string build = "1",
            string releaseType = "STANDARD",
            string[] models = null,
            string[] firmware = null,
            string releaseDate = "12/11/2026",
            string scannerDefinition = ScannerDefinition,
            Action<string> change = null)
        {
            // These defaults give the MODEL- and FW- names that the tests look up.
            models = models ?? new[] { "MODEL-" + name };
            firmware = firmware ?? new[] { "FW-" + name };
            // A new folder per call keeps files of packages with the same name apart.
            string folder = Path.Combine(Root, "packages", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            File.WriteAllText(Path.Combine(folder, "FW.DAT"), "firmware of " + name);
            File.WriteAllText(Path.Combine(folder, "PIC.PNG"), "picture of " + name);
            File.WriteAllText(Path.Combine(folder, "NOTES.TXT"), "release notes");
            File.WriteAllText(Path.Combine(folder, name + ".SCNDEF"), scannerDefinition);
            // The content must be final before AddSelfHash, since the hash covers it.
            Validater.AddSelfHash(Path.Combine(folder, name + ".SCNDEF"));

            string modelElements = string.Empty;
            foreach (string model in models)
            {
                modelElements += "<model>" + model + "</model>";
            }

            string combined = string.Empty;
            // Components start at index 2 and are named "c" plus the index.
            for (int index = 2; index < firmware.Length; index++)
            {
                combined += "<component name='c" + index + "'>" + firmware[index] + "</component>";
            }

            // FW.DAT and PIC.PNG must be written before this, as their MD5 is taken here. The
            // combined-firmware element is only written for two or more firmware entries.
            File.WriteAllText(
                Path.Combine(folder, "METADATA.XML"),
                "<metadata><family>" + family + "</family><name>" + name + "</name><description>Test plugin</description>"
                + "<firmware>" + firmware[0] + "</firmware><revision>1</revision><build>" + build + "</build>"
                + "<release-type>" + releaseType + "</release-type><release-date>" + releaseDate + "</release-date>"
                + "<plugin-schema-version>2</plugin-schema-version><firmware-naming-style>1</firmware-naming-style>"
                + "<rsm-version>1.5</rsm-version><models>" + modelElements + "</models>"
                + (firmware.Length > 1 ? "<combined-firmware name='" + firmware[1] + "'>" + combined + "</combined-firmware>" : string.Empty)
                + "<files><firmware hash='" + Md5(Path.Combine(folder, "FW.DAT")) + "'>FW.DAT</firmware>"
                + "<picture hash='" + Md5(Path.Combine(folder, "PIC.PNG")) + "'>PIC.PNG</picture>"
                + "<release-note>NOTES.TXT</release-note><scanner-def>" + name + ".SCNDEF</scanner-def></files></metadata>");
            // This signs last, after all content is written.
            Validater.AddSelfHash(Path.Combine(folder, "METADATA.XML"));

            // This runs after signing, so any change to a hashed file breaks its hash, as the hash
            // test needs.
            if (change != null)
            {
                change(folder);
            }

            // The same name and build gives the same path, and FileMode.Create overwrites an
            // earlier package there.
            string packagePath = Path.Combine(Root, "packages", name + "-" + build + ".zip");
            using (Package package = System.IO.Packaging.Package.Open(packagePath, FileMode.Create))
            {
                // AllDirectories packs files in subfolders too.
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    PackagePart part = package.CreatePart(
                        new Uri("/" + Path.GetRelativePath(folder, file).Replace('\\', '/'), UriKind.Relative), "application/octet-stream");
                    using (Stream stream = part.GetStream())
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }

            return packagePath;
        }

        /// <summary>
        /// Imports a package through the shared manager.
        /// </summary>
        /// <param name="packagePath">Path of the package.</param>
        /// <returns>The name ImportPlugin gives back.</returns>
        public static string Import(string packagePath)
        {
            string name;
            // Asserting here makes a test fail at the import, not at a later lookup.
            Assert.True(Manager.ImportPlugin(packagePath, out name));
            return name;
        }

        /// <summary>
        /// Computes the MD5 of a file as METADATA.XML carries it.
        /// </summary>
        /// <param name="path">Path of the file.</param>
        /// <returns>The hash in lower-case hex.</returns>
        private static string Md5(string path)
        {
            // Convert.ToHexString gives upper case, so it is lowered to the form METADATA.XML
            // carries.
            return Convert.ToHexString(MD5.HashData(File.ReadAllBytes(path))).ToLowerInvariant();
        }
    }
}
