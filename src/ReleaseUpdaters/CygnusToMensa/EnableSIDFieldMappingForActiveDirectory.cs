/*
 * Enables SID field mapping for user and technician fields in the directory importer's live
 * configuration when the configured directory is not LDAP. SkipExecution reads the directory type
 * and also stores the config file path in _directoryImporterConfigFile, which ExecuteCore uses, so
 * SkipExecution must run on the same instance before ExecuteCore.
 */
using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

#pragma warning disable 1591  // Don't worry about comment tags

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CygnusToMensa
{
    internal class EnableSIDFieldMappingForActiveDirectory : ComponentUpdateCommand
    {
        private const string DirectoryImporterConfigFile = "Quariza.TrackIt.Core.DirectoryImporter.xml";
        private const string ConfigLocation = "Track-It! Services\\ConfigurationData";
        private const string DirectoryTypeLDAP = "LDAP";

        /// <summary>
        /// Set only by SkipExecution and null until then.
        /// </summary>
        private string _directoryImporterConfigFile;

        public EnableSIDFieldMappingForActiveDirectory()
            : base(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate)
        { }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            string configPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
            _directoryImporterConfigFile = Path.Combine(configPath, DirectoryImporterConfigFile);
            string directoryType;
            try
            {
                // Reads the directoryType element of the location section.
                directoryType = XmlUtility.ReadElementText(new FileInfo(_directoryImporterConfigFile), "/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']/directoryType");
            }
            catch
            {
                // If the file or element cannot be read, the command is skipped rather than
                // failing.
                return true;
            }

            // Skips only for "LDAP" in any letter case, e.g. "ldap"; any other value goes on to
            // ExecuteCore.
            return (String.Equals(directoryType, DirectoryTypeLDAP, StringComparison.OrdinalIgnoreCase));
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            try
            {            
                // The user and technician updates are separate writes; if the second throws, the
                // first has already been saved.
                XmlUtility.UpdateAttribute(new FileInfo(_directoryImporterConfigFile), "/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']/section[@name='UserFields']/sid/@isMappingEnabled", "True");
                XmlUtility.UpdateAttribute(new FileInfo(_directoryImporterConfigFile), "/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']/section[@name='TechnicianFields']/sid/@isMappingEnabled", "True");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Errors are logged and reported as a failed command.
                return false;
            }
        }
    }
}
