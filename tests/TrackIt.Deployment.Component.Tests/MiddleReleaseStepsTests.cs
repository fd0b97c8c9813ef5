/*
 * Drives whole release steps through TestFolder.Update, one test per release pair, and checks the
 * edited XML and INI files afterwards. Each test records the component's current version as 1 in
 * the values file and builds a two-entry catalog naming the releases. It installs fixture files
 * both under root and in the catalog step folder leading to the from-release, then runs Update
 * once per component. The Xml and Ini helpers read results back from the root copy. Each test ends
 * by checking that the values now record version 2 for every component it updated.
 */
using System.IO;
using System.Xml;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class MiddleReleaseStepsTests
    {
        /// <summary>
        /// Path segments use backslashes; TestFolder.PathOf turns them into the platform separator.
        /// </summary>
        private const string ConfigurationData = @"Track-It! Services\ConfigurationData\";
        private const string ServiceFile = ConfigurationData + "Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";
        private const string InventoryFile = ConfigurationData + "Quariza.TrackIt.Business.Inventory.xml";
        private const string ImporterFile = ConfigurationData + "Quariza.TrackIt.Core.DirectoryImporter.xml";
        private const string AddInFile = ConfigurationData + "Quariza.TrackIt.Application.TechnicianClient.AddIn.xml";
        private const string ExeConfigFile = @"Track-It! Services\TIServiceManagement.exe.config";
        private const string Services = "/configuration/rampComponent/section[@name='services']/";
        private const string Location = "/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']/";
        /// <summary>
        /// Minimal fixture for files that a step needs present but that start without any section.
        /// </summary>
        private const string EmptyRampComponent = "<configuration><rampComponent /></configuration>";

        /// <summary>
        /// The text (or attribute value) of the node that the XPath selects in the installed file
        /// under SystemRoot; null when it selects none.
        /// </summary>
        private static string Xml(TestFolder folder, string file, string xPath)
        {
            var document = new XmlDocument();
            document.Load(folder.PathOf(@"root\" + file));
            XmlNode node = document.SelectSingleNode(xPath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Value of key in section of the INI-style file installed under root, read through
        /// INIWrapper.
        /// </summary>
        private static string Ini(TestFolder folder, string file, string section, string key)
        {
            return new INIWrapper(folder.PathOf(@"root\" + file)).GetINIValue(section, key);
        }

        [Fact]
        public void CarinaToAquilaAddsTheAssetMonitorSetsTheBarcodeUserAndDisablesUnmappedDirectoryFields()
        {
            using (var folder = new TestFolder())
            {
                // The version numbers match the 1=Carina catalog entry, so Update runs the
                // Carina-to-Aquila step for each component. EnvironmentSuffix feeds the database
                // user name. CommonFilesFolder points inside the test folder so that a file
                // removal there can be checked.
                DeploymentValues values = folder.Values("ServiceManagementVersionNumber=1", "ServerVersionNumber=1", "EnvironmentSuffix=_QA", "CommonFilesFolder=" + folder.PathOf("common"));
                DeploymentCatalog catalog = folder.Catalog("1=Carina", "2=Aquila");
                const string dataAccessFile = ConfigurationData + "Quariza.TrackIt.Core.DataAccess.xml";
                const string defaultImporterFile = ConfigurationData + "Quariza.TrackIt.Core.DirectoryImporter.DEFAULT.xml";
                // The services section starts empty; the step is expected to add an AssetMonitor
                // entry to it.
                folder.Install("NotInstalledToCarina", DeployableComponent.ServiceManagement, ServiceFile, "<configuration><rampComponent><section name=\"services\" /></rampComponent></configuration>");
                folder.Install("NotInstalledToCarina", DeployableComponent.ServiceManagement, InventoryFile, EmptyRampComponent);
                folder.Install("NotInstalledToCarina", DeployableComponent.ServiceManagement, dataAccessFile,
                    "<configuration><rampComponent><section name=\"DatabaseConnections\"><Barcode user=\"TrackItApp\" /></section></rampComponent></configuration>");
                // An empty file whose removal by the step is asserted below.
                folder.Write(@"common\ComInterop\Quariza.TrackIt.Utility.DataEncrypter.dll", "");
                // Default mapping fixture: phone has no externalName, mail has one, and the LDAP
                // sid has externalName objectSid. These three cases give different expected
                // outcomes below.
                folder.Install("NotInstalledToCarina", DeployableComponent.Server, defaultImporterFile,
                    "<configuration><rampComponent><section name=\"Mapping\">" +
                    "<section name=\"ActiveDirectory\"><section name=\"UserFields\"><phone isMappingEnabled=\"True\" /><mail externalName=\"mail\" isMappingEnabled=\"True\" /></section><section name=\"TechnicianFields\" /></section>" +
                    "<section name=\"LDAP\"><section name=\"UserFields\"><sid externalName=\"objectSid\" isMappingEnabled=\"True\" /></section><section name=\"TechnicianFields\" /></section>" +
                    "</section></rampComponent></configuration>");
                // Per-installation importer settings with an LDAP location. The user password has
                // no externalName, the technician password has pwd, and the user sid has
                // objectSid.
                folder.Install("NotInstalledToCarina", DeployableComponent.Server, ImporterFile,
                    "<configuration><rampComponent><section name=\"DirectoryLocation\"><section name=\"locationList\"><location /></section>" +
                    "<section name=\"location\"><directoryType>LDAP</directoryType>" +
                    "<section name=\"UserFields\"><password isMappingEnabled=\"True\" /><sid externalName=\"objectSid\" isMappingEnabled=\"True\" /></section>" +
                    "<section name=\"TechnicianFields\"><password externalName=\"pwd\" isMappingEnabled=\"True\" /></section>" +
                    "</section></section></rampComponent></configuration>");

                // ServiceManagement is updated first and Server second; each call reads its own
                // recorded version from values.
                Assert.True(folder.Update(values, catalog, DeployableComponent.ServiceManagement));
                Assert.True(folder.Update(values, catalog, DeployableComponent.Server));

                Assert.NotNull(Xml(folder, ServiceFile, Services + "AssetMonitor"));
                Assert.Equal("15", Xml(folder, InventoryFile, "/configuration/rampComponent/section[@name='AssetMonitor']/monitoringCycle/@sleepMinutes"));
                // The suffix is appended to the existing user: TrackItApp plus _QA gives
                // TrackItApp_QA.
                Assert.Equal("TrackItApp_QA", Xml(folder, dataAccessFile, "/configuration/rampComponent/section[@name='DatabaseConnections']/Barcode/@user"));
                Assert.False(folder.Exists(@"common\ComInterop\Quariza.TrackIt.Utility.DataEncrypter.dll"));
                const string mapping = "/configuration/rampComponent/section[@name='Mapping']/section";
                // Traced from the fixtures: fields without externalName (phone, user password)
                // become False. Mail and the technician password, which have an externalName, stay
                // True. The user sid is set False in both files even though it names objectSid.
                Assert.Equal("False", Xml(folder, defaultImporterFile, mapping + "[@name='ActiveDirectory']/section[@name='UserFields']/phone/@isMappingEnabled"));
                Assert.Equal("True", Xml(folder, defaultImporterFile, mapping + "[@name='ActiveDirectory']/section[@name='UserFields']/mail/@isMappingEnabled"));
                Assert.Equal("False", Xml(folder, defaultImporterFile, mapping + "[@name='LDAP']/section[@name='UserFields']/sid/@isMappingEnabled"));
                Assert.Equal("False", Xml(folder, ImporterFile, Location + "section[@name='UserFields']/password/@isMappingEnabled"));
                Assert.Equal("True", Xml(folder, ImporterFile, Location + "section[@name='TechnicianFields']/password/@isMappingEnabled"));
                Assert.Equal("False", Xml(folder, ImporterFile, Location + "section[@name='UserFields']/sid/@isMappingEnabled"));
                // The update records the to-release version, 2, for each component it ran on.
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.ServiceManagement));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Server));
            }
        }

        [Fact]
        public void AquilaToPyxisAddsServiceSettingsAndMovesMonitorSchedulesIntoTheServicesSection()
        {
            using (var folder = new TestFolder())
            {
                // Both components start at 1, the Aquila entry, so the Aquila-to-Pyxis step runs
                // for TiApplication and then for ServiceManagement.
                DeploymentValues values = folder.Values("TiApplicationVersionNumber=1", "ServiceManagementVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Aquila", "2=Pyxis");
                const string administrationFile = ConfigurationData + "Quariza.TrackIt.Business.Administration.xml";
                folder.Install("NotInstalledToAquila", DeployableComponent.TiApplication, ExeConfigFile, "<configuration><configSections /><appSettings /></configuration>");
                // ServerPortValues starts empty and is expected to gain SSLPop3Port with the value
                // 995.
                folder.Install("NotInstalledToAquila", DeployableComponent.TiApplication, administrationFile,
                    "<configuration><rampComponent><section name=\"ServerPortValues\" /></rampComponent></configuration>");
                // PlugIns carries the 300-second interval that is expected to move into the
                // services section. RetiredMonitor is expected to be removed.
                folder.Install("NotInstalledToAquila", DeployableComponent.ServiceManagement, ServiceFile,
                    "<configuration><rampComponent>" +
                    "<section name=\"PlugIns\"><EnablePlugInRequestSupport>true</EnablePlugInRequestSupport><MonitorIntervalSeconds>300</MonitorIntervalSeconds></section>" +
                    "<section name=\"services\"><AssetMonitor /><PlugInRequestMonitor /><RetiredMonitor /></section>" +
                    "</rampComponent></configuration>");
                // This monitoringCycle, 15 minutes, is the source of the AssetMonitor
                // sleepInterval checked below; the section itself is expected to be removed.
                folder.Install("NotInstalledToAquila", DeployableComponent.ServiceManagement, InventoryFile,
                    "<configuration><rampComponent><section name=\"AssetMonitor\"><monitoringCycle enable=\"true\" sleepMinutes=\"15\" /></section></rampComponent></configuration>");
                folder.Install("NotInstalledToAquila", DeployableComponent.ServiceManagement, ConfigurationData + "Quariza.TrackIt.Core.Search.SERVICE.xml",
                    "<configuration><rampComponent><section name=\"General\" /></rampComponent></configuration>");
                // These files are installed as empty documents only so that the step's working
                // copy contains them; no assertion reads them.
                foreach (string name in new[] { "Core.SystemNotification", "Business.SoftwareLicensing", "Business.HelpDesk", "Business.ChangeManagement", "Business.Dashboard", "Core.DirectoryImporter" })
                {
                    folder.Install("NotInstalledToAquila", DeployableComponent.ServiceManagement, ConfigurationData + "Quariza.TrackIt." + name + ".xml", EmptyRampComponent);
                }
                // The only email input is [Notes] Enabled=1; afterwards the test expects an Email
                // section with EmailType LOTUS NOTES.
                folder.Install("NotInstalledToAquila", DeployableComponent.ServiceManagement, @"Track-It! Server\TIMonitor.ini", "[Notes]\nEnabled=1\n");

                Assert.True(folder.Update(values, catalog, DeployableComponent.TiApplication));
                Assert.True(folder.Update(values, catalog, DeployableComponent.ServiceManagement));

                // The exe.config gains an nhibernate section declaration and a reflection
                // optimizer setting of false.
                Assert.NotNull(Xml(folder, ExeConfigFile, "/configuration/configSections/section[@name='nhibernate']"));
                Assert.Equal("false", Xml(folder, ExeConfigFile, "/configuration/nhibernate/add[@key='hibernate.use_reflection_optimizer']/@value"));
                Assert.Equal("995", Xml(folder, administrationFile, "/configuration/rampComponent/section[@name='ServerPortValues']/SSLPop3Port"));
                // Worked conversions: sleepMinutes 15 becomes the time span 00:15:00, and
                // MonitorIntervalSeconds 300 becomes 00:05:00 on PlugInRequestMonitor.
                Assert.Equal("00:15:00", Xml(folder, ServiceFile, Services + "AssetMonitor/@sleepInterval"));
                Assert.Equal("00:05:00", Xml(folder, ServiceFile, Services + "PlugInRequestMonitor/@sleepInterval"));
                // After the move, the old interval element and the retired monitor are gone, and a
                // new schedule-description section exists.
                Assert.Null(Xml(folder, ServiceFile, Services + "RetiredMonitor"));
                Assert.Null(Xml(folder, ServiceFile, "/configuration/rampComponent/section[@name='PlugIns']/MonitorIntervalSeconds"));
                Assert.NotNull(Xml(folder, ServiceFile, "/configuration/rampComponent/section[@name='MonitorServiceScheduleOptionDescription']"));
                Assert.Null(Xml(folder, InventoryFile, "/configuration/rampComponent/section[@name='AssetMonitor']"));
                Assert.Equal("LOTUS NOTES", Ini(folder, @"Track-It! Server\TIMonitor.ini", "Email", "EmailType"));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.TiApplication));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.ServiceManagement));
            }
        }

        [Fact]
        public void PhoenixToCygnusSetsTheMergeLogShareAndAddsAuditFieldsAndImporterOptions()
        {
            using (var folder = new TestFolder())
            {
                // ServerHostName and ShareName form the UNC share \\srv\TI that the merge log path
                // is built on.
                DeploymentValues values = folder.Values("ServerVersionNumber=1", "ServerHostName=srv", "ShareName=TI");
                DeploymentCatalog catalog = folder.Catalog("1=Phoenix", "2=Cygnus");
                const string auditFile = @"Track-It! Server\auditcfg.ini";
                folder.Install("NotInstalledToPhoenix", DeployableComponent.Server, ServiceFile,
                    "<configuration><rampComponent><section name=\"PlugIns\"><MergeLogFile /></section></rampComponent></configuration>");
                // The existing Native174 value must survive while new Native, cardinality and
                // German entries are added.
                folder.Install("NotInstalledToPhoenix", DeployableComponent.Server, auditFile, "[Native]\nNative174=Chassis\n");
                folder.Install("NotInstalledToPhoenix", DeployableComponent.Server, ImporterFile,
                    "<configuration><rampComponent><section name=\"DirectoryLocation\"><section name=\"location\" /></section></rampComponent></configuration>");

                Assert.True(folder.Update(values, catalog, DeployableComponent.Server));

                // Path.Combine joins with the platform's separator, as the step does.
                Assert.Equal(Path.Combine(@"\\srv\TI", @"Data\audmerge.log"), Xml(folder, ServiceFile, "/configuration/rampComponent/section[@name='PlugIns']/MergeLogFile"));
                Assert.Equal("Chassis", Ini(folder, auditFile, "Native", "Native174"));
                Assert.Equal("Part Number", Ini(folder, auditFile, "Native", "Native180"));
                Assert.Equal("*", Ini(folder, auditFile, "DifferencingComponentCardinality", "MemoryDevice"));
                Assert.Equal("Gerätezuordner", Ini(folder, auditFile, "German", "Device Locator"));
                // The empty location section gains both importer options, each set to False.
                Assert.Equal("False", Xml(folder, ImporterFile, Location + "skipExtraValidation"));
                Assert.Equal("False", Xml(folder, ImporterFile, Location + "fetchAllSchemaFields"));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Server));
            }
        }

        [Fact]
        public void CygnusToMensaMovesThePurchaseOrderOptionEnablesSidMappingAndPointsFoldersAtThisInstallation()
        {
            using (var folder = new TestFolder())
            {
                // Server and Web both start at the Cygnus entry. CommonFilesFolder is the value
                // expected to replace old in the exe.config appSettings.
                DeploymentValues values = folder.Values("ServerVersionNumber=1", "WebVersionNumber=1", "CommonFilesFolder=" + folder.PathOf("common"));
                DeploymentCatalog catalog = folder.Catalog("1=Cygnus", "2=Mensa");
                folder.Install("NotInstalledToCygnus", DeployableComponent.Server, ExeConfigFile,
                    "<configuration><appSettings><add key=\"CommonFilesFolder\" value=\"old\" /></appSettings></configuration>");
                // AllowExternalPONumbers True in the add-in file is expected to move to the
                // Inventory file as lowercase true. The Professional Services section is expected
                // to be removed.
                folder.Install("NotInstalledToCygnus", DeployableComponent.Server, AddInFile,
                    "<configuration><addIns>" +
                    "<section name=\"Inventory\"><AllowExternalPONumbers>True</AllowExternalPONumbers></section>" +
                    "<section name=\"Professional Services\" />" +
                    "<section name=\"Administration\"><EvaluationGuideAndKeyFeaturesURL /><AdminGuideURL /><WhatsNewURL /><MySupportCenterURL /></section>" +
                    "</addIns></configuration>");
                folder.Install("NotInstalledToCygnus", DeployableComponent.Server, InventoryFile, EmptyRampComponent);
                // An ActiveDirectory location with sid mapping disabled in both field sections;
                // the step is expected to enable both.
                folder.Install("NotInstalledToCygnus", DeployableComponent.Server, ImporterFile,
                    "<configuration><rampComponent><section name=\"DirectoryLocation\"><section name=\"location\"><directoryType>ActiveDirectory</directoryType>" +
                    "<section name=\"UserFields\"><sid isMappingEnabled=\"False\" /></section><section name=\"TechnicianFields\"><sid isMappingEnabled=\"False\" /></section>" +
                    "</section></section></rampComponent></configuration>");
                // Written under root only, not through Install, so the catalog step folder does
                // not list it.
                folder.Write(@"root\Track-It! Server\trackit.cfg", "[ApplicationConfiguration]\nTrackItWebDataCacheDirectory=old\n");

                Assert.True(folder.Update(values, catalog, DeployableComponent.Server));
                Assert.True(folder.Update(values, catalog, DeployableComponent.Web));

                Assert.Equal(values.CommonFilesFolder.FullName, Xml(folder, ExeConfigFile, "/configuration/appSettings/add[@key='CommonFilesFolder']/@value"));
                Assert.Null(Xml(folder, AddInFile, "/configuration/addIns/section[@name='Inventory']/AllowExternalPONumbers"));
                Assert.Equal("true", Xml(folder, InventoryFile, "/configuration/rampComponent/AllowExternalPONumbers"));
                Assert.Null(Xml(folder, AddInFile, "/configuration/addIns/section[@name='Professional Services']"));
                // Only a substring is checked: the administration guide URL must contain
                // version=10.
                Assert.Contains("version=10", Xml(folder, AddInFile, "/configuration/addIns/section[@name='Administration']/AdminGuideURL"));
                Assert.Equal("True", Xml(folder, ImporterFile, Location + "section[@name='UserFields']/sid/@isMappingEnabled"));
                Assert.Equal("True", Xml(folder, ImporterFile, Location + "section[@name='TechnicianFields']/sid/@isMappingEnabled"));
                // The cache directory is rebuilt from SystemRoot, root joined with Web
                // Add-On\Cache, replacing old.
                Assert.Equal(Path.Combine(values.SystemRoot.FullName, @"Web Add-On\Cache"),
                    Ini(folder, @"Track-It! Server\trackit.cfg", "ApplicationConfiguration", "TrackItWebDataCacheDirectory"));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Server));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Web));
            }
        }
    }
}
