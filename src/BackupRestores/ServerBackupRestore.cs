using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.BackupRestores
{
    /// <summary>
    /// Provides backup and restore functionality for the Server component.
    /// </summary>
    public class ServerBackupRestore : ComponentBackupRestore
    {
        /// <summary>
        /// Gets the name of the File Storage Repositories directory.
        /// </summary>
        private const string FileStorageRepositoriesDirectoryName = "FileStorageData";

        /// <summary>
        /// Gets the name of the Audit data directory.
        /// </summary>
        private const string AuditDataDirectoryName = "AuditData";

        /// <summary>
        /// Gets the name of the User Profiles directory.
        /// </summary>
        private const string UserProfilesDirectoryName = "UserProfiles";

        /// <summary>
        /// Gets the name of the Custom Reports directory.
        /// </summary>
        private const string CustomReportsDirectoryName = "CustomReports";

        /// <summary>
        /// Gets the file search pattern for Custom Reports.
        /// </summary>
        private const string CustomReportsFilePattern = "User.*";

        /// <summary>
        /// Gets a DirectoryInfo object for the File Storage Repositories backup
        /// directory.
        /// </summary>
        private DirectoryInfo FileStorageRepositoriesBackupDirectory
        {
            get
            {
                return GetBackupDirectory(FileStorageRepositoriesDirectoryName);
            }
        }

        /// <summary>
        /// Gets a DirectoryInfo object for the Audit backup directory.
        /// </summary>
        private DirectoryInfo AuditBackupDirectory
        {
            get
            {
                return GetBackupDirectory(AuditDataDirectoryName);
            }
        }

        /// <summary>
        /// Gets a DirectoryInfo object for the User Profiles backup directory.
        /// </summary>
        private DirectoryInfo UserProfilesBackupDirectory
        {
            get
            {
                return GetBackupDirectory(UserProfilesDirectoryName);
            }
        }

        /// <summary>
        /// Gets a DirectoryInfo object for the Custom Reports backup directory.
        /// </summary>
        private DirectoryInfo CustomReportsBackupDirectory
        {
            get
            {
                return GetBackupDirectory(CustomReportsDirectoryName);
            }
        }

        /// <summary>
        /// Initializes a new instance of the ServerBackupRestore class.
        /// </summary>
        /// <param name="deploymentValues">DeploymentValues object that contains
        /// the current server deployment values.</param>
        /// <param name="backupSet">BackupSet object that points to the backup
        /// set containing the Server component's backups.</param>
        public ServerBackupRestore(DeploymentValues deploymentValues,
            BackupSet backupSet)
            : base(deploymentValues, DeployableComponent.Server, backupSet)
        {
        }

        /// <summary>
        /// Backs up the component as specified by the backup options.
        /// </summary>
        /// <param name="componentBackupOptions">ComponentBackupOptions object
        /// that contains the server backup options.</param>
        /// <param name="deploymentCatalog">DeploymentCatalog object that
        /// contains the files installed by the Server component.</param>
        public override void Backup(ComponentBackupOptions componentBackupOptions, DeploymentCatalog deploymentCatalog)
        {
            // With no entry for the Server component the backup falls back to Full, so attachments
            // are included unless a caller asks to leave them out.
            ServerBackupOption serverBackupOption = ServerBackupOption.Full;
            if (componentBackupOptions.ContainsKey(DeployableComponent.Server))
            {
                serverBackupOption = (ServerBackupOption)componentBackupOptions[DeployableComponent.Server];
            }
            else
            {
                Log.Info("ServerBackupOption not specifed.");
            }
            Log.Info("ServerBackupOption={0}", serverBackupOption);

            // Any option value other than ExcludeAttachments or Full falls into the default case,
            // and nothing at all is backed up for the component.
            switch (serverBackupOption)
            {
                case ServerBackupOption.ExcludeAttachments:
                    BackupExcludeAttachments(deploymentCatalog);
                    break;

                case ServerBackupOption.Full:
                    BackupFull(deploymentCatalog);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restores the component from the backup set.
        /// Overwrites or deletes all existing files.
        /// </summary>
        /// <param name="deploymentCatalog">DeploymentCatalog object that
        /// contains the current deployment catalog.</param>
        public override void Restore(DeploymentCatalog deploymentCatalog)
        {
            // The services and legacy server roots are restored before UpdateConfiguration runs,
            // so the upgrade edits act on the restored configuration files. Running them in the
            // other order would let the restore overwrite the edits.
            RestoreServicesRoot();
            RestoreLegacyServerRoot();
            UpdateConfiguration(deploymentCatalog);
            // The data folders are restored after the configuration. Audits, user profiles and
            // file storage are cleaned first, so files not in the backup are lost. Custom reports
            // are not cleaned.
            RestoreAudits();
            // When a data folder is outside the system root, its restore throws
            // InvalidOperationException. Every later step in this method is then skipped.
            RestoreCustomResports();
            RestoreUserProfiles();
            RestoreFileStorageRepositories();
        }

        /// <summary>
        /// Backs up the component files, including all catalog files and the
        /// server configuration information.
        /// </summary>
        /// <remarks>
        /// Does not back up the following files or configuration data because
        /// they can't be synched easily with the component's catalog or are not
        /// catalogued components:
        /// - File Storage Repositories
        /// - Attachments
        /// - SQL data files
        /// </remarks>
        /// <param name="deploymentCatalog">DeploymentCatalog object that points
        /// to the deployment catalog current as of the end of the previous
        /// deployment.</param>
        private void BackupExcludeAttachments(DeploymentCatalog deploymentCatalog)
        {
            // The catalog files are copied before the XML case transform runs on the backup root,
            // because the transform works on the copies and not on the live files.
            BackupDeploymentCatalogFiles(deploymentCatalog);
            FixXmlCaseCommand.ExecuteTransform(this.ComponentBackupRoot);

            // The order here matches BackupFull. The only difference is that file storage
            // repositories are left out.
            BackupAudits();
            BackupCustomReports();
            BackupUserProfiles();
            BackupLegacyMetadata();
            BackupLicense();
        }

        /// <summary>
        /// Backs up the component files, including all catalog files and the
        /// server configuration information.
        /// </summary>
        /// <remarks>
        /// Does not back up the following files or configuration data because
        /// they can't be synched easily with the component's catalog or are not
        /// catalogued components:
        /// - Attachments
        /// - SQL data files
        /// </remarks>
        /// <param name="deploymentCatalog">DeploymentCatalog object that points
        /// to the deployment catalog current as of the end of the previous
        /// deployment.</param>
        private void BackupFull(DeploymentCatalog deploymentCatalog)
        {
            BackupDeploymentCatalogFiles(deploymentCatalog);
            FixXmlCaseCommand.ExecuteTransform(this.ComponentBackupRoot);

            BackupAudits();
            BackupCustomReports();
            BackupUserProfiles();
            BackupLegacyMetadata();
            BackupLicense();
            // File storage is backed up last. It is the only data folder that ExcludeAttachments
            // omits.
            BackupFileStorageRepositories(deploymentCatalog);
        }

        /// <summary>
        /// Backs up the component File Storage Repositories.
        /// </summary>
        /// <param name="deploymentCatalog">DeploymentCatalog object that points
        /// to the deployment catalog current as of the end of the previous
        /// deployment.</param>
        private void BackupFileStorageRepositories(DeploymentCatalog deploymentCatalog)
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.FileStorageDataDirectory, FileStorageRepositoriesBackupDirectory, DeploymentValues.SystemRoot);
            dataDirectoryBackupRestore.Backup();
        }

        /// <summary>
        /// Backs up the component User Profiles.
        /// </summary>
        private void BackupUserProfiles()
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.UserProfilesDirectory, UserProfilesBackupDirectory, DeploymentValues.SystemRoot);
            dataDirectoryBackupRestore.Backup();
        }

        /// <summary>
        /// Backs up the component custom reports.
        /// </summary>
        private void BackupCustomReports()
        {
            // Only files that match CustomReportsFilePattern are backed up. Files that don't match
            // are not part of the custom reports backup.
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.ReportsDirectory, CustomReportsBackupDirectory, DeploymentValues.SystemRoot, CustomReportsFilePattern);
            dataDirectoryBackupRestore.Backup();
        }

        /// <summary>
        /// Backs up the component audit files.
        /// </summary>
        private void BackupAudits()
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.AuditDataDirectory, AuditBackupDirectory, DeploymentValues.SystemRoot);
            dataDirectoryBackupRestore.Backup();
        }

        /// <summary>
        /// Backs up the component metadata, including configuration and
        /// settings.
        /// </summary>
        private void BackupLegacyMetadata()
        {
            // The folder name must match the one RestoreLegacyServerRoot reads from, or the
            // restore will not find translat.txt.
            DirectoryInfo backupLegacyMetadataRoot = GetBackupDirectory("Track-It! Server");
            if (!Directory.Exists(backupLegacyMetadataRoot.FullName)) backupLegacyMetadataRoot.Create();

            if (File.Exists(DeploymentValues.TranslatFile.FullName))
            {
                String destinationFileName = Path.Combine(backupLegacyMetadataRoot.FullName, "translat.txt");
                // File.Copy is called without the overwrite flag. If translat.txt is already in
                // the backup folder, the copy throws IOException.
                File.Copy(DeploymentValues.TranslatFile.FullName, destinationFileName);
            }
            else
            {
                Log.Warn("Translat file not found. file={0}", DeploymentValues.TranslatFile);
            }
        }

        /// <summary>
        /// Backs up the License file.
        /// </summary>
        private void BackupLicense()
        {
            if (File.Exists(DeploymentValues.LicenseFile.FullName))
            {
                // The license is placed directly in the component backup root, not in a subfolder.
                String destinationFileName = Path.Combine(ComponentBackupRoot.FullName, "TrackIt.lic");
                // File.Copy is called without the overwrite flag. If TrackIt.lic is already in the
                // backup root, the copy throws.
                File.Copy(DeploymentValues.LicenseFile.FullName, destinationFileName);
            }
            else
            {
                Log.Warn("License file not found. file={0}", DeploymentValues.LicenseFile);
            }
        }

        /// <summary>
        /// Restores the component File Storage Repositories from the backup set.
        /// Overwrites or deletes all existing files.
        /// </summary>
        private void RestoreFileStorageRepositories()
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.FileStorageDataDirectory, FileStorageRepositoriesBackupDirectory, DeploymentValues.SystemRoot);
            // Passing true cleans the live folder before the copy, so files created since the
            // backup are deleted.
            dataDirectoryBackupRestore.Restore(true);
        }

        /// <summary>
        /// Restores the component User Profiles from the backup set.
        /// Overwrites or deletes all existing files.
        /// </summary>
        private void RestoreUserProfiles()
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.UserProfilesDirectory, UserProfilesBackupDirectory, DeploymentValues.SystemRoot);
            dataDirectoryBackupRestore.Restore(true);
        }

        /// <summary>
        /// Restores the component Custom Reports from the backup set.
        /// </summary>
        private void RestoreCustomResports()
        {
            // This restore is built without the file pattern used in BackupCustomReports, so it
            // uses DefaultFilePattern ("*"). It copies every file found in the backup folder.
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.ReportsDirectory, CustomReportsBackupDirectory, DeploymentValues.SystemRoot);
            // Passing false keeps the existing report files; files from the backup are copied over
            // them.
            dataDirectoryBackupRestore.Restore(false);
        }

        /// <summary>
        /// Restores the component audit files from the backup set.
        /// </summary>
        private void RestoreAudits()
        {
            DataDirectoryBackupRestore dataDirectoryBackupRestore = new DataDirectoryBackupRestore(DeploymentValues.AuditDataDirectory, AuditBackupDirectory, DeploymentValues.SystemRoot);
            dataDirectoryBackupRestore.Restore(true);
        }

        /// <summary>
        /// Restores the configuration files at the legacy server root
        /// from the backup set.
        /// </summary>
        private void RestoreLegacyServerRoot()
        {
            DirectoryInfo backupLegacyServerRoot = GetBackupDirectory("Track-It! Server");
            RestoreDirectory(backupLegacyServerRoot, DeploymentValues.LegacyServerRoot);
        }

        /// <summary>
        /// Restores the configuration files at the services root
        /// from the backup set.
        /// </summary>
        private void RestoreServicesRoot()
        {
            // The folder name must match the backup layout of the deployment catalog copy for the
            // services root.
            DirectoryInfo backupServicesRoot = GetBackupDirectory("Track-It! Services");
            RestoreDirectory(backupServicesRoot, DeploymentValues.ServicesRoot);
        }

        /// <summary>
        /// Gets the DirectoryInfo object for the specifed backup directory.
        /// </summary>
        /// <param name="directoryName">String containing the backup directory
        /// name.</param>
        /// <returns>DirectoryInfo object for the specifed backup directory.</returns>
        private DirectoryInfo GetBackupDirectory(String directoryName)
        {
            // Path.Combine appends the name to the component backup root. For example, root
            // C:\Backup\Server and name AuditData give C:\Backup\Server\AuditData.
            String backupDirectoryName = Path.Combine(this.ComponentBackupRoot.FullName, directoryName);
            return new DirectoryInfo(backupDirectoryName);
        }
    }
}
