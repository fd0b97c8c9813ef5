/*
 * Tests the earlier release steps: fixing the case of XML element names, configuring and packaging
 * the Mac audit file on first install, turning the old user sync files into an importer file, and
 * trimming add-in settings. Each test lays out the files a release shipped, runs Update, then
 * reads the results from root. The registry test is placed in the "Registry" xUnit collection, so
 * it does not run in parallel with other tests of that collection, and it deletes its keys in a
 * finally block.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Win32;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class FirstReleaseStepsTests
    {
        [Fact]
        public void FixXmlCaseRenamesTheAddressedElementsAndSavesOnlyChangedFiles()
        {
            using (var folder = new TestFolder())
            {
                // Only Configuration, RampComponent and SECTION are expected to change case; the
                // Value element keeps its capital.
                const string wrongCase =
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                    "<Configuration>\n" +
                    "  <RampComponent>\n" +
                    "    <SECTION name=\"a\"><Value>1</Value></SECTION>\n" +
                    "  </RampComponent>\n" +
                    "</Configuration>";
                // Saving would add an XML declaration, so an unchanged file must stay byte for byte.
                const string rightCase = "<configuration>\n  <addIns />\n</configuration>";
                folder.Write(@"Track-It! Services\ConfigurationData\Wrong.xml", wrongCase);
                folder.Write(@"Track-It! Services\ConfigurationData\GridManifests\Right.xml", rightCase);

                // The transform is called directly on the root, with no catalog or values
                // involved.
                FixXmlCaseCommand.ExecuteTransform(folder.Root);

                Assert.Equal(
                    wrongCase.Replace("Configuration>", "configuration>").Replace("RampComponent>", "rampComponent>").Replace("SECTION", "section"),
                    folder.Read(@"Track-It! Services\ConfigurationData\Wrong.xml"));
                // The file already in the right case, in a subfolder, must come out unchanged byte
                // for byte.
                Assert.Equal(rightCase, folder.Read(@"Track-It! Services\ConfigurationData\GridManifests\Right.xml"));
            }
        }

        [Fact]
        public void NotInstalledToThurstonConfiguresTheMacAuditFileThenPackagesIt()
        {
            using (var folder = new TestFolder())
            {
                // ShareName=TI is the share the new ServerURL line points at.
                DeploymentValues values = folder.Values("ShareName=TI");
                DeploymentCatalog catalog = folder.Catalog("1=Thurston");
                folder.Write(@"catalog\NotInstalledToThurston\Server\Track-It! Server\Audit\Mac\ITMA.conf", "ServerURL=smb://old/x\nLogLevel=1\n");
                // The expected line combines the machine name with the share name.
                string serverUrlLine = "ServerURL=smb://" + Environment.MachineName + "/TI";

                Assert.True(folder.Update(values, catalog, DeployableComponent.Server));

                // The old ServerURL line is removed and the new one comes after the kept LogLevel
                // line.
                Assert.Equal(new[] { "LogLevel=1", serverUrlLine }, File.ReadAllLines(folder.PathOf(@"root\Track-It! Server\Audit\Mac\ITMA.conf")));
                // Extracting the package shows it holds the configured file, not the one shipped
                // in the catalog.
                ZipFile.ExtractToDirectory(folder.PathOf(@"root\Track-It! Server\Audit\Mac\TI.zip"), folder.PathOf("package"));
                Assert.Contains(serverUrlLine, File.ReadAllLines(folder.PathOf(@"package\ITMA.conf")));
                // Installing the first release keeps the version at 1, since there is no later
                // release to move to.
                Assert.Equal("1", values.GetComponentVersionNumber(DeployableComponent.Server));
            }
        }

        [Fact]
        public void ThurstonToCarinaConvertsUserSyncIntoAnImporterFileWithAReadableSchedule()
        {
            const string oldConfig = @"Track-It! Server\User Synch\Config\";
            const string newConfig = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter";
            using (var folder = new TestFolder())
            {
                // The step needs CommonFilesFolder, so it is set to a folder inside the test
                // folder.
                DeploymentValues values = folder.Values("ComponentsPackageVersionNumber=1", "CommonFilesFolder=" + folder.PathOf("common"));
                DeploymentCatalog catalog = folder.Catalog("1=Thurston", "2=Carina");
                folder.Install("NotInstalledToThurston", DeployableComponent.ComponentsPackage, oldConfig + "UserSync.config",
                    "<usersync><table /><UserObject><name>Staff</name><class>Group</class><adspath>LDAP://cn=Staff</adspath><usertype>User</usertype></UserObject></usersync>");
                // The map's extname on the phone field is what the importer file must carry as
                // externalName.
                folder.Install("NotInstalledToThurston", DeployableComponent.ComponentsPackage, oldConfig + "UserSync.map",
                    "<usersync><directory active=\"yes\" type=\"ads\" bindString=\"LDAP://dc=example\"><table><field name=\"phone\" extname=\"telephoneNumber\" /></table></directory></usersync>");
                // The DEFAULT file already has a phone element under UserFields; the step writes
                // its result into the empty importer file installed next.
                folder.Install("NotInstalledToThurston", DeployableComponent.ComponentsPackage, newConfig + ".DEFAULT.xml",
                    "<configuration><rampComponent><section name=\"Mapping\"><section name=\"ActiveDirectory\">" +
                    "<section name=\"UserFields\"><phone columnName=\"phone\" /></section><section name=\"TechnicianFields\" /></section></section></rampComponent></configuration>");
                folder.Install("NotInstalledToThurston", DeployableComponent.ComponentsPackage, newConfig + ".xml", "<configuration />");

                Assert.True(folder.Update(values, catalog, DeployableComponent.ComponentsPackage));

                XDocument importer = XDocument.Load(folder.PathOf(Path.Combine("root", newConfig + ".xml")));
                Assert.Equal("telephoneNumber", importer.XPathSelectElement("//phone").Attribute("externalName").Value);
                // The Aquila-to-Pyxis step reads the schedule with these conversions.
                XElement monitoring = importer.XPathSelectElement("/configuration/rampComponent/section[@name='Monitoring']");
                // With no schedule in the old files, the expected result is scheduleType None, a
                // one-day interval (1440 minutes) and a time that parses.
                Assert.Equal("None", monitoring.Element("scheduleType").Value);
                Assert.Equal(TimeSpan.FromDays(1), TimeSpan.FromMinutes(Convert.ToInt32(monitoring.Element("interval").Value)));
                // TimeSpan.Parse throws on text it cannot read, which is what fails the test here.
                TimeSpan.Parse(monitoring.Element("time").Value);
            }
        }

        [Fact]
        public void PyxisToPhoenixRemovesTheBomCacheSettingsOfTheAdministrationAddIn()
        {
            using (var folder = new TestFolder())
            {
                const string addIn = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml";
                DeploymentValues values = folder.Values("ServerVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Pyxis", "2=Phoenix");
                // The Administration section holds two cache settings and one URL; only the URL is
                // meant to remain.
                folder.Install("NotInstalledToPyxis", DeployableComponent.Server, addIn,
                    "<configuration><addIns><section name=\"Administration\">" +
                    "<DataRefreshRateInMinutes>5</DataRefreshRateInMinutes><EnableDataSynchronization>true</EnableDataSynchronization><WhatsNewURL>u</WhatsNewURL>" +
                    "</section></addIns></configuration>");

                Assert.True(folder.Update(values, catalog, DeployableComponent.Server));

                XElement administration = XDocument.Load(folder.PathOf(Path.Combine("root", addIn))).XPathSelectElement("/configuration/addIns/section[@name='Administration']");
                // Comparing the full list of child names checks that both settings are gone and
                // nothing else was removed.
                Assert.Equal(new[] { "WhatsNewURL" }, administration.Elements().Select(element => element.Name.LocalName));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Server));
            }
        }
    }

    [Collection("Registry")]
    public class FirstReleaseStepsRegistryTests
    {
        private const string VendorKey = @"Software\Quariza Software";
        private const string NewKey = VendorKey + @"\Track-It!";
        /// <summary>
        /// The old key is the numbered subkey 8.0 below the new one, so the move lifts its values
        /// one level up.
        /// </summary>
        private const string OldKey = NewKey + @"\8.0";

        [Fact]
        public void ThurstonToCarinaFixesXmlCaseBeforeItsEditsAndMovesTheServerRegistryKey()
        {
            const string dataAccess = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DataAccess.xml";
            const string addIn = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml";
            const string translatKey = "Note: The results of this audit will not be available for viewing until a technician performs an audit merge.";
            using (var folder = new TestFolder())
            {
                try
                {
                    DeploymentValues values = folder.Values("ServerVersionNumber=1", "CommonFilesFolder=" + folder.PathOf("common"));
                    DeploymentCatalog catalog = folder.Catalog("1=Thurston", "2=Carina");
                    // This file is in the wrong case, while the check below selects lowercase
                    // names, so the case fix has to run before the capacity edit.
                    folder.Install("NotInstalledToThurston", DeployableComponent.Server, dataAccess,
                        "<Configuration><RampComponent><Section name=\"dbSessionPools\"><System connectionPoolCapacity=\"4\" /></Section></RampComponent></Configuration>");
                    // The empty URL elements are filled by the step; the check below looks for a
                    // documentation query in one of them.
                    folder.Install("NotInstalledToThurston", DeployableComponent.Server, addIn,
                        "<configuration><addIns name=\"Quariza.TrackIt.Application.AddIn\"><section name=\"Inventory\" /><section name=\"Administration\">" +
                        "<EvaluationGuideAndKeyFeaturesURL /><AdminGuideURL /><WhatsNewURL /><MySupportCenterURL /></section><section name=\"Dashboard\">" +
                        "<section name=\"HomePage\"><TopHomePageChartSQL /><BottomHomePageChartSQL /></section></section></addIns></configuration>");
                    folder.Install("NotInstalledToThurston", DeployableComponent.Server, @"Track-It! Server\trackit.ddf", "[TASKS]\nSTATUS=Char,True,,,\n");
                    // The translation text is quoted; the step is expected to drop the quotes.
                    folder.Install("NotInstalledToThurston", DeployableComponent.Server, @"Track-It! Server\translat.txt", "English\tde-DE\n" + translatKey + "\t\"Hinweis\"\n");
                    // Writing under HKEY_LOCAL_MACHINE needs rights to that hive, so the test must
                    // run with them.
                    using (RegistryKey oldKey = Registry.LocalMachine.CreateSubKey(OldKey))
                    {
                        oldKey.SetValue("InstallDir", "C:\\TrackIt");
                    }

                    Assert.True(folder.Update(values, catalog, DeployableComponent.Server));

                    XElement system = XDocument.Load(folder.PathOf(Path.Combine("root", dataAccess))).XPathSelectElement("/configuration/rampComponent/section[@name='dbSessionPools']/System");
                    Assert.Equal("10", system.Attribute("connectionPoolCapacity").Value);
                    Assert.Contains("?product=2&content=Documentation&version=9&",
                        XDocument.Load(folder.PathOf(Path.Combine("root", addIn))).XPathSelectElement("//EvaluationGuideAndKeyFeaturesURL").Value);
                    // The STATUS field's definition is rewritten as an index field with a trailing
                    // 0.
                    Assert.Contains("STATUS=DDFIndex,False,,,0", File.ReadAllLines(folder.PathOf(@"root\Track-It! Server\trackit.ddf")));
                    Assert.Contains(translatKey + "\tHinweis", File.ReadAllLines(folder.PathOf(@"root\Track-It! Server\translat.txt")));
                    // The numbered key is deleted after its values are moved to the key above it.
                    Assert.Null(Registry.LocalMachine.OpenSubKey(OldKey));
                    using (RegistryKey newKey = Registry.LocalMachine.OpenSubKey(NewKey))
                    {
                        Assert.Equal("C:\\TrackIt", newKey.GetValue("InstallDir"));
                    }
                    Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Server));
                }
                finally
                {
                    // Passing false means no exception if the vendor key was never created, so the
                    // cleanup cannot hide the test's own failure.
                    Registry.LocalMachine.DeleteSubKeyTree(VendorKey, false);
                }
            }
        }
    }
}
