/*
 * Queues, in its constructor, the ordered list of edits that move an installation from one release
 * to the next; the constructor does not run the edits. Each edit is a command object added to the
 * ComponentUpdateCommands list inherited from ReleaseUpdater. Most edit XML files by XPath,
 * appending, inserting, deleting or rewriting nodes, and a few touch INI files, registry keys or a
 * directory. Most commands are tagged PrepareUpdate, while the registry moves and the common-files
 * deletion are tagged CommitUpdate. Some entries depend on earlier ones: generateStatistics is
 * inserted before useProxyValidator, which the entry just before it inserts, so reordering the
 * list can break them.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Deployment.Interface;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
    /// <summary>
    /// Adds nothing beyond constants and a constructor. All of its behavior lies in the contents of
    /// the inherited ComponentUpdateCommands list that the constructor fills.
    /// </summary>
    internal class ZeusToHerculesUpdater : ReleaseUpdater
    {

        /// <summary>
        /// These are relative paths with no drive or root, so each locates a file only once it is
        /// combined with an installation folder supplied outside this class. Each file is named
        /// once here and reused by several commands, so renaming a file needs one edit.
        /// </summary>
        private const string WebRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.Web.xml";
        /// <summary>
        /// Receives the mobile web edits: five view-only field sections, the Announcements and
        /// Miscellaneous sections, and two notification fields in ViewWorkOrderFields.
        /// </summary>
        private const string WebMobileRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.Web.Mobile.xml";
        /// <summary>
        /// Receives the self-service edits: the WindowsAuthentication and CustomLinks sections,
        /// plus a companyName element inside its existing Miscellaneous section.
        /// </summary>
        private const string WebSelfServiceRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.Web.SelfService.xml";
        /// <summary>
        /// Holds the services section that gains ReportScheduleMonitor, whose sleepInterval of
        /// 00:01:00 reads as hh:mm:ss, so one minute. It also holds the PlugIns/AllGUIDs section,
        /// where seven plug-in guid attributes are overwritten.
        /// </summary>
        private const string ServiceManagementRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";
        /// <summary>
        /// Two importer files get the same ntLogin element. In this one it goes under
        /// DirectoryLocation/location. In the DEFAULT file below it goes under Mapping, once for
        /// ActiveDirectory and once for LDAP.
        /// </summary>
        private const string CoreDirectoryImporterRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter.xml";
        private const string CoreDirectoryImporterDefaultRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter.DEFAULT.xml";
        /// <summary>
        /// Gains a TechnicianWindowsAuthentication section whose flag is written as false.
        /// </summary>
        private const string CoreSecurityRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.Security.xml";
        /// <summary>
        /// The PRODUCT columns attribute in its Product search definition is replaced as a whole,
        /// not appended to.
        /// </summary>
        private const string CoreSearchServiceRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.Search.SERVICE.xml";
        /// <summary>
        /// Edited three times inside its NHibernate section: two flags are inserted ahead of
        /// existing elements and one node is deleted.
        /// </summary>
        private const string DataAccessConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DataAccess.xml";
        /// <summary>
        /// Its QueryBuilder element is deleted and then appended again. After that, a text
        /// replacement swaps one dialect class name everywhere in the file.
        /// </summary>
        private const string DashboardConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Dashboard.xml";
        /// <summary>
        /// Gains five report elements under the HelpDeskModule entry of its reports section, added
        /// in two separate groups further down the list.
        /// </summary>
        private const string ReportingConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml";
        /// <summary>
        /// Edited twice, both times through element text: the remote push executable near the top
        /// of the list and the remote control version further down.
        /// </summary>
        private const string InventoryConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml"; 


        /// <summary>
        /// Only builds the list; its parameters go straight to the base class. deploymentValues is
        /// read here just for CommonFilesFolder.FullName, which becomes a fixed string when the
        /// updater is constructed. One entry, MigrateMapiProfileNames, is created with no component
        /// or stage argument, unlike the others. The list keeps the order of the Add calls, which
        /// matters wherever one command anchors on a node that another creates.
        /// </summary>
        public ZeusToHerculesUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            //Set the new company configuration information
            ComponentUpdateCommands.Add(new QuarizaToDorvimexTransitionCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate));
            // Replaces the element's text with a bare executable name. It follows a transition
            // command that takes only the component and stage, with no file or path.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, InventoryConfigFile, @"/configuration/rampComponent/section[@name='RemoteControl']/remotePushExecutable", "RemotePush.exe"));

            //TRAC 15873
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.13", @"<MobileGrid.13 showCount=""true"" customFields=""asset_location, asset_dept, tcpip""/>"));
            // This command and its neighbors append MobileGrid.13 through MobileGrid.36, 24
            // elements in all, under the same GridViews section. Each passes the parent path and
            // the full path the new element will have. The element name at the end of that path
            // has to match the tag in the fragment.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.14", @"<MobileGrid.14 showCount=""true"" customFields=""username, workstat_location, workstat_dept, tcpip""/>"));
            // customFields is a comma-separated column list. MobileGrid.15 replaces the
            // workstation location and department used by MobileGrid.14 with hub columns, keeping
            // username and tcpip.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.15", @"<MobileGrid.15 showCount=""true"" customFields=""username, hub_location, hub_dept, tcpip""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.16", @"<MobileGrid.16 showCount=""true"" customFields=""username, asset_location, asset_dept, tcpip""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.17", @"<MobileGrid.17 showCount=""true"" customFields=""username, printer_location, printer_dept, tcpip""/>"));
            // Grids 17 through 19 repeat the same four-column shape of username, location,
            // department and tcpip, using printer, router and switch columns respectively.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.18", @"<MobileGrid.18 showCount=""true"" customFields=""username, router_location, router_dept, tcpip""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.19", @"<MobileGrid.19 showCount=""true"" customFields=""username, switch_location, switch_dept, tcpip""/>"));
            // MobileGrid.20 carries exactly the list of MobileGrid.14. The content is identical
            // but the elements stay separate because their names differ.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.20", @"<MobileGrid.20 showCount=""true"" customFields=""username, workstat_location, workstat_dept, tcpip""/>"));
            // MobileGrid.21 drops username from that list, leaving the two workstation columns and
            // tcpip.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.21", @"<MobileGrid.21 showCount=""true"" customFields=""workstat_location, workstat_dept, tcpip""/>"));
            // MobileGrid.22 repeats the three-column asset list of MobileGrid.13.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.22", @"<MobileGrid.22 showCount=""true"" customFields=""asset_location, asset_dept, tcpip""/>"));
            // MobileGrid.23 extends that three-column asset list with two workstation-state
            // columns, for five columns in total.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.23", @"<MobileGrid.23 showCount=""true"" customFields=""asset_location, asset_dept, tcpip, workstationstatesetby, workstationstatedate""/>"));
            // Grids 24 through 28 share the two-field list version, authorized. Grids 29 through
            // 33 below share productname, productversion, authorized.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.24", @"<MobileGrid.24 showCount=""true"" customFields=""version, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.25", @"<MobileGrid.25 showCount=""true"" customFields=""version, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.26", @"<MobileGrid.26 showCount=""true"" customFields=""version, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.27", @"<MobileGrid.27 showCount=""true"" customFields=""version, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.28", @"<MobileGrid.28 showCount=""true"" customFields=""version, authorized""/>"));
            // This line starts the productname, productversion, authorized run, which ends at
            // MobileGrid.33.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.29", @"<MobileGrid.29 showCount=""true"" customFields=""productname, productversion, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.30", @"<MobileGrid.30 showCount=""true"" customFields=""productname, productversion, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.31", @"<MobileGrid.31 showCount=""true"" customFields=""productname, productversion, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.32", @"<MobileGrid.32 showCount=""true"" customFields=""productname, productversion, authorized""/>"));
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.33", @"<MobileGrid.33 showCount=""true"" customFields=""productname, productversion, authorized""/>"));
            // MobileGrid.34 lists the owned and used license counts plus a localized status
            // description.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.34", @"<MobileGrid.34 showCount=""true"" customFields=""licenseowned, licenseused, statusdescription_local""/>"));
            // MobileGrid.35 uses mixed-case field names, unlike the other grids here, and the
            // string passes them through exactly as typed.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.35", @"<MobileGrid.35 showCount=""true"" customFields=""SerialNumber, Manufacturer, PurchaseDate""/>"));
            // MobileGrid.36 is the last of the run and the only grid listing assettype and
            // workstat_dept_num.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, @"/configuration/rampComponent/section[@name = 'GridViews']", @"/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.36", @"<MobileGrid.36 showCount=""true"" customFields=""assettype, workstat_dept, workstat_dept_num, workstat_location""/>"));
            // Appends a whole section to the root rampComponent, with the new section's name
            // attribute in its target path. The fragment is a verbatim string, so each doubled
            // quote becomes one quote in the XML. An XML parser normalizes the line breaks inside
            // the description attribute to spaces. Of its 27 field elements, only hardware and
            // software are set visible true; the rest use auto.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'ViewAssetFields']", @"<section name=""ViewAssetFields"" description=""The following fields may be displayed on the View-Only Asset form in specified order.
             Acceptable values for the visible attribute are:
               'true'  - always show this field, 
               'false' - never show this field, and 
               'auto'  - only show this field if it has a value"">
        <assetName visible=""auto""/>
        <auditDate visible=""auto""/>
        <id visible=""auto""/>
        <assetType  visible=""auto""/>
        <user visible=""auto""/>
        <location visible=""auto""/>
        <department visible=""auto""/>
        <departmentNumber visible=""auto""/>
        <retiredDate visible=""auto""/>
        <retiredBy visible=""auto""/>
        <text1 visible=""auto""/>
        <text2 visible=""auto""/>
        <text3 visible=""auto""/>
        <text4 visible=""auto""/>
        <text5 visible=""auto""/>
        <text6 visible=""auto""/>
        <description visible=""auto""/>
        <modem visible=""auto""/>
        <modemExtension visible=""auto""/>
        <network visible=""auto""/>
        <companyAssetTag visible=""auto""/>
        <companyAssetTagLastScanDate visible=""auto""/>
        <graphic visible=""auto""/>
        <hardware visible=""true""/>
        <software visible=""true""/>
        <trackedItems visible=""auto""/>
        <attachments visible=""auto""/>
</section>"));
            
            // Same shape as the asset section, for the program view: five fields, all auto. Extra
            // spaces, as in the softwareTitle tag, fall between the name and the attribute and do
            // not change the element.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'ViewProgramFields']", @"<section name=""ViewProgramFields"" description=""The following fields may be displayed on the View-Only program form in specified order.
             Acceptable values for the visible attribute are:
               'true'  - always show this field, 
               'false' - never show this field, and 
               'auto'  - only show this field if it has a value"">
        <programName visible=""auto""/>
        <publisher visible=""auto""/>
        <version visible=""auto""/>
        <softwareTitle  visible=""auto""/>
        <installationCount visible=""auto""/>
</section>"));
            // File view section with nine fields, all auto. The order written here is the display
            // order that the section's own description refers to.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'ViewFileFields']", @"<section name=""ViewFileFields"" description=""The following fields may be displayed on the View-Only file form in specified order.
             Acceptable values for the visible attribute are:
               'true'  - always show this field, 
               'false' - never show this field, and 
               'auto'  - only show this field if it has a value"">
        <fileName visible=""auto""/>
        <fileSize visible=""auto""/>
        <fileDescription visible=""auto""/>
        <fileVendor  visible=""auto""/>
        <fileVersion  visible=""auto""/>
        <productName  visible=""auto""/>
        <productVersion visible=""auto""/>
        <softwareTitle  visible=""auto""/>
        <installationCount visible=""auto""/>
</section>"));
            // Title view section with six fields, all auto, including the license counts and title
            // status.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'ViewTitleFields']", @"<section name=""ViewTitleFields"" description=""The following fields may be displayed on the View-Only title form in specified order.
             Acceptable values for the visible attribute are:
               'true'  - always show this field, 
               'false' - never show this field, and 
               'auto'  - only show this field if it has a value"">
        <titleName visible=""auto""/>
        <publisher visible=""auto""/>
        <licensesOwned visible=""auto""/>
        <licensesAssigned visible=""auto""/>
        <assetsWithoutALicense  visible=""auto""/>
        <titleStatus  visible=""auto""/>
</section>"));
            // Tracked-item view section with 27 fields, all auto. It covers purchase, lease,
            // maintenance and warranty data and ends with the numbered custom fields.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'ViewTrackedItemFields']", @"<section name=""ViewTrackedItemFields"" description=""The following fields may be displayed on the View-Only tracked item form in specified order.
             Acceptable values for the visible attribute are:
               'true'  - always show this field, 
               'false' - never show this field, and 
               'auto'  - only show this field if it has a value"">
        <productDescription visible=""auto""/>
        <productType visible=""auto""/>
        <serialNumber visible=""auto""/>
        <manufacturer visible=""auto""/>
        <partNumber  visible=""auto""/>
        <installedBy  visible=""auto""/>
        <dateInstalled  visible=""auto""/>
        <comments  visible=""auto""/>
        <poNumber  visible=""auto""/>
        <datePurchased  visible=""auto""/>
        <vendor  visible=""auto""/>
        <price  visible=""auto""/>
        <leaseNumber  visible=""auto""/>
        <leaseExpirationDate  visible=""auto""/>
        <leaseVendor  visible=""auto""/>
        <leasePrice  visible=""auto""/>
        <maintenanceExpirationDate  visible=""auto""/>
        <maintenanceVendor  visible=""auto""/>
        <referenceNumber  visible=""auto""/>
        <maintenanceCost  visible=""auto""/>
        <warrantyExpirationDate  visible=""auto""/>
        <customDecimal1  visible=""auto""/>
        <customDate1  visible=""auto""/>
        <customText1  visible=""auto""/>
        <customInteger1  visible=""auto""/>
        <customDate2  visible=""auto""/>
        <customText2  visible=""auto""/>
</section>"));
            // The default notification is count 3 with interval 5. Under the rules in the
            // description, that means three notifications five minutes apart, so the third appears
            // ten minutes after the first.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'Announcements']", @"<section name=""Announcements"" description=""'notification' specifies the number of times and how many minutes 
  apart new announcement notifications are displayed. 
  The 'count' attribute specifies the number of times with which new announcement notifications are shown. 
  Acceptable values for count are: 
      a) 'off' or 0  - turns off notifications 
      b) 'once' or 1 - shows only one notification 
      c) 'continuous', repeats notifications until new announcements are viewed by the technician 
      d) an integer (0 thru n) - shows the notification this many times 
  The 'interval' attribute specifies the number of minutes between new announcement notifications. Acceptable values are positive integers."">
        <notification count=""3"" interval=""5"" />
</section>"));
            // Inserts before the existing integer element instead of appending. The arguments are
            // the parent path, the new node's path, the anchor path and the position, in that
            // order.
            ComponentUpdateCommands.Add(new InsertChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']", @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/notificationBccAddress", @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/integer", @"<notificationBccAddress visible=""auto""/>", XmlUtility.InsertPositonType.Before));
            // Also anchored before integer. If each insert lands directly in front of the anchor,
            // running the Bcc command first leaves the order notificationBccAddress,
            // notificationCcAddress, integer.
            ComponentUpdateCommands.Add(new InsertChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']", @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/notificationCcAddress", @"/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/integer", @"<notificationCcAddress visible=""auto""/>", XmlUtility.InsertPositonType.Before));
            // This Miscellaneous section belongs to the mobile file. The later companyName edit
            // targets a Miscellaneous section in the self-service file, a different document.
            // useNumberInputFields starts as en-US only; per its description, '*' would select all
            // cultures.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebMobileRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'Miscellaneous']", @"<section name=""Miscellaneous"" description=""Miscellaneous configuration options."">
        <useNumberInputFields description=""Cultures for which type='number' should be used for numeric HTML input fields. By default, type='text' will be used. Separate culture codes by comma, or use '*' for all cultures."">en-US</useNumberInputFields>
</section>"));

            // Adds the NTACCOUNT mapping from sAMAccountName to the technician fields of the
            // configured directory location, as a non-key field with mapping enabled.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, CoreDirectoryImporterRampConfigFile, @"/configuration/rampComponent/section[@name = 'DirectoryLocation']/section[@name = 'location']/section[@name = 'TechnicianFields']", @"/configuration/rampComponent/section[@name = 'DirectoryLocation']/section[@name = 'location']/section[@name = 'TechnicianFields']/ntLogin", @"<ntLogin externalName=""sAMAccountName"" columnName=""NTACCOUNT"" metadataId=""7184"" isMappingEnabled=""True"" isKeyField=""False"" />"));
            // Writes the same element into the ActiveDirectory block of the DEFAULT importer file.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, CoreDirectoryImporterDefaultRampConfigFile, @"/configuration/rampComponent/section[@name = 'Mapping']/section[@name = 'ActiveDirectory']/section[@name = 'TechnicianFields']", @"/configuration/rampComponent/section[@name = 'Mapping']/section[@name = 'ActiveDirectory']/section[@name = 'TechnicianFields']/ntLogin", @"<ntLogin externalName=""sAMAccountName"" columnName=""NTACCOUNT"" metadataId=""7184"" isMappingEnabled=""True"" isKeyField=""False"" />"));
            // The LDAP block gets the same column and metadataId, but with isMappingEnabled False,
            // unlike the ActiveDirectory block above.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, CoreDirectoryImporterDefaultRampConfigFile, @"/configuration/rampComponent/section[@name = 'Mapping']/section[@name = 'LDAP']/section[@name = 'TechnicianFields']", @"/configuration/rampComponent/section[@name = 'Mapping']/section[@name = 'LDAP']/section[@name = 'TechnicianFields']/ntLogin", @"<ntLogin externalName="""" columnName=""NTACCOUNT"" metadataId=""7184"" isMappingEnabled=""False"" isKeyField=""False"" />"));

            // The XML comment inside the fragment is added along with the section, so it ends up
            // in the edited file next to the flag it describes.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, CoreSecurityRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'TechnicianWindowsAuthentication']", @"<section name=""TechnicianWindowsAuthentication"">
          <!-- This value controls whether Technician Windows Authentication is permitted. It defaults to false. -->
          <windowsAuthenticationEnabled>false</windowsAuthenticationEnabled>
</section>"));
            // Adds the pass-through settings in a disabled state, together with an empty domain
            // element.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebSelfServiceRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'WindowsAuthentication']", @"<section name=""WindowsAuthentication"">
          <!-- This value controls if Pass-Through Windows Authentication may be used by entering Windows credentials on the login screen. It defaults to false. -->
          <passThroughEnabled>false</passThroughEnabled>
          <!-- This value is the default domain to be used by users attempting to login to Track-It! by using their windows credentials. It defaults to an empty string. -->
          <passThroughDomain></passThroughDomain>
</section>"));
            // Both custom links are added with visible false. The fragment is a single line, with
            // only spaces between the tags.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebSelfServiceRampConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'CustomLinks']", @"<section name=""CustomLinks"">   <link1 url=""http://intranet"" text=""Intranet"" visible=""false""/>   <link2 url=""http://www.dorvimex.example"" text=""DORVIMEX Software"" visible=""false""/></section>"));
            // Appends into the existing Miscellaneous section of the self-service file. Because
            // the verbatim string spans two lines, the element's content is a single line break.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, WebSelfServiceRampConfigFile, @"/configuration/rampComponent/section[@name='Miscellaneous']", @"/configuration/rampComponent/section[@name='Miscellaneous']/companyName", @"<companyName description=""The company name displayed in the header panel. If blank, uses the company name from the license file."">
</companyName>"));

            // Perform the necessary custom registry migrations.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Quariza Track-It!", Registry.LocalMachine, @"Software\DORVIMEX Software\Track-It!"));
            // Unlike the file edits, the registry moves are tagged CommitUpdate. This move and the
            // one just above move two different source keys into the same destination key under
            // LocalMachine.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Track-It!", Registry.LocalMachine, @"Software\DORVIMEX Software\Track-It!"));
            // The web keys pair up the same way: two source key names, one shared destination.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Quariza Track-It! Web", Registry.LocalMachine, @"Software\DORVIMEX Software\Track-It! Web"));
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Track-It! Web", Registry.LocalMachine, @"Software\DORVIMEX Software\Track-It! Web"));
            // Moves the whole vendor key, not single product keys, so everything beneath it goes
            // along. CurrentUser is the hive of the account running the updater.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate, Registry.CurrentUser, @"Software\Quariza Software", Registry.CurrentUser, @"Software\DORVIMEX Software"));

            // Delete the common files directory
            ComponentUpdateCommands.Add(new Delete10CommonFilesDirectoryCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.CommitUpdate));

            //Fix paths for service management
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\TIServiceManagement.exe.config", "/configuration/appSettings/add[@key='CommonFilesFolder']/@value", deploymentValues.CommonFilesFolder.FullName));

            //TRAC 16038
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, @"/configuration/rampComponent/section[@name='services']", @"/configuration/rampComponent/section[@name='services']/ReportScheduleMonitor",
            "<ReportScheduleMonitor priority=\"normal\" class=\"TrackIt.Business.Reporting.ScheduledReports.ReportScheduleMonitor,TrackIt.Business.Reporting\" enable=\"true\" scheduleType=\"Interval\" sleepInterval=\"00:01:00\" scheduleTime=\"00:00:00\" verboseLogging=\"false\"/> "));
            //TRAC 15850
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/MailMonitor/@guid", "32B9E800-0A21-4599-AB5E-F21B11DE0442"));
            // Together with the MailMonitor line above, these seven commands each overwrite one
            // plug-in's guid attribute under AllGUIDs with a fixed value, used exactly as given.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditMonitor/@guid", "CD69E280-3700-4495-9B59-16517721776E"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/DataMaint/@guid", "B69FFAC3-22D2-4EF3-8493-AC2C4A7C2BA2"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditMerge/@guid", "ED12AA2D-2185-4C42-A087-B3FE3002B279"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AssetDiscovery/@guid", "D16CFB9F-4CAE-4BA1-8B4C-5845907B9952"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/UpdateMonitor/@guid", "0D2C4315-3A31-43BC-8E8F-EB53F1ECB98F"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ServiceManagementRampConfigFile, "/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditServer/@guid", "A42257AE-DE67-4B73-A24F-840B294A4A1A"));

            //TRAC 15540: Remove Operating Schedule
            ComponentUpdateCommands.Add(new DeleteNodeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml", @"/configuration/rampComponent/section[@name='OperatingSchedule']"));
            // Removes the comment whose text matches this START marker. The section it bracketed
            // is deleted by the command just before.
            ComponentUpdateCommands.Add(new DeleteCommentCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml", @"Section for Operating Hours Configuration Panel : START"));
            // Removes the matching END marker, so no marker comment is left behind once the
            // section itself is gone.
            ComponentUpdateCommands.Add(new DeleteCommentCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml", @"Section for Operating Hours Configuration Panel : END"));


            //TRAC 15524: Connection stale on revalidation.
            ComponentUpdateCommands.Add(new InsertChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DataAccessConfigFile, @"/configuration/rampComponent/section[@name='NHibernate']", @"/configuration/rampComponent/section[@name='NHibernate']/useProxyValidator", @"/configuration/rampComponent/section[@name='NHibernate']/cacheExpiration", @"<useProxyValidator>false</useProxyValidator>", XmlUtility.InsertPositonType.Before));

            //TRAC 15529: NHibernate performance counters
            ComponentUpdateCommands.Add(new InsertChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DataAccessConfigFile, @"/configuration/rampComponent/section[@name='NHibernate']", @"/configuration/rampComponent/section[@name='NHibernate']/generateStatistics", @"/configuration/rampComponent/section[@name='NHibernate']/useProxyValidator", @"<generateStatistics>false</generateStatistics>", XmlUtility.InsertPositonType.Before));

            //TRAC 15527: Upgrade to Nhibernate 3.3.1.GA
            ComponentUpdateCommands.Add(new DeleteNodeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DashboardConfigFile, "/configuration/rampComponent/QueryBuilder"));
            // Follows a delete of QueryBuilder, so this appends one fresh element. The element's
            // attribute name is the MsSql2000Dialect class name, and its value is a query builder
            // type with its assembly.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DashboardConfigFile, @"/configuration/rampComponent", @"/configuration/rampComponent/QueryBuilder",
            "<QueryBuilder NHibernate.Dialect.MsSql2000Dialect=\"TrackIt.Business.Dashboard.DashboardImpl.SQLQueryBuilder, TrackIt.Business.Dashboard.DashboardImpl\" />"));
            // Works on the whole file text. A second run finds nothing to replace, because after
            // the first run NHibernate.Dialect.Oracle10gDialect no longer contains
            // NHibernate.Dialect.OracleDialect.
            ComponentUpdateCommands.Add(new StringReplaceCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DashboardConfigFile, @"NHibernate.Dialect.OracleDialect", @"NHibernate.Dialect.Oracle10gDialect", RegexOptions.None));


            //TRAC 15515: NH 3.3.1.GA breaks Dynamic Filter criteria
            ComponentUpdateCommands.Add(new DeleteNodeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, DataAccessConfigFile,  "/configuration/rampComponent/section[@name='NHibernate']/queryDuplicateRemoval"));

            // TRAC 18327: Validate email addresses configuration
            ComponentUpdateCommands.Add(new MoveValidateEmailAddressesConfigurationCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate));

            //TRAC 19484, 19560:  Updated search table definition to include new product part number field and correct sort order for type field.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, CoreSearchServiceRampConfigFile, "/configuration/rampComponent/section[@name='SearchDefinitions']/section[@name='Product']/section[@name='Tables']/PRODUCT/@columns", "PRODUCT,VENDOR,MANUFACT,SUPPORT,MAINTENANC,CONTACT,PART_NUM,TYPE"));

            //TRAC 17373: Change the company name
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", @"English", @"Fabrikam Systems Corp.", "DORVIMEX Software, Inc."));
            // The same key and value go into each of five language sections of the audit INI file:
            // English above, then French, Portuguese, German and Spanish.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", @"French", @"Fabrikam Systems Corp.", "DORVIMEX Software, Inc."));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", @"Portuguese", @"Fabrikam Systems Corp.", "DORVIMEX Software, Inc."));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", @"German", @"Fabrikam Systems Corp.", "DORVIMEX Software, Inc."));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", @"Spanish", @"Fabrikam Systems Corp.", "DORVIMEX Software, Inc."));

            //TRAC 15789: Removal of Help Desk Module
            //Add the new reports that were accidentally taken out in this release item
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ReportingConfigFile, @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']", @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']/SS_wo", "<SS_wo filename=\"SS_wo.rpt\" reportTitle=\"Work Orders\" reportType=\"Printing\" reportSource=\"System\" securityEnabled=\"true\" isLocalizable=\"True\" supportsGridFilter=\"false\" usesColumnMapping=\"false\" />"));
            // Second report of this group. Its reportTitle repeats the first one's, and the
            // elements are told apart by element name and filename.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ReportingConfigFile, @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']", @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']/SS_RFC_wo", "<SS_RFC_wo filename=\"SS_RFC_wo.rpt\" reportTitle=\"Work Orders\" reportType=\"Printing\" reportSource=\"System\" securityEnabled=\"true\" isLocalizable=\"True\" supportsGridFilter=\"false\" usesColumnMapping=\"false\" />"));
            // The type, subtype and category listing is a Standard report, while the two
            // work-order reports above are Printing reports.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ReportingConfigFile, @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']", @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']/HD_TypesSubtypesCategories", "<HD_TypesSubtypesCategories filename=\"HD_TypesSubtypesCategories.rpt\" reportTitle=\"RPT_Type, Subtype and Category Listing\" reportType=\"Standard\" reportSource=\"System\" securityEnabled=\"true\" isLocalizable=\"True\" supportsGridFilter=\"false\" usesColumnMapping=\"false\" />"));

            //Grid manifest cleanup
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml", @"/grid/columns[@schema='vlibrarybrowse']/outdate/@rounddatetime", @"0"));
            // Both vlibrarybrowse date columns, outdate above and duedate here, get rounddatetime
            // set to 0. The root of this manifest is grid, not configuration.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml", @"/grid/columns[@schema='vlibrarybrowse']/duedate/@rounddatetime", @"0"));

          
            //TRAC 16379: Upgrade remote control to Remote 11.2, update version number in configuration file Quariza.TrackIt.Business.Inventory.xml. 
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, InventoryConfigFile, @"/configuration/rampComponent/section[@name='RemoteControl']/remoteControlVersion", @"11.2.12249"));

            //TRAC 14501: MAPI profile name
            ComponentUpdateCommands.Add(new MigrateMapiProfileNames());

            //TRAC 16110: Support multiple Windows versions in the Tech Client in the installer
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\TrackIt.Application.TechnicianClient.xml", @"/configuration/rampComponent", @"/configuration/rampComponent/section[@name = 'miscellaneous']", @"<section name=""miscellaneous"">
</section>"));

            //TRAC 16356, TRAC 16270
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Inventory']/RemoteControlExecutableName", "DORVIMEX Software\\DORVIMEX Track-It! Remote\\Guest\\ngstw32.exe"));
            // Keeps the older executable path in a new Legacy element, appended under Inventory
            // next to the element whose text was just replaced.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Inventory']", @"/configuration/addIns/section[@name='Inventory']/LegacyRemoteControlExecutableName", @"<LegacyRemoteControlExecutableName>Quariza Software\Remote\Guest\ngstw32.exe</LegacyRemoteControlExecutableName>"));
            // These four administration URL elements get identical text, which keeps a {0}
            // composite-format placeholder for one argument.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Administration']/EvaluationGuideAndKeyFeaturesURL", @"http://support.numarasoftware.example/support/updates.asp?product=2&content=Documentation&version=11&Offering=2&Lang={0}"));
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Administration']/AdminGuideURL", @"http://support.numarasoftware.example/support/updates.asp?product=2&content=Documentation&version=11&Offering=2&Lang={0}"));
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Administration']/WhatsNewURL", @"http://support.numarasoftware.example/support/updates.asp?product=2&content=Documentation&version=11&Offering=2&Lang={0}"));
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Administration']/MySupportCenterURL", @"http://support.numarasoftware.example/support/updates.asp?product=2&content=Documentation&version=11&Offering=2&Lang={0}"));
            // Last of the URL updates and the only one without a placeholder.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", @"/configuration/addIns/section[@name='Administration']/OtherTrackItSoftwareSolutionsURL", @"http://www.dorvimex.example/solutions"));

            //TRAC 16308: Work Order and Change Request Reports
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ReportingConfigFile, @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']", @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']/HD_R28OpenWObyTech", "<HD_R28OpenWObyTech filename=\"HD_R28OpenWObyTech.rpt\" reportTitle=\"Open Work Orders by Technician within the last 7 days\" reportType=\"Standard\" reportSource=\"System\" securityEnabled=\"true\" isLocalizable=\"True\" supportsGridFilter=\"false\" usesColumnMapping=\"false\" />"));
            // Second of this report pair. It differs from the first by its title and by setting
            // supportsGridFilter to true.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.DatabaseWork, UpdateExecutionContext.PrepareUpdate, ReportingConfigFile, @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']", @"configuration/rampComponent/section[@name='reports']/section[@name='TrackIt.Application.TechnicianClient.AddIn.HelpDesk.HelpDeskModule']/HD_R29ComplWObyTech", "<HD_R29ComplWObyTech filename=\"HD_R29ComplWObyTech.rpt\" reportTitle=\"Completed Work Orders by Technician within the last 7 days\" reportType=\"Standard\" reportSource=\"System\" securityEnabled=\"true\" isLocalizable=\"True\" supportsGridFilter=\"true\" usesColumnMapping=\"false\" />"));

        }

    }

}
