/*
 * Holds a deployment's name=value settings in a dictionary read from the values file, and derives
 * the install folders from SystemRoot. A stored value that is missing or empty reads as null
 * everywhere. Component versions live under keys named "<component>VersionNumber", and every
 * change is written back to the file at once by rewriting the whole dictionary. GetValue resolves
 * names for configuration templates, trying stored values first and then public properties by
 * reflection, and UpdateConfiguration uses it to rewrite restored files from the values saved with
 * a backup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// The values of this deployment, kept in a values file of name=value lines. The install
    /// folders below SystemRoot are derived from it.
    /// </summary>
    public class DeploymentValues
    {
        /// <summary>
        /// Returned by GetComponentVersionNumber when no version is stored; Program compares
        /// against it to choose an install over an update.
        /// </summary>
        public const string NotInstalledVersionNumber = "0";

        private const string LocallyDeployedComponentsName = "LocallyDeployedComponents";

        private readonly FileInfo _valuesFile;
        /// <summary>
        /// Replaced wholesale by Refresh and edited in place by the update methods, which then save
        /// it.
        /// </summary>
        private IDictionary<string, string> _values;

        public DeploymentValues(FileInfo valuesFile)
        {
            _valuesFile = valuesFile;
            Refresh();
        }

        #region Stored values

        /// <summary>
        /// Null when SystemRoot is missing or empty, in which case the derived folders below throw
        /// NullReferenceException.
        /// </summary>
        public DirectoryInfo SystemRoot
        {
            get { return GetDirectory("SystemRoot"); }
        }

        public string ServerHostName
        {
            get { return GetStoredValue("ServerHostName"); }
        }

        public string ShareName
        {
            get { return GetStoredValue("ShareName"); }
        }

        public DirectoryInfo CommonFilesFolder
        {
            get { return GetDirectory("CommonFilesFolder"); }
        }

        public string DatabaseServerName
        {
            get { return GetStoredValue("DatabaseServerName"); }
        }

        public string DatabaseName
        {
            get { return GetStoredValue("DatabaseName"); }
        }

        public string DirectoryImporterUserName
        {
            get { return GetStoredValue("DirectoryImporterUserName"); }
        }

        public string DirectoryImporterEncryptedPassword
        {
            get { return GetStoredValue("DirectoryImporterEncryptedPassword"); }
        }

        public string EnvironmentSuffix
        {
            get { return GetStoredValue("EnvironmentSuffix"); }
        }

        public DirectoryInfo AuditDataDirectory
        {
            get { return GetDirectory("AuditDataDirectory"); }
        }

        public DirectoryInfo ReportsDirectory
        {
            get { return GetDirectory("ReportsDirectory"); }
        }

        public DirectoryInfo UserProfilesDirectory
        {
            get { return GetDirectory("UserProfilesDirectory"); }
        }

        public DirectoryInfo FileStorageDataDirectory
        {
            get { return GetDirectory("FileStorageDataDirectory"); }
        }

        public FileInfo LicenseFile
        {
            // Null when no license file is stored.
            get { return GetStoredValue("LicenseFile") == null ? null : new FileInfo(GetStoredValue("LicenseFile")); }
        }

        #endregion Stored values


        #region Derived values

        public DirectoryInfo LegacyServerRoot
        {
            // With SystemRoot "C:\TI" this is "C:\TI\Track-It! Server".
            get { return new DirectoryInfo(Path.Combine(SystemRoot.FullName, "Track-It! Server")); }
        }

        public DirectoryInfo ServicesRoot
        {
            get { return new DirectoryInfo(Path.Combine(SystemRoot.FullName, "Track-It! Services")); }
        }

        public DirectoryInfo ConfigurationDataDirectory
        {
            get { return new DirectoryInfo(Path.Combine(ServicesRoot.FullName, "ConfigurationData")); }
        }

        public FileInfo TrackItCfgFile
        {
            get { return new FileInfo(Path.Combine(LegacyServerRoot.FullName, "trackit.cfg")); }
        }

        public FileInfo TranslatFile
        {
            get { return new FileInfo(Path.Combine(LegacyServerRoot.FullName, "translat.txt")); }
        }

        #endregion Derived values


        #region Component versions

        public string GetComponentVersionNumberKey(DeployableComponent deployableComponent)
        {
            // For example, Server gives "ServerVersionNumber".
            return deployableComponent + "VersionNumber";
        }

        /// <summary>
        /// The recorded version of the component; NotInstalledVersionNumber when none is recorded.
        /// </summary>
        public string GetComponentVersionNumber(DeployableComponent deployableComponent)
        {
            // An empty stored version also counts as not installed, since GetStoredValue maps
            // empty to null.
            return GetStoredValue(GetComponentVersionNumberKey(deployableComponent)) ?? NotInstalledVersionNumber;
        }

        public void UpdateComponentVersionNumber(string versionNumber, DeployableComponent deployableComponent)
        {
            // Save writes the whole dictionary, not just this key.
            _values[GetComponentVersionNumberKey(deployableComponent)] = versionNumber;
            Save();
        }

        public void RemoveFromLocallyDeployedComponents(DeployableComponent deployableComponent)
        {
            // Entries are trimmed and blank ones dropped; "Server, Web,,Console" with Web removed
            // becomes "Server,Console". A missing list is stored as an empty string.
            IEnumerable<string> components = (GetStoredValue(LocallyDeployedComponentsName) ?? string.Empty)
                .Split(',')
                .Select(component => component.Trim())
                .Where(component => component.Length > 0 && component != deployableComponent.ToString());

            _values[LocallyDeployedComponentsName] = string.Join(",", components);
            Save();
        }

        #endregion Component versions


        /// <summary>
        /// Reads the values file again.
        /// </summary>
        public void Refresh()
        {
            _values = PropertiesFile.Read(_valuesFile);
        }

        /// <summary>
        /// The value of the given name, stored or derived, as a configuration template names it.
        /// Throws when it has none.
        /// </summary>
        public string GetValue(string name)
        {
            // A stored value wins over a property of the same name.
            string value = GetStoredValue(name);
            if (value != null)
            {
                return value;
            }

            // GetProperty matches the public property name case-sensitively, so a template's
            // ${ServicesRoot} resolves to the derived folder; a property whose value is null
            // throws as if unknown.
            PropertyInfo property = typeof(DeploymentValues).GetProperty(name);
            object derivedValue = property == null ? null : property.GetValue(this);
            if (derivedValue == null)
            {
                throw new KeyNotFoundException("The deployment has no value named " + name);
            }

            FileSystemInfo path = derivedValue as FileSystemInfo;
            // Files and folders give their full path, anything else its ToString.
            return path == null ? derivedValue.ToString() : path.FullName;
        }

        /// <summary>
        /// In each file that exists, replaces each value that the given properties held when they
        /// were saved, where it differs from the current value of the same name, by the current
        /// one, so that restored configuration points at this installation.
        /// </summary>
        public void UpdateConfiguration(IDictionary<string, string> deploymentProperties, ICollection<FileInfo> files)
        {
            foreach (FileInfo file in files.Where(file => file.Exists))
            {
                // Longer saved values go first, so a value that contains another, such as a server
                // folder below a system root, is replaced whole before the shorter one could
                // change part of it.
                foreach (KeyValuePair<string, string> property in deploymentProperties.OrderByDescending(property => (property.Value ?? string.Empty).Length))
                {
                    // A saved key with no current value throws KeyNotFoundException, leaving files
                    // already processed changed.
                    string currentValue = GetValue(property.Key);
                    // Empty saved values and values that did not change are skipped.
                    if (ValueUtility.IsNotEmptyOrNullString(property.Value) && property.Value != currentValue)
                    {
                        StringUtility.Replace(file, property.Value, currentValue, RegexOptions.IgnoreCase, GetEncoding(file));
                    }
                }
            }
        }

        /// <summary>
        /// The encoding a file is written in, from its byte-order mark; UTF-8 without one when it
        /// has none.
        /// </summary>
        public static Encoding GetEncoding(FileInfo file)
        {
            // The reader falls back to UTF-8 without a byte-order mark; Peek makes it read the
            // start of the file, since CurrentEncoding only reflects a detected mark after the
            // first read.
            using (var reader = new StreamReader(file.FullName, new UTF8Encoding(false), true))
            {
                reader.Peek();
                return reader.CurrentEncoding;
            }
        }

        private string GetStoredValue(string name)
        {
            string value;
            // An empty value is treated the same as a missing one.
            return _values.TryGetValue(name, out value) && value.Length > 0 ? value : null;
        }

        private DirectoryInfo GetDirectory(string name)
        {
            string path = GetStoredValue(name);
            return path == null ? null : new DirectoryInfo(path);
        }

        private void Save()
        {
            // Every entry is written as one key=value line, in the dictionary's enumeration order.
            File.WriteAllLines(_valuesFile.FullName, _values.Select(value => value.Key + "=" + value.Value));
        }
    }
}
