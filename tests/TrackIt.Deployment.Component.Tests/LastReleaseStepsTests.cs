/*
 * Tests the later release steps that edit XML configuration, ini files and the registry. Text,
 * ChildNames and Select load an installed file from below root and query it by XPath, and the
 * registry test class reuses them. Each test installs the files one release shipped, runs Update
 * for the component and checks the edited files and the recorded version. The registry test
 * updates two components in turn and deletes every key it touched from both hives in a finally
 * block.
 */
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using TrackIt.Deployment.Common;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class LastReleaseStepsTests
    {
        /// <summary>
        /// Internal so the registry tests can build their paths from the same folder.
        /// </summary>
        internal const string ConfigurationData = @"Track-It! Services\ConfigurationData\";

        /// <summary>
        /// The text of the node the XPath selects in the installed file, or null when none.
        /// </summary>
        internal static string Text(TestFolder folder, string file, string xPath)
        {
            XmlNode node = Select(folder, file, xPath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// The selected element's child elements in order, each as its name followed by its name
        /// attribute (such as "sectionOptions").
        /// </summary>
        internal static string ChildNames(TestFolder folder, string file, string xPath)
        {
            // Unlike Text, this does not handle a missing node: a null from Select makes the call
            // throw. Elements without a name attribute add only their own name, as in
            // "Description".
            return string.Join(",", Select(folder, file, xPath).ChildNodes.OfType<XmlElement>().Select(element => element.Name + element.GetAttribute("name")));
        }

        private static XmlNode Select(TestFolder folder, string file, string xPath)
        {
            var document = new XmlDocument();
            // Paths are always relative to the installed root.
            document.Load(folder.PathOf(@"root\" + file));
            return document.SelectSingleNode(xPath);
        }

        [Fact]
        public void MensaToVolansRenamesThePagingSectionBeforeTheEditsThatAddressItByItsNewName()
        {
            using (var folder = new TestFolder())
            {
                DeploymentValues values = folder.Values("TrackItTechnicianWebVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Mensa", "2=Volans");
                const string web = ConfigurationData + "Quariza.TrackIt.Application.Web.xml";
                const string gridViews = "/configuration/rampComponent/section[@name='GridViews']";
                // The shipped GridViews holds a Paging section with a defaultMode setting, which
                // the step renames before it edits by the new names.
                folder.Install("NotInstalledToMensa", DeployableComponent.TrackItTechnicianWeb, web,
                    "<configuration><rampComponent><section name=\"GridViews\"><section name=\"Paging\"><defaultMode>Pages</defaultMode></section></section></rampComponent></configuration>");

                Assert.True(folder.Update(values, catalog, DeployableComponent.TrackItTechnicianWeb));

                string gridViewsChildren = ChildNames(folder, web, gridViews);
                // Description and the Options section come first, followed by the MobileGrid
                // entries the step adds.
                Assert.StartsWith("Description,sectionOptions,MobileGrid.1,", gridViewsChildren);
                Assert.EndsWith(",MobileGrid.9,MobileGrid.11,MobileGrid.12", gridViewsChildren);
                // defaultMode is renamed to defaultPagingMode and keeps its value, Pages;
                // defaultShowCount is added after it.
                Assert.Equal("defaultPagingMode,defaultShowCount", ChildNames(folder, web, gridViews + "/section[@name='Options']"));
                Assert.Equal("Pages", Text(folder, web, gridViews + "/section[@name='Options']/defaultPagingMode"));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.TrackItTechnicianWeb));
            }
        }

        [Fact]
        public void VolansToZeusAddsTheHelpDeskEventsAdministrationTechniciansAndMonitorSetting()
        {
            using (var folder = new TestFolder())
            {
                DeploymentValues values = folder.Values("MainVersionNumber=1");
                DeploymentCatalog catalog = folder.Catalog("1=Volans", "2=Zeus");
                const string helpDesk = ConfigurationData + "Quariza.TrackIt.Business.HelpDesk.xml";
                const string administration = ConfigurationData + "Quariza.TrackIt.Business.Administration.xml";
                // WorkOrderLifecycle already has notifications, so the Events section must be
                // inserted in front of it.
                folder.Install("NotInstalledToVolans", DeployableComponent.Main, helpDesk,
                    "<configuration><rampComponent><section name=\"EmailConversationManagement\"><enabled>true</enabled></section><section name=\"WorkOrderLifecycle\"><notifications /></section></rampComponent></configuration>");
                folder.Install("NotInstalledToVolans", DeployableComponent.Main, administration,
                    "<configuration><rampComponent name=\"Quariza.TrackIt.Business.Administration\" /></configuration>");
                // The ini file uses CRLF line ends, and the step adds SendAutoResponseOnAppend=1
                // to it.
                folder.Install("NotInstalledToVolans", DeployableComponent.Main, @"Track-It! Server\timonitor.ini", "[Receive]\r\nPort=110\r\n");

                Assert.True(folder.Update(values, catalog, DeployableComponent.Main));

                Assert.Equal("true", Text(folder, helpDesk, "/configuration/rampComponent/section[@name='EmailConversationManagement']/validateEmailAddresses"));
                // The Events section comes before the existing notifications element.
                Assert.Equal("sectionEvents,notifications", ChildNames(folder, helpDesk, "/configuration/rampComponent/section[@name='WorkOrderLifecycle']"));
                // A ShowTechnicians section is added to the previously empty rampComponent, with
                // WorkOrderTechnicians set to default.
                Assert.Equal("default", Text(folder, administration, "/configuration/rampComponent/section[@name='ShowTechnicians']/WorkOrderTechnicians"));
                Assert.Contains("SendAutoResponseOnAppend=1", folder.Read(@"root\Track-It! Server\timonitor.ini"));
                Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Main));
            }
        }
    }

    /// <summary>
    /// Zeus to Hercules moves fixed keys of the machine's and the user's registry, so it runs apart
    /// from the other registry tests.
    /// </summary>
    [Collection("Registry")]
    public class LastReleaseStepsRegistryTests
    {
        /// <summary>
        /// The old vendor key in both hives; the step moves its content to the new vendor key
        /// below.
        /// </summary>
        private const string OldKey = @"Software\Quariza Software";
        private const string NewKey = @"Software\DORVIMEX Software";
        private const string ConfigurationData = LastReleaseStepsTests.ConfigurationData;

        [Fact]
        public void ZeusToHerculesRenamesTheCompanyInFilesAndRegistryAndMigratesSettings()
        {
            const string addIn = ConfigurationData + "Quariza.TrackIt.Application.TechnicianClient.AddIn.xml";
            const string helpDesk = ConfigurationData + "Quariza.TrackIt.Business.HelpDesk.xml";
            const string administration = ConfigurationData + "Quariza.TrackIt.Business.Administration.xml";
            const string serviceManagement = ConfigurationData + "TrackIt.Core.ServiceManagement.SERVICE.xml";
            using (var folder = new TestFolder())
            {
                try
                {
                    // Both components start at version 1, which is Zeus in this catalog.
                    DeploymentValues values = folder.Values("CommonFilesFolder=" + folder.PathOf("common"), "DatabaseWorkVersionNumber=1", "MainVersionNumber=1");
                    DeploymentCatalog catalog = folder.Catalog("1=Zeus", "2=Hercules");
                    // The shipped files hold the old company prefix and settings in their old
                    // places, which the step renames or moves.
                    Install(folder, DeployableComponent.DatabaseWork,
                        @"Track-It! Server\SharedApp.config", "<configuration><host type=\"Quariza.TrackIt.Core.Host\" /></configuration>",
                        @"Track-It! Services\TIServiceManagement.exe.config", "<configuration><appSettings><add key=\"CommonFilesFolder\" value=\"\" /></appSettings></configuration>",
                        @"Track-It! Services\LanguageLoader.exe.config", "<configuration />",
                        @"Track-It! Services\TableEditor.exe.config", "<configuration />",
                        ConfigurationData + @"GridManifests\TrackIt.System.Manifest.xml", "<grid><columns schema=\"vlibrarybrowse\"><outdate rounddatetime=\"1\" /><duedate rounddatetime=\"1\" /></columns></grid>",
                        ConfigurationData + @"GridManifests\SampleGridManifest.xml", "<grid />",
                        ConfigurationData + @"GridManifests\SystemHealthMonitoredItemsPanel.SystemHealthItemsGrid.vHealthItem.Manifest.xml", "<grid />",
                        addIn, "<configuration><addIns><section name=\"Inventory\"><RemoteControlExecutableName /></section><section name=\"Administration\"><EvaluationGuideAndKeyFeaturesURL /><AdminGuideURL /><WhatsNewURL /><MySupportCenterURL /><OtherQuarizaSoftwareSolutionsURL /></section></addIns></configuration>",
                        helpDesk, "<configuration><rampComponent><section name=\"EmailConversationManagement\"><validateEmailAddresses>false</validateEmailAddresses></section></rampComponent></configuration>",
                        administration, "<configuration><rampComponent /></configuration>");
                    // The MAPI profile elements carry their names as attributes, which the step
                    // turns into sections.
                    Install(folder, DeployableComponent.Main,
                        serviceManagement, "<configuration><rampComponent><section name=\"AutoCreatedMapiProfiles\"><Inbound profilename=\"In\" /><Outbound profilename=\"Out\" /></section></rampComponent></configuration>");
                    // The machine key holds a value and a subkey with its own value, so the move
                    // must carry subkeys along.
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(OldKey + @"\Quariza Track-It!"))
                    {
                        key.SetValue("InstallDir", "C:\\TrackIt");
                        key.CreateSubKey("Settings").SetValue("Port", 9000);
                    }
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OldKey + @"\Track-It!"))
                    {
                        key.SetValue("User", "tech");
                    }

                    // Both components are updated, each recording its own version number.
                    Assert.True(folder.Update(values, catalog, DeployableComponent.DatabaseWork));
                    Assert.True(folder.Update(values, catalog, DeployableComponent.Main));

                    // The host type loses its company prefix.
                    Assert.Contains("type=\"TrackIt.Core.Host\"", folder.Read(@"root\Track-It! Server\SharedApp.config"));
                    // The empty CommonFilesFolder setting is filled with the full path from the
                    // values.
                    Assert.Equal(values.CommonFilesFolder.FullName, LastReleaseStepsTests.Text(folder, @"Track-It! Services\TIServiceManagement.exe.config", "/configuration/appSettings/add/@value"));
                    Assert.Equal("http://www.dorvimex.example/solutions", LastReleaseStepsTests.Text(folder, addIn, "/configuration/addIns/section[@name='Administration']/OtherTrackItSoftwareSolutionsURL"));
                    // The false setting moves from HelpDesk to a new EmailAddressValidation
                    // section in Administration, written as "False".
                    Assert.Equal("False", LastReleaseStepsTests.Text(folder, administration, "/configuration/rampComponent/section[@name='EmailAddressValidation']/enabled"));
                    Assert.Null(LastReleaseStepsTests.Text(folder, helpDesk, "//validateEmailAddresses"));
                    // The Inbound and Outbound elements become sections named after them.
                    Assert.Equal("sectionInbound,sectionOutbound", LastReleaseStepsTests.ChildNames(folder, serviceManagement, "/configuration/rampComponent/section[@name='AutoCreatedMapiProfiles']"));
                    // The profilename attribute becomes a ProfileName element with the same value.
                    Assert.Equal("Out", LastReleaseStepsTests.Text(folder, serviceManagement, "//section[@name='Outbound']/ProfileName"));
                    Assert.Null(Registry.LocalMachine.OpenSubKey(OldKey + @"\Quariza Track-It!"));
                    // The machine key is renamed as it moves, and its InstallDir value comes
                    // along.
                    Assert.Equal("C:\\TrackIt", Registry.LocalMachine.OpenSubKey(NewKey + @"\Track-It!").GetValue("InstallDir"));
                    Assert.Equal(9000, Registry.LocalMachine.OpenSubKey(NewKey + @"\Track-It!\Settings").GetValue("Port"));
                    // The whole old vendor key is gone from the current user's hive, not just its
                    // subkey.
                    Assert.Null(Registry.CurrentUser.OpenSubKey(OldKey));
                    Assert.Equal("tech", Registry.CurrentUser.OpenSubKey(NewKey + @"\Track-It!").GetValue("User"));
                    Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.DatabaseWork));
                    Assert.Equal("2", values.GetComponentVersionNumber(DeployableComponent.Main));
                }
                finally
                {
                    // Both hives and both vendor keys are cleared, because a failed run may leave
                    // keys under either name.
                    foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
                    {
                        root.DeleteSubKeyTree(OldKey, false);
                        root.DeleteSubKeyTree(NewKey, false);
                    }
                }
            }
        }

        /// <summary>
        /// Installs the (relative path, text) pairs as files the Zeus release shipped for the component.
        /// </summary>
        private static void Install(TestFolder folder, DeployableComponent component, params string[] pathsAndTexts)
        {
            // Entries come in pairs, path then text; an odd count would make the last read at i +
            // 1 go out of range.
            for (int i = 0; i < pathsAndTexts.Length; i += 2)
            {
                folder.Install("NotInstalledToZeus", component, pathsAndTexts[i], pathsAndTexts[i + 1]);
            }
        }
    }
}
