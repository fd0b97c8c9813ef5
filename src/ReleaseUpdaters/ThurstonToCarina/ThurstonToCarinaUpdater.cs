/*
 * Queues the configuration edits that carry an existing installation forward in a release update,
 * and does all of it inside one constructor. Each edit is a command object that names the
 * deployable component it targets (Server or Console), the stage it belongs to (PrepareUpdate or
 * CommitUpdate), a path relative to that component or a registry key, and the change to make. The
 * constructor only builds these commands and appends them, in order, to the
 * ComponentUpdateCommands collection inherited from ReleaseUpdater; no file or key is opened in
 * this code. Most edits rewrite XML nodes chosen by XPath, and the rest change INI-style .cfg
 * values, a DDF entry and registry keys. Several later XPaths select nodes by names that earlier
 * file-wide string replacements write, so keep the relative order of additions when editing the
 * list.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Release updater whose only members are two static strings and the constructor. The base
    /// class supplies the command collection and the DeploymentValues used to build paths and
    /// values.
    /// </summary>
    class ThurstonToCarinaUpdater : ReleaseUpdater
    {
        /// <summary>
        /// XPath of the services section in the service-management config. It serves as the parent
        /// node for appends and also as the prefix of the XPath that names each appended child,
        /// e.g. xPathToServicesNode + "/SearchIndexingMonitor".
        /// </summary>
        private static readonly string xPathToServicesNode = "/configuration/rampComponent/section[@name='services']";
        /// <summary>
        /// Relative path of the service-management config, used only by the two monitor appends.
        /// The UNC path replacement and the seven GUID updates further down edit the same file but
        /// spell the path out literally, so changing this field does not redirect them.
        /// </summary>
        private static readonly string serviceManagementRampConfigFile =
            @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";

        /// <summary>
        /// Every argument is passed to the base unchanged before any command is built. SystemRoot
        /// and CommonFilesFolder are dereferenced below through .FullName, so a null in either
        /// throws while the updater is being constructed, before any command runs.
        /// </summary>
        public ThurstonToCarinaUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, 
            ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo,
            DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            // the items for the ReleaseUpdater go into base.ComponentUpdateCommands collection
            ComponentUpdateCommands.Add( new FixXmlCaseCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate));

            // AppendChildCommand takes, in this order, the file, the XPath of the parent, an XPath
            // for the node the fragment creates, and the XML fragment itself. The third path ends
            // in the same element name as the fragment's root (SearchIndexingMonitor), so change
            // both together. The class attribute holds a .NET type name and an assembly name
            // separated by a comma.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                               serviceManagementRampConfigFile,
                                                               xPathToServicesNode,
                                                               xPathToServicesNode + "/SearchIndexingMonitor",
                                                               "<SearchIndexingMonitor priority=\"normal\" class=\"Quariza.TrackIt.Core.Search.DTSearchImpl.SearchIndexingMonitor,Quariza.TrackIt.Core.Search.DTSearchImpl\" />"));

            // Same four-argument pattern for a DirectoryImporterMonitor entry in the same services
            // section. This append and the previous one do not depend on each other.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                               serviceManagementRampConfigFile,
                                                               xPathToServicesNode,
                                                               xPathToServicesNode + "/DirectoryImporterMonitor",
                                                               "<DirectoryImporterMonitor priority=\"normal\" class=\"Quariza.TrackIt.Business.Administration.BasicAdministrationImpl.DirectoryImporterMonitor,Quariza.TrackIt.Business.Administration.BasicAdministrationImpl\" />"));

            // AppendChildElementCommand takes an element name and its text instead of an XML
            // fragment. Here it adds AllowExternalPONumbers with the text "true" under the
            // Inventory addIns section.
            ComponentUpdateCommands.Add(new AppendChildElementCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Inventory']",
                                               "AllowExternalPONumbers", "true"));


            // File-wide text replacement in AddIn.xml. Every occurrence of the Application.AddIn
            // prefix becomes Application.TechnicianClient.AddIn, and that includes longer names
            // beginning with it: "...Application.AddIn.HelpDesk" becomes
            // "...Application.TechnicianClient.AddIn.HelpDesk". The new text does not contain the
            // old one, so it is not matched again. The Dashboard XPaths further down select addIns
            // by the new name.
            ComponentUpdateCommands.Add( new StringReplaceCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                  @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                                                  @"Quariza.TrackIt.Application.AddIn",
                                                                  @"Quariza.TrackIt.Application.TechnicianClient.AddIn",
                                                                  RegexOptions.None));

            // Same kind of prefix rename, applied to the PreviewPane names in their own file.
            ComponentUpdateCommands.Add(new StringReplaceCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                 @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.PreviewPane.xml",
                                                                 @"Quariza.TrackIt.Application.PreviewPane",
                                                                 @"Quariza.TrackIt.Application.TechnicianClient.PreviewPane",
                                                                 RegexOptions.None));

            // Reporting.xml also refers to the old AddIn prefix. The report XPaths near the end of
            // the constructor select a section named with the TechnicianClient.AddIn prefix, which
            // this replacement writes.
            ComponentUpdateCommands.Add(new StringReplaceCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                 @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                                                                 @"Quariza.TrackIt.Application.AddIn",
                                                                 @"Quariza.TrackIt.Application.TechnicianClient.AddIn",
                                                                 RegexOptions.None));

            // One of only two commands in this constructor built without arguments (the other is
            // FixTranslatTxtEntryCommand), so its component, stage and target are not chosen here.
            ComponentUpdateCommands.Add( new ConvertUserSynchToDirectoryImporterCommand());

            // The XPath ends in an attribute step, so the command sets connectionPoolCapacity on
            // the System element of the dbSessionPools section. The value is passed as the string
            // "10", not as a number.
            ComponentUpdateCommands.Add(
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DataAccess.xml",
                                     @"/configuration/rampComponent/section[@name='dbSessionPools']/System/@connectionPoolCapacity"
                                     , "10"));

            // Same shape as the AllowExternalPONumbers addition: an OrderLicensesURL element
            // carrying a fixed URL as its text, added under the Administration section.
            ComponentUpdateCommands.Add(new AppendChildElementCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Administration']",
                                               "OrderLicensesURL", "http://www.vendor.example/contact.asp"));

            // Uses AddIniValueCommand for the ClientDataCacheDirectory key in the
            // ApplicationConfiguration section of the server's .cfg file. The web cache key that
            // follows uses UpdateIniValueCommand instead, on a different component.
            ComponentUpdateCommands.Add( 
                new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                       @"Track-It! Server\trackit.cfg", "ApplicationConfiguration", "ClientDataCacheDirectory", string.Empty));

            // Targets the Console component at CommitUpdate, while most edits here are Server at
            // PrepareUpdate. The file is given as a bare "trackit.cfg" with no server subfolder.
            // The value comes from Path.Combine: a SystemRoot of C:\Apps gives C:\Apps\Web
            // Add-On\Cache.
            var updateIniValueCommand = new UpdateIniValueCommand(DeployableComponent.Console, UpdateExecutionContext.CommitUpdate,
                                 @"trackit.cfg", "ApplicationConfiguration", "WebDataCacheDirectory", 
                                 System.IO.Path.Combine(DeploymentValues.SystemRoot.FullName, @"Web Add-On\Cache"));
            // This flag is set on the instance after construction, which is why this command is
            // held in a variable rather than built inline like the rest. It is the only command in
            // this constructor that sets ExecuteInLegacyServerRoot.
            updateIniValueCommand.ExecuteInLegacyServerRoot = true;
            ComponentUpdateCommands.Add(updateIniValueCommand);

            // Builds a UNC prefix from host and share: host SRV1 and share Apps give \\SRV1\Apps.
            // The leading @"\\" is two backslashes because verbatim strings do not treat backslash
            // as an escape.
            string pathToCrush = @"\\" + DeploymentValues.ServerHostName + @"\" + DeploymentValues.ShareName;
            // Local folder under SystemRoot that takes the UNC prefix's place, e.g. C:\Apps\
            // followed by the server subfolder. This line reads the constructor parameter
            // deploymentValues, while the line above reads the inherited DeploymentValues
            // property.
            string replacementPath = System.IO.Path.Combine(deploymentValues.SystemRoot.FullName, @"Track-It! Server");

            // Rewrites the UNC prefix to the local folder across the whole SERVICE.xml. Only the
            // prefix changes: \\SRV1\Apps\Data becomes the local server folder followed by \Data.
            // RegexOptions.IgnoreCase lets a differently capitalised host or share, such as
            // \\srv1\apps, match too.
            ComponentUpdateCommands.Add( new StringReplaceCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                  @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                                                  pathToCrush,
                                                                  replacementPath,
                                                                  RegexOptions.IgnoreCase));

            // Moves values from the versioned 8.0 subkey up into its parent key, both under
            // HKEY_LOCAL_MACHINE (Registry.LocalMachine). This runs at CommitUpdate, not
            // PrepareUpdate. The source key lies inside the destination key.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.Server, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Track-It!\8.0",
                                          Registry.LocalMachine, @"Software\Quariza Software\Track-It!"));

            // Same arguments as the Server move above, added again as a separate command for the
            // Console component.
            ComponentUpdateCommands.Add(new MoveTrackIt10RegistryKeyCommand(DeployableComponent.Console, UpdateExecutionContext.CommitUpdate, Registry.LocalMachine, @"Software\Quariza Software\Track-It!\8.0",
                              Registry.LocalMachine, @"Software\Quariza Software\Track-It!"));

            // Writes the full path of CommonFilesFolder into the value attribute of the
            // appSettings entry whose key is CommonFilesFolder in the service executable's
            // .config.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                @"Track-It! Services\TIServiceManagement.exe.config",
                                                                @"/configuration/appSettings/add[@key='CommonFilesFolder']/@value",
                                                                deploymentValues.CommonFilesFolder.FullName));

            // Sets the ASP.NET identity userName to a "registry:" reference rather than a literal
            // name. ASP.NET resolves this form at run time from the key before the comma and the
            // value named after it (userName). The web.config therefore holds only the reference.
            ComponentUpdateCommands.Add( new UpdateAttributeCommand(DeployableComponent.Console, UpdateExecutionContext.PrepareUpdate,
                                                                @"Web Add-On\Password Reset\WebApplication\web.config",
                                                                @"/configuration/system.web/identity/@userName",
                                                                @"registry:HKLM\Software\Quariza Software\Track-It!\Password Reset\Web\ASPNET_SETREG,userName"));

            // Same reference form for the password attribute. It points at the same key as
            // userName, with the value name password, so both credentials are read from one place.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Console, UpdateExecutionContext.PrepareUpdate,
                                                                @"Web Add-On\Password Reset\WebApplication\web.config",
                                                                @"/configuration/system.web/identity/@password",
                                                                @"registry:HKLM\Software\Quariza Software\Track-It!\Password Reset\Web\ASPNET_SETREG,password"));

            // Overwrites the whole text of remoteControlVersion with a fixed version string,
            // whatever the element held before.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml",
                                                               @"/configuration/rampComponent/section[@name='RemoteControl']/remoteControlVersion",
                                                               "9.21.8338"));

            // Copies the deployment's database server name into SERVER in the ODBC section of the
            // server's .cfg file.
            ComponentUpdateCommands.Add(new UpdateIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                 @"Track-It! Server\trackit.cfg", "ODBC", "SERVER", deploymentValues.DatabaseServerName));

            // Copies the database name into DATABASE in the same ODBC section.
            ComponentUpdateCommands.Add(new UpdateIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                 @"Track-It! Server\trackit.cfg", "ODBC", "DATABASE", deploymentValues.DatabaseName));

            // Appends a bypassValidation element with the text false to the RemoteControl section.
            // As with the other appends, the third argument is the XPath of the element the
            // fragment creates.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml",
                                                                @"/configuration/rampComponent/section[@name='RemoteControl']", 
                                                                @"/configuration/rampComponent/section[@name='RemoteControl']/bypassValidation",
                                                               @"<bypassValidation>false</bypassValidation>"));

            // The two SQL fragments below are shared by both chart edits. They differ only in the
            // where status = 'Overdue' filter placed before group by.
            string copyStatusColumnCall = "vDashboard$OverdueWorkOrders where status = 'Overdue' group by";
            string originalCall = "vDashboard$OverdueWorkOrders group by";
            
            // ReplaceInElementTextCommand works on the single element its XPath selects
            // (TopHomePageChartSQL), unlike the file-wide StringReplaceCommand calls above. It
            // takes copyStatusColumnCall and then originalCall, with IgnoreCase. The XPath picks
            // the addIns element by its TechnicianClient.AddIn name, which the earlier AddIn.xml
            // replacement writes.
            ComponentUpdateCommands.Add(new ReplaceInElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                        @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                                                        @"/configuration/addIns[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn']/section[@name='Dashboard']/section[@name='HomePage']/TopHomePageChartSQL",
                                                                        copyStatusColumnCall,
                                                                        originalCall,
                                                                        RegexOptions.IgnoreCase));

            // Same pair of strings and options for BottomHomePageChartSQL. Because both calls read
            // the shared variables, the two home-page charts receive the same text change.
            ComponentUpdateCommands.Add(new ReplaceInElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                        @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                                                        @"/configuration/addIns[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn']/section[@name='Dashboard']/section[@name='HomePage']/BottomHomePageChartSQL",
                                                                        copyStatusColumnCall,
                                                                        originalCall,
                                                                        RegexOptions.IgnoreCase));

            // The {0} placeholder is left unformatted on purpose. The same text is written to all
            // four URL elements below, so a change here affects all of them.
            string guideUrl = "http://www.vendor.example/support/updates.asp?product=2&content=Documentation&version=9&Offering=2&Lang={0}";

            // Each of the four commands that follow replaces the entire text of one Administration
            // element with guideUrl. This one sets EvaluationGuideAndKeyFeaturesURL.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Administration']/EvaluationGuideAndKeyFeaturesURL",
                                               guideUrl));

            // Sets AdminGuideURL to the same guideUrl text.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Administration']/AdminGuideURL",
                                               guideUrl));

            // Sets WhatsNewURL to the same guideUrl text.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Administration']/WhatsNewURL",
                                               guideUrl));

            // Sets MySupportCenterURL, the last of the four elements that receive guideUrl.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                               @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.AddIn.xml",
                                               @"/configuration/addIns/section[@name='Administration']/MySupportCenterURL",
                                               guideUrl));

            //Windows Services guids
            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                            @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                            @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/MailMonitor/@guid", 
                                            "B356852B-E753-48A0-8CCD-CCAD343F6624"));

            // The GUID block is seven commands, each writing a fixed literal into the guid
            // attribute of one plug-in element under the AllGUIDs section, whatever value was
            // there before. The UpdateMonitor value is a verbatim string; with no backslashes in
            // it, this makes no difference.
            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                    @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditMonitor/@guid", 
                                    "19EC5776-3A8A-4A28-9CAE-514A77B81F75"));

            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                            @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                            @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/DataMaint/@guid",
                                            "FA4945CB-7EE1-437A-A37A-82477027AE9F"));

            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                            @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                            @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditMerge/@guid", 
                                            "E5DBCC72-2E69-4D7B-B372-7E2B4B6B2B9B"));

            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                    @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AssetDiscovery/@guid", 
                                    "D3768832-501D-49BE-AC67-443E53C27F23"));

            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                            @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                            @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/UpdateMonitor/@guid", 
                                            @"BA46ABB2-336C-480D-BEC8-B754A190E8D5"));

            ComponentUpdateCommands.Add( 
                new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml",
                                    @"/configuration/rampComponent/section[@name='PlugIns']/section[@name='AllGUIDs']/AuditServer/@guid",
                                    "929978F5-C790-4F3A-BF9A-47649FECE35E"));


            // First of thirteen grid-manifest edits. Each sets the assembly attribute of one
            // imageitem, chosen by its value attribute, inside a column of one schema. These first
            // three cover values 0, 2 and 1 of typeindicator in z$vtasks_browse and point them at
            // the HelpDesk add-in assembly.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse']/typeindicator/imageitem[@value='0']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse']/typeindicator/imageitem[@value='2']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse']/typeindicator/imageitem[@value='1']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            // Same three imageitem values for the z$vtasks_browse$all schema. It is a separate
            // schema name and is not matched by the previous XPaths.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse$all']/typeindicator/imageitem[@value='0']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse$all']/typeindicator/imageitem[@value='2']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vtasks_browse$all']/typeindicator/imageitem[@value='1']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"));

            // Points the true and false image items of the all-assets column at the Inventory
            // add-in assembly. XPath is case-sensitive: this schema spells the element
            // ScheduledAuditEligibleFlag, while the all-computers edits below use
            // scheduledauditeligibleflag, and each XPath matches only its own spelling.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vasset$allassets']/ScheduledAuditEligibleFlag/imageitem[@value='true']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vasset$allassets']/ScheduledAuditEligibleFlag/imageitem[@value='false']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory"));

            // Lower-case element name for the z$vasset$allcomputers schema; otherwise the same
            // true/false pair as above.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vasset$allcomputers']/scheduledauditeligibleflag/imageitem[@value='true']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='z$vasset$allcomputers']/scheduledauditeligibleflag/imageitem[@value='false']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory"));

            // Points the three system-log event-type image items (values 0, 2 and 1) at the
            // Administration add-in assembly.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='vsystemlog']/systemlogeventtypeid/imageitem[@value='0']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Administration"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='vsystemlog']/systemlogeventtypeid/imageitem[@value='2']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Administration"));

            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                @"/grid/columns[@schema='vsystemlog']/systemlogeventtypeid/imageitem[@value='1']/@assembly",
                                @"Quariza.TrackIt.Application.TechnicianClient.AddIn.Administration"));

            // Appends a whole columns element for the tiuser schema directly under /grid. The
            // third XPath includes repositoryeditor='CheckEdit', so it names only a
            // selfserviceaccess node carrying that attribute value, which matches the fragment.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                                                               "/grid", "/grid/columns[@schema='tiuser']/selfserviceaccess[@repositoryeditor='CheckEdit']",
                                                               "<columns schema=\"tiuser\"><selfserviceaccess repositoryeditor=\"CheckEdit\"/></columns>"));

            // Sets the entry for the STATUS field of the TASKS table in the server's .ddf file as
            // DDFType.DDFIndex, passing the remaining arguments exactly as written. The path uses
            // "\\" in a regular string, which yields a single backslash, the same as the verbatim
            // paths elsewhere.
            ComponentUpdateCommands.Add(new SetDdfEntryCommand(DeployableComponent.Server,UpdateExecutionContext.PrepareUpdate,
                                                               "Track-It! Server\\trackit.ddf","TASKS", "STATUS", DDFType.DDFIndex,false, null, null,0));

            // FixLogfileNames is added once for each component, both at PrepareUpdate, so each
            // component gets its own instance.
            ComponentUpdateCommands.Add(new FixLogfileNames(DeployableComponent.Server,UpdateExecutionContext.PrepareUpdate));
            ComponentUpdateCommands.Add(new FixLogfileNames(DeployableComponent.Console,UpdateExecutionContext.PrepareUpdate));
            // Built without arguments, like the user-sync conversion command earlier in the list.
            ComponentUpdateCommands.Add(new FixTranslatTxtEntryCommand());

            // Ten report edits follow: five report element names each get
            // supportsGridFilter="true" in this first group, then usesColumnMapping="true" in the
            // second. string.Format places the name at {0}, so "CM_RFCbyWeek" gives
            // .../section[@name='...ChangeManagementModule']/CM_RFCbyWeek/@supportsGridFilter.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
              string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@supportsGridFilter", "CM_AllOpenRFC"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                                                                   string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@supportsGridFilter", "CM_ApprovedRejectedCancelledRFC"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                                                                   string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@supportsGridFilter", "CM_RFCActivityHistory"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                                                                   string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@supportsGridFilter", "CM_RFCbyWeek"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                                                                   string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@supportsGridFilter", "CM_RFCbyMonth"),
                                                                   "true"));
            // Second group: the same five report names in the same order, now setting
            // usesColumnMapping. Adding a report means adding it to both groups.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
               string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@usesColumnMapping", "CM_AllOpenRFC"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
               string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@usesColumnMapping", "CM_ApprovedRejectedCancelledRFC"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
               string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@usesColumnMapping", "CM_RFCActivityHistory"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
               string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@usesColumnMapping", "CM_RFCbyWeek"),
                                                                   "true"));
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                                                   @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
               string.Format(@"/configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk.ChangeManagementModule']/{0}/@usesColumnMapping", "CM_RFCbyMonth"),
                                                                   "true"));

            // This is the only conditional step. The INI key is added only when the release update
            // runs in the Install context; any other context skips it, and every other command is
            // added unconditionally.
            if (releaseUpdateContext == ReleaseUpdateContext.Install)
            {
                // Writes key Update946551 with value "1" into the Updates section of the server's
                // .cfg file.
                ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                                                                    @"Track-It! Server\trackit.cfg", "Updates", "Update946551", "1"));
            }

            // Appends a runtime element containing generatePublisherEvidence enabled="false" under
            // /configuration of the service executable's .config. In .NET this setting tells the
            // runtime not to generate Authenticode publisher evidence when loading assemblies. The
            // third XPath names the nested element, one level below the runtime element the
            // fragment adds.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                                            @"Track-It! Services\TIServiceManagement.exe.config",
                                            "/configuration",
                                            "/configuration/runtime/generatePublisherEvidence",
                                            @"<runtime><generatePublisherEvidence enabled=""false"" /></runtime>"));

        }
    }
}
