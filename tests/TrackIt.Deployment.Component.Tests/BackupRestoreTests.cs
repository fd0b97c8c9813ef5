/*
 * Tests how the Server component's backup and restore treat its services configuration and data
 * folders. Each test installs files into a temporary folder, backs the component up into the set
 * folder with a chosen option, changes or moves the live files, then restores and checks what came
 * back. Install and Backup are shared helpers: Backup copies values.properties into the set, so it
 * runs after Install has built the values. StepFailureTests checks that a release step meeting a
 * malformed XML file reports failure and keeps the recorded version.
 */
using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.BackupRestores;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class BackupRestoreTests
    {
        /// <summary>
        /// Unlike the other paths, this one is relative to the installed root, so tests add the
        /// root\ prefix when they touch the live file.
        /// </summary>
        private const string ServicesConfig = @"Track-It! Services\ConfigurationData\Services.xml";
        private const string Translat = @"root\Track-It! Server\translat.txt";
        private const string Audit = @"root\AuditData\a.aud";
        private const string Profile = @"root\UserProfiles\tech\profile.xml";
        private const string Attachment = @"root\FileStorageData\1\attachment.bin";
        private const string UserReport = @"root\Reports\User.Mine.rpt";
        /// <summary>
        /// Where the Server's copies land inside the set folder; tests look for data folders below
        /// it, such as AuditData.
        /// </summary>
        private const string BackupRoot = @"set\Components\Server\";

        /// <summary>
        /// Installs the Server at version 1 with its services configuration and data folders, all
        /// below SystemRoot unless placed elsewhere.
        /// </summary>
        private static DeploymentValues Install(TestFolder folder, string auditDataDirectory = @"root\AuditData", string userProfilesDirectory = @"root\UserProfiles")
        {
            // The mail element is what the full restore must bring back after the test overwrites
            // this file with an empty configuration.
            folder.Install("NotInstalledToAquila", DeployableComponent.Server, ServicesConfig, "<configuration><mail /></configuration>");
            // Each file holds its own path as text, so after a restore a read can be compared with
            // the path constant.
            foreach (string file in new[] { Translat, Audit, Profile, Attachment, UserReport, @"root\Reports\Stock.rpt" })
            {
                folder.Write(file, file);
            }

            // ServerVersionNumber=1 matches the catalog entry "1=Aquila". The data directories
            // default to folders under root; the optional parameters let a test point one of them
            // elsewhere.
            return folder.Values("ServerHostName=host", "ShareName=share", "CommonFilesFolder=" + folder.PathOf("common"),
                "AuditDataDirectory=" + folder.PathOf(auditDataDirectory), "ReportsDirectory=" + folder.PathOf(@"root\Reports"),
                "UserProfilesDirectory=" + folder.PathOf(userProfilesDirectory), "FileStorageDataDirectory=" + folder.PathOf(@"root\FileStorageData"),
                "LicenseFile=" + folder.PathOf(@"root\TrackIt.lic"), "ServerVersionNumber=1");
        }

        /// <summary>
        /// Backs up the Server into the set folder "set", holding a copy of the values file.
        /// </summary>
        private static ComponentBackupRestore Backup(TestFolder folder, DeploymentValues values, DeploymentCatalog catalog, ServerBackupOption option)
        {
            folder.Write(@"set\" + BackupSet.ValuesFileName, folder.Read("values.properties"));
            // The backup-restore is bound to the set folder here, and both Backup and a later
            // Restore work against that set.
            ComponentBackupRestore backupRestore = new ComponentBackupRestoreFactory().Create(values, DeployableComponent.Server, new BackupSet(folder.Dir("set")));
            backupRestore.Backup(new ComponentBackupOptions { { DeployableComponent.Server, option } }, catalog);
            return backupRestore;
        }

        [Fact]
        public void FullBackupRestoresConfigurationAndDataFolders()
        {
            using (var folder = new TestFolder())
            {
                DeploymentCatalog catalog = folder.Catalog("1=Aquila");
                // Install runs first, as an argument, so its files and values exist before the
                // backup is taken.
                ComponentBackupRestore backupRestore = Backup(folder, Install(folder), catalog, ServerBackupOption.Full);
                // Files are both changed and deleted, so the restore has to overwrite existing
                // files and recreate missing ones.
                folder.Write(@"root\" + ServicesConfig, "<configuration />");
                folder.Write(Translat, "changed");
                folder.Write(Audit, "changed");
                folder.Write(Attachment, "changed");
                File.Delete(folder.PathOf(Profile));
                File.Delete(folder.PathOf(UserReport));

                backupRestore.Restore(catalog);

                Assert.Equal("<configuration><mail /></configuration>", folder.Read(@"root\" + ServicesConfig));
                foreach (string file in new[] { Translat, Audit, Profile, Attachment, UserReport })
                {
                    Assert.Equal(file, folder.Read(file));
                }
            }
        }

        [Fact]
        public void ExcludeAttachmentsLeavesOutFileStorageAndItsRestoreKeepsTheLiveFiles()
        {
            using (var folder = new TestFolder())
            {
                DeploymentCatalog catalog = folder.Catalog("1=Aquila");
                ComponentBackupRestore backupRestore = Backup(folder, Install(folder), catalog, ServerBackupOption.ExcludeAttachments);

                // Audit data is still backed up under this option; only FileStorageData is left
                // out.
                Assert.True(folder.Exists(BackupRoot + @"AuditData\a.aud"));
                Assert.False(folder.Exists(BackupRoot + "FileStorageData"));

                backupRestore.Restore(catalog);

                // The attachment keeps its installed text after the restore, so restoring a set
                // without file storage leaves the live files in place.
                Assert.Equal(Attachment, folder.Read(Attachment));
            }
        }

        [Fact]
        public void DataFolderOutsideSystemRootIsNotBackedUpAndFailsTheRestore()
        {
            using (var folder = new TestFolder())
            {
                DeploymentCatalog catalog = folder.Catalog("1=Aquila");
                folder.Write(@"elsewhere\UserProfiles\tech\profile.xml", "profile");
                // User profiles are placed outside root here, and the assertion below shows that
                // folder is skipped by the backup.
                Backup(folder, Install(folder, userProfilesDirectory: @"elsewhere\UserProfiles"), catalog, ServerBackupOption.Full);

                Assert.True(folder.Exists(BackupRoot + @"AuditData\a.aud"));
                Assert.False(folder.Exists(BackupRoot + "UserProfiles"));

                // A second install moves the audit data outside root, giving values that no longer
                // match the backed-up layout.
                DeploymentValues moved = Install(folder, auditDataDirectory: @"elsewhere\AuditData");
                folder.Write(@"elsewhere\AuditData\b.aud", "kept");
                // A fresh backup-restore reads the same set but with the moved values.
                ComponentBackupRestore backupRestore = new ComponentBackupRestoreFactory().Create(moved, DeployableComponent.Server, new BackupSet(folder.Dir("set")));
                Assert.Throws<InvalidOperationException>(() => backupRestore.Restore(catalog));
                // The file in the outside audit folder is untouched, so the failing restore did
                // not clear it first.
                Assert.Equal("kept", folder.Read(@"elsewhere\AuditData\b.aud"));
            }
        }
    }

    public class StepFailureTests
    {
        [Fact]
        public void PyxisToPhoenixWithMalformedAddInFileFailsAndKeepsTheVersion()
        {
            using (var folder = new TestFolder())
            {
                // Version 1 is Pyxis, and the add-in file below is left unclosed, so the
                // Pyxis-to-Phoenix step cannot parse it.
                DeploymentValues values = folder.Values("ServerVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis", "2=Phoenix");
                folder.Install("NotInstalledToPyxis", DeployableComponent.Server,
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "<configuration><addIns>");

                // Update reports the failure as false rather than by throwing.
                Assert.False(folder.Update(values, catalog, DeployableComponent.Server));

                Assert.Equal("1", values.GetComponentVersionNumber(DeployableComponent.Server));
            }
        }
    }
}
