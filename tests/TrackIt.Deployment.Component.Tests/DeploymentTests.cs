/*
 * Tests manifests, release steps, the Web uninstaller and the base backup-restore against a
 * temporary catalog and root. Catalog folders are named for a step between releases, such as
 * NotInstalledToPyxis for the first install and PyxisToPhoenix for the next. File suffixes act as
 * directives: .DeleteFile, .MoveFile with a Destination line, .DeleteDirectory, and .template for
 * files whose ${Name} placeholders are filled from the deployment values. Update returns whether
 * the step succeeded and, on success, records the new version number in values.properties.
 */
using System;
using System.IO;
using System.Linq;
using TrackIt.Deployment.Common;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class DeploymentTests
    {
        [Fact]
        public void ManifestAppliesEachLaterStepsDirectives()
        {
            using (var folder = new TestFolder())
            {
                // Three releases, so the manifest at version 3 applies both the PyxisToPhoenix and
                // the PhoenixToCygnus directives.
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis", "2=Phoenix", "3=Cygnus");
                folder.Write(@"catalog\NotInstalledToPyxis\Web\bin\Old.dll", "old");
                folder.Write(@"catalog\NotInstalledToPyxis\Web\bin\Moved.dll", "moved");
                folder.Write(@"catalog\NotInstalledToPyxis\Web\Help\a.htm", "help");
                folder.Write(@"catalog\NotInstalledToPyxis\Web\Helpers.htm", "helpers");
                folder.Write(@"catalog\NotInstalledToPyxis\Web\web.config.template", "${ShareName}");
                folder.Write(@"catalog\PyxisToPhoenix\Web\bin\Old.dll.DeleteFile", "");
                folder.Write(@"catalog\PyxisToPhoenix\Web\bin\Moved.dll.MoveFile", @"Destination=lib\Moved.dll");
                folder.Write(@"catalog\PhoenixToCygnus\Web\Help.DeleteDirectory", "");

                // At version 1 only the first-install files count, and the template is listed
                // under its output name, web.config.
                ComponentManifest atPyxis = ComponentManifest.Build(catalog, "1", DeployableComponent.Web);
                ComponentManifest atCygnus = ComponentManifest.Build(catalog, "3", DeployableComponent.Web);

                Assert.Equal(new[] { @"bin\Moved.dll", @"bin\Old.dll", @"Help\a.htm", "Helpers.htm", "web.config" }, atPyxis.OrderBy(file => file));
                // At Cygnus Old.dll is deleted, Moved.dll sits at its Destination path and the
                // Help folder is gone; Helpers.htm survives even though its name starts with
                // "Help", so deleting a directory matches the whole folder name.
                Assert.Equal(new[] { "Helpers.htm", @"lib\Moved.dll", "web.config" }, atCygnus.OrderBy(file => file));
                // Obsolete files are those listed at an earlier release but gone now, including
                // the old path of the moved file and the file inside the deleted folder.
                Assert.Equal(new[] { @"bin\Moved.dll", @"bin\Old.dll", @"Help\a.htm" }, atCygnus.ObsoleteFiles.OrderBy(file => file));
                Assert.Equal(new[] { "Help" }, atCygnus.ObsoleteDirectories);
            }
        }

        [Fact]
        public void ReleaseStepDeploysResolvedFilesAndRecordsTheVersion()
        {
            using (var folder = new TestFolder())
            {
                // ShareName feeds ${ShareName} in the template; WebVersionNumber=1 puts the Web at
                // Pyxis.
                DeploymentValues values = folder.Values("ShareName=TrackItShare", "WebVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis", "2=Phoenix");
                folder.Install("NotInstalledToPyxis", DeployableComponent.Web, @"bin\Old.dll", "old");
                folder.Write(@"catalog\PyxisToPhoenix\Web\bin\Old.dll.DeleteFile", "");
                folder.Write(@"catalog\PyxisToPhoenix\Web\bin\New.dll", "new");
                folder.Write(@"catalog\PyxisToPhoenix\Web\web.config.template", "<share>${ShareName}</share><root>${ServicesRoot}</root>");

                Assert.True(folder.Update(values, catalog, DeployableComponent.Web));

                // ${ServicesRoot} is filled with the full path of the values' ServicesRoot.
                Assert.Equal("<share>TrackItShare</share><root>" + values.ServicesRoot.FullName + "</root>", folder.Read(@"root\web.config"));
                Assert.Equal("new", folder.Read(@"root\bin\New.dll"));
                Assert.False(folder.Exists(@"root\bin\Old.dll"));
                // The new version 2 is written to values.properties, not only held in memory.
                Assert.Contains("WebVersionNumber=2", folder.Read("values.properties"));
            }
        }

        [Fact]
        public void ReleaseStepWithAnUnknownTemplateValueFailsWithoutCommittingAndKeepsTheVersion()
        {
            using (var folder = new TestFolder())
            {
                DeploymentValues values = folder.Values("WebVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis", "2=Phoenix");
                // NoSuchValue is not among the values, so the template cannot be resolved.
                folder.Write(@"catalog\PyxisToPhoenix\Web\web.config.template", "${NoSuchValue}");
                folder.Write(@"catalog\PyxisToPhoenix\Web\bin\New.dll", "new");

                Assert.False(folder.Update(values, catalog, DeployableComponent.Web));

                // New.dll is a plain file in the same step, yet it is not deployed, so nothing
                // from the step is written once one file fails.
                Assert.False(folder.Exists(@"root\bin\New.dll"));
                Assert.Equal("1", values.GetComponentVersionNumber(DeployableComponent.Web));
            }
        }

        [Fact]
        public void WebUninstallerEmptiesTheWebKeysAndForgetsTheComponent()
        {
            using (var folder = new TestFolder())
            {
                // Three components are listed so the test can check that only Web is taken out and
                // the order of the rest is kept.
                DeploymentValues values = folder.Values("LocallyDeployedComponents=Server,Web,Console");
                // The three Web keys sit in two sections; Other shares a section with one of them
                // and has to survive.
                folder.Write(@"root\Track-It! Server\trackit.cfg",
                    "[WebAddon]\nWebServerName=web01\nWebServerURL=http://web01/trackit\n[ApplicationConfiguration]\nWebInstallUrl=http://web01/install\nOther=kept\n");

                ComponentUninstaller.Create(DeployableComponent.Web, values, folder.Catalog()).Uninstall();

                string cfg = folder.Read(@"root\Track-It! Server\trackit.cfg");
                // All three Web values are emptied, leaving no trace of the web server name.
                Assert.DoesNotContain("web01", cfg);
                Assert.Contains("Other=kept", cfg);
                Assert.Contains("LocallyDeployedComponents=Server,Console", folder.Read("values.properties"));
                // Any exception passes here; the test does not expect a particular type.
                Assert.ThrowsAny<Exception>(() => ComponentUninstaller.Create(DeployableComponent.Console, values, folder.Catalog()));
            }
        }

        [Fact]
        public void BaseBackupRestoreBringsBackTheManifestFilesPointingAtTheCurrentRoot()
        {
            using (var folder = new TestFolder())
            {
                // The host name and URL here are what the installed web.config embeds, and the
                // restore must replace them with the later values.
                DeploymentValues values = folder.Values("ServerHostName=helpdesk01", "WebUrl=http://helpdesk01/tiweb", "ShareName=share", "CommonFilesFolder=common", "WebVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis");
                string oldRoot = values.SystemRoot.FullName;
                // The installed web.config carries the old root and URL as plain text.
                folder.Install("NotInstalledToPyxis", DeployableComponent.Web, "web.config", "<root>" + oldRoot + "</root><url>http://helpdesk01/tiweb</url>");
                // The set needs its own copy of the values file before the backup runs.
                File.Copy(folder.PathOf("values.properties"), Path.Combine(folder.Dir("set").FullName, BackupSet.ValuesFileName));

                var backupSet = new BackupSet(folder.Dir("set"));
                ComponentBackupRestore backupRestore = new ComponentBackupRestoreFactory().Create(values, DeployableComponent.Web, backupSet);
                // IsType asserts the exact type, so the Web gets the base backup-restore and no
                // subclass.
                Assert.IsType<ComponentBackupRestore>(backupRestore);
                // An empty options collection is enough here; the Server option is the one the
                // tests set.
                backupRestore.Backup(new ComponentBackupOptions(), catalog);
                Assert.True(folder.Exists(@"set\Components\Web\web.config"));

                // values.properties is rewritten with a new SystemRoot, host and URL, and Refresh
                // makes the values object pick them up.
                folder.Write("values.properties", "SystemRoot=" + folder.PathOf("moved") + "\nServerHostName=helpdesk02\nWebUrl=https://hd02/web\nShareName=share\nCommonFilesFolder=common\nWebVersionNumber=1\n");
                values.Refresh();
                backupRestore.Restore(catalog);

                // The restored file lands under the new root, with both the root path and the URL
                // replaced.
                Assert.Equal("<root>" + folder.PathOf("moved") + "</root><url>https://hd02/web</url>", folder.Read(@"moved\web.config"));
            }
        }
    }
}
