/*
 * Backs up and restores the installed files of one deployable component. Backup builds the
 * component's manifest for the version currently recorded in the deployment values, then copies
 * those files from the system root into a per-component folder under the backup set's components
 * directory. Restore copies that whole folder back over the system root. It then rewrites
 * configuration from the properties saved in the backup set and records the backed-up version as
 * the component's current version. The component, backup set and deployment values are fixed at
 * construction and shared by every method, and Backup and Restore are virtual so that subclasses
 * chosen by ComponentBackupRestoreFactory can extend either step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;
    using TrackIt.Utility.Common;
    using TrackIt.Utility.Common.Logging; // Log class

    public class ComponentBackupRestore
    {
        #region Variables

        /// <summary>
        /// Set once in the constructor and never reassigned, so each instance serves exactly one
        /// component and one backup set.
        /// </summary>
        private DeployableComponent _deployableComponent;
        private BackupSet _backupSet;
        private DeploymentValues _deploymentValues;

        #endregion Variables


        #region Properties

        /// <summary>
        /// The component being backed up
        /// </summary>
        protected DeployableComponent DeployableComponent
        {
            get { return _deployableComponent; }
        }


        /// <summary>
        /// The BackupSet this object is manipulating.
        /// </summary>
        public BackupSet BackupSet
        {
            get { return _backupSet; }
        }


        /// <summary>
        /// The deployment values object containing desired deployment operation.
        /// </summary>
        public DeploymentValues DeploymentValues
        {
            get { return _deploymentValues; }
        }


        /// <summary>
        /// The root directory for the backup of the deployable component.
        /// </summary>
        public DirectoryInfo ComponentBackupRoot
        {
            get
            {
                // Named after the instance's component, the same folder as GetComponentBackupRoot.
                string componentDirectoryName = Enum.GetName(typeof(DeployableComponent), DeployableComponent);
                // With a components directory of ...\Components and a component whose enum name is
                // N, this gives ...\Components\N. An undefined enum value makes Enum.GetName
                // return null, which Path.Combine rejects.
                string path = Path.Combine(BackupSet.ComponentsDirectory.FullName, componentDirectoryName);
                var backupRoot = new DirectoryInfo(path);
                return backupRoot;
            }
        }

        #endregion Properties


        #region Constructors

        public ComponentBackupRestore(DeploymentValues deploymentValues, DeployableComponent deployableComponent, BackupSet backupSet)
        {
            _deploymentValues = deploymentValues;
            _deployableComponent = deployableComponent;
            _backupSet = backupSet;
        }

        #endregion Constructors


        #region Backup methods

        /// <summary>
        /// Back up the component for the BackupSet.
        /// </summary>
        public virtual void Backup(ComponentBackupOptions componentBackupOptions, DeploymentCatalog deploymentCatalog)
        {
            Log.Info("Begin Backup. DeployableComponent={0}", DeployableComponent);

            // Copies only the files listed in the manifest for the currently recorded version, not
            // the whole system root. CopyFiles warns about and skips any listed file that is
            // missing from the system root.
            BackupDeploymentCatalogFiles(deploymentCatalog);

            Log.Info("End Backup. DeployableComponent={0}", DeployableComponent);
        }

        #endregion Backup methods


        #region Restore methods

        /// <summary>
        /// Restores the component.
        /// </summary>
        public virtual void Restore(DeploymentCatalog deploymentCatalog)
        {
            Log.Info("Begin Restore. DeployableComponent={0}", DeployableComponent);

            // Every file under the backup folder is copied back over the system root with
            // overwrite on. If the folder is missing, RestoreDirectory only logs an error and
            // configuration is still updated.
            DirectoryInfo root = GetComponentBackupRoot();
            RestoreDirectory(root, DeploymentValues.SystemRoot);
            // Runs after the copy, so configuration is rewritten on the restored files of the
            // backed-up version.
            UpdateConfiguration(deploymentCatalog);

            Log.Info("End Restore. DeployableComponent={0}", DeployableComponent);
        }


        /// <summary>
        /// Updates the configuration files based on backup values.
        /// </summary>
        protected void UpdateConfiguration(DeploymentCatalog deploymentCatalog)
        {
            // Update the configuration with the SystemRoot.
            IDictionary<string, string> deploymentProperties = new Dictionary<string, string>();
            // These four properties are read unconditionally and have to be present in the backup
            // set; only WebUrl below is optional.
            deploymentProperties["SystemRoot"] = BackupSet.Properties["SystemRoot"];
            deploymentProperties["ServerHostName"] = BackupSet.Properties["ServerHostName"];
            deploymentProperties["ShareName"] = BackupSet.Properties["ShareName"];
            deploymentProperties["CommonFilesFolder"] = BackupSet.Properties["CommonFilesFolder"];

            // WebUrl is passed on only when the key exists and its value is non-empty, so a blank
            // saved value is never handed to UpdateConfiguration.
            bool backupSetHasWebUrl = BackupSet.Properties.ContainsKey("WebUrl") && 
                                      ValueUtility.IsNotEmptyOrNullString(BackupSet.Properties["WebUrl"]);
            if (backupSetHasWebUrl)
            {
                deploymentProperties["WebUrl"] = BackupSet.Properties["WebUrl"];
            }

            // The version comes from the backup set, not from DeploymentValues, so the manifest
            // describes the files of the version that was backed up. Backup, by contrast, uses the
            // version in DeploymentValues.
            string componentVersionNumberKey = DeploymentValues.GetComponentVersionNumberKey(DeployableComponent);
            string versionNumber = BackupSet.Properties[componentVersionNumberKey];
            ComponentManifest componentManifest = ComponentManifest.Build(deploymentCatalog, versionNumber, DeployableComponent);
            DeploymentValues.UpdateConfiguration(deploymentProperties, componentManifest.GetFiles(DeploymentValues.SystemRoot));

            // Recorded last, after configuration is rewritten, so the stored version matches the
            // restored files.
            DeploymentValues.UpdateComponentVersionNumber(versionNumber, DeployableComponent);
        }

        #endregion Restore methods


        #region Helper methods

        /// <summary>
        /// Creates a backup of the system root used by the DeployableComponent instance.
        /// </summary>
        protected void BackupDeploymentCatalogFiles(DeploymentCatalog deploymentCatalog)
        {
            ComponentManifest componentManifest = GetComponentManifest(deploymentCatalog);
            DirectoryInfo destination = GetComponentBackupRoot();

            // Ensures the backup folder exists before copying; CopyFiles also creates each file's
            // parent directories under it.
            if (Directory.Exists(destination.FullName) == false)
            {
                destination.Create();
            }

            // The direction is system root to backup folder; Restore reverses it through
            // RestoreDirectory.
            componentManifest.CopyFiles(DeploymentValues.SystemRoot, destination);
        }


        /// <summary>
        /// Restores the directory to the destination.
        /// </summary>
        /// <param name="directoryToRestore"></param>
        /// <param name="destination"></param>
        protected void RestoreDirectory(DirectoryInfo directoryToRestore, DirectoryInfo destination)
        {
            if (Directory.Exists(directoryToRestore.FullName))
            {
                FileSystemUtility.CopyDirectory(directoryToRestore, destination, true, "*", null);
            }
            else
            {
                Log.Error("Skipping restore because BackupSet source directory does not exist. directoryToRestore={0}", directoryToRestore);
            }
        }


        /// <summary>
        /// Return the Component Backup Root for the given BackupSet.
        /// </summary>
        protected DirectoryInfo GetComponentBackupRoot()
        {
            // Same computation as ComponentBackupRoot. The folder is named after the enum member,
            // so Backup and Restore for the same component and backup set use the same folder.
            string componentDirectoryName = Enum.GetName(typeof(DeployableComponent), DeployableComponent);
            string path = Path.Combine(BackupSet.ComponentsDirectory.FullName, componentDirectoryName);
            var backupRoot = new DirectoryInfo(path);
            return backupRoot;
        }


        /// <summary>
        /// Returns the ComponentManifest related to this instance's DeployableComponent.
        /// </summary>
        private ComponentManifest GetComponentManifest(DeploymentCatalog deploymentCatalog)
        {
            // Uses the version currently recorded for the component, that is, the state of the
            // files before they are backed up.
            string versionNumber = DeploymentValues.GetComponentVersionNumber(DeployableComponent);
            ComponentManifest componentManifest = ComponentManifest.Build(deploymentCatalog, versionNumber, DeployableComponent);
            return componentManifest;
        }

        #endregion Helper methods
    }
}
