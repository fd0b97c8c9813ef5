/*
 * Builds the list of configuration edits for one release-to-release upgrade. The constructor hands
 * its six arguments unchanged to the base updater and then appends XML edit commands to the
 * inherited ComponentUpdateCommands list. Every command names the same deployable component and
 * the PrepareUpdate stage, plus a relative file path, one or more XPaths into that file and the
 * new content. Inside one file, a later path can rely on an earlier entry, as the grid-view edits
 * do after the section rename.
 */
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.MensaToVolans
{
    /// <summary>
    /// Has no members besides the path constant and the constructor, so its whole effect is the set
    /// of commands the constructor places in ComponentUpdateCommands.
    /// </summary>
    class MensaToVolansUpdater : ReleaseUpdater
    {
        /// <summary>
        /// Relative path of the web configuration XML, shared by all the grid-view and MobileGrid
        /// edits so they change one file; backslashes are escaped in this regular literal, while
        /// later paths get the same result with verbatim @ strings.
        /// </summary>
        private const string WebRampConfigFile = "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Application.Web.xml";

        /// <summary>
        /// Arguments must keep the base constructor's order. The first command appends a startup
        /// element under /configuration of the service manager's exe.config. In .NET configuration,
        /// supportedRuntime v4.0 selects the 4.0 runtime, and useLegacyV2RuntimeActivationPolicy
        /// lets assemblies built for the version 2 activation model load into it. In each
        /// AppendChildCommand the second XPath points at a node inside the fragment, here
        /// startup/supportedRuntime.
        /// </summary>
        public MensaToVolansUpdater(
            DeploymentValues deploymentValues, 
            DeploymentCatalog deploymentCatalog, 
            ProductVersionInfo updateFromVersionInfo, 
            ProductVersionInfo updateToVersionInfo, 
            DeployableComponent deployableComponent,
            ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            //---------------TFS BUG #107843 ---------
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\TIServiceManagement.exe.config", "/configuration", "/configuration/startup/supportedRuntime", "<startup useLegacyV2RuntimeActivationPolicy=\"true\"><supportedRuntime version=\"v4.0\" sku=\".NETFramework,Version=v4.0\"/></startup>"));

            //---------------------TFS BUG #109330 ---------
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateAttributeCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']/section[@name = 'Paging']/@name", "Options"));
            // Finds the section by the name 'Options', so it depends on the attribute update just
            // above, which rewrites the name of the GridViews 'Paging' section, being listed
            // first. Against a file that has not been renamed, this path would match nothing. The
            // defaultMode element inside it becomes defaultPagingMode.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.RenameElementCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']/section[@name = 'Options']/defaultMode", "defaultPagingMode"));
            // Appends defaultShowCount, with text false, as the last child of the renamed Options
            // section; the second path is where the new element sits, the parent path plus the
            // element name.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']/section[@name = 'Options']", "/configuration/rampComponent/section[@name = 'GridViews']/section[@name = 'Options']/defaultShowCount", "<defaultShowCount description=\"Show record counts in the list of grid views, or not\">false</defaultShowCount>"));
            // Puts a Description element immediately before the Options section inside GridViews.
            // The fourth argument is the reference node, and InsertPositonType.Before picks the
            // side it goes on. Like the two edits above, it finds Options by its new name and so
            // also needs the rename to come earlier in the list.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.InsertChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile,
                "/configuration/rampComponent/section[@name = 'GridViews']",
                "/configuration/rampComponent/section[@name = 'GridViews']/Description",
                "/configuration/rampComponent/section[@name = 'GridViews']/section[@name = 'Options']",
                "<Description>See http://support.vendor.example/support/view_article.asp?ArticleID=5786 for details on grid customizations.</Description>",
                XmlUtility.InsertPositonType.Before));

            // Add MobileGrid settings
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.1", "<MobileGrid.1 showCount=\"true\" customFields=\"priority, request_fullname\"/>"));
            // Each MobileGrid entry is appended to the end of GridViews, so the entries follow the
            // existing children in the order listed. Entries 1 to 4 carry showCount="true" and a
            // two-column customFields value such as priority, duedate.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.2", "<MobileGrid.2 showCount=\"true\" customFields=\"priority, duedate\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.3", "<MobileGrid.3 showCount=\"true\" customFields=\"priority, request_fullname\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.4", "<MobileGrid.4 showCount=\"true\" customFields=\"priority, duedate\"/>"));
            // From this entry on only customFields is written, with no showCount attribute, so the
            // value the reading code uses when the attribute is absent applies.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.5", "<MobileGrid.5 customFields=\"priority, respons\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.6", "<MobileGrid.6 customFields=\"duedate, respons\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.7", "<MobileGrid.7 customFields=\"priority, respons\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.8", "<MobileGrid.8 customFields=\"respons, completed\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.9", "<MobileGrid.9 customFields=\"respons, request_fullname\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.11", "<MobileGrid.11 customFields=\"respons, request_fullname\"/>"));
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, WebRampConfigFile, "/configuration/rampComponent/section[@name = 'GridViews']", "/configuration/rampComponent/section[@name = 'GridViews']/MobileGrid.12", "<MobileGrid.12 customFields=\"priority, respons\"/>"));

            //---------------------TFS BUG #109469---------
            // 2) Asset Preview did not show installed software when an InternetBrowser/EmailClient was uninstalled
            // The client-side preview pane was not updated with the same change made server-side.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateAttributeCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                "/configuration/rampComponent/section[@name = 'inventory']/section[@name = 'assetPreview']/section[@name = 'previewData']/query1/@sql",
                "SELECT WORKSTAT.WS_NUM,WORKSTAT.COMPNAME NAME,WORKSTAT.DEPT_NUM,WORKSTAT.DEPT,WORKSTAT.LOCATION,WORKSTAT.DOS_VER,WORKSTAT.AWS_NUM,WORKSTAT.OPERATINGSYSTEMVERSION,WORKSTAT.OPERATINGSYSTEMSERVICEPACK,IN_AssetType.AssetType,WORKSTAT.WORKSTATIONSTATEDATE,WORKSTAT.WORKSTATIONSTATESETBY,WORKSTAT.WORKSTATIONSTATEID FROM WORKSTAT LEFT OUTER JOIN IN_AssetType ON WORKSTAT.ASSETTYPEID = IN_AssetType.AssetTypeId WHERE WORKSTAT.WS_NUM = {0}"));
            // The attribute update above replaces the PC preview query with WORKSTAT left-joined
            // to IN_AssetType, so a row with no matching asset type still returns, with a null
            // AssetType. Its {0} stays in the stored text as the slot for the WS_NUM value. This
            // line then overwrites the whole fields text with a semicolon-separated list: three
            // section captions first, then TABLE.COLUMN keys from VWORKSTATWITHUSER and
            // VWORKSTATIONITEMS.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                "/configuration/rampComponent/section[@name = 'inventory']/section[@name = 'assetPreview']/section[@name = 'previewLocalization']/fields",
                "CPU Information;Network Information;Tracked Items;VWORKSTATWITHUSER.WS_NUM;VWORKSTATWITHUSER.COMPNAME;VWORKSTATWITHUSER.DEPT_NUM;VWORKSTATWITHUSER.WORKSTAT_DEPT;VWORKSTATWITHUSER.WORKSTAT_LOCATION;VWORKSTATWITHUSER.DOS_VER;VWORKSTATWITHUSER.AWS_NUM;VWORKSTATWITHUSER.OPERATINGSYSTEMVERSION;VWORKSTATWITHUSER.OPERATINGSYSTEMSERVICEPACK;VWORKSTATWITHUSER.ASSETTYPE;VWORKSTATWITHUSER.CPUMODEL;VWORKSTATWITHUSER.CPU_SPEED;VWORKSTATWITHUSER.TCPIP;VWORKSTATWITHUSER.NODE_ADDR;VWORKSTATIONITEMS.PRODUCT;VWORKSTATIONITEMS.SER_NUM;VWORKSTATWITHUSER.WORKSTATIONSTATEDATE;VWORKSTATWITHUSER.WORKSTATIONSTATESETBY"));

            //---------------------TFS BUG #109930---------
            // Same fix as above, but for non-PCs
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateAttributeCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                "/configuration/rampComponent/section[@name = 'inventory']/section[@name = 'nonPCAssetPreview']/section[@name = 'previewData']/query1/@sql",
                "SELECT WORKSTAT.WS_NUM,WORKSTAT.COMPNAME NAME,WORKSTAT.DEPT_NUM,WORKSTAT.DEPT,WORKSTAT.LOCATION,WORKSTAT.AWS_NUM,IN_AssetType.AssetType,WORKSTAT.WORKSTATIONSTATEDATE,WORKSTAT.WORKSTATIONSTATESETBY,WORKSTAT.WORKSTATIONSTATEID FROM WORKSTAT LEFT OUTER JOIN IN_AssetType ON WORKSTAT.ASSETTYPEID = IN_AssetType.AssetTypeId WHERE WORKSTAT.WS_NUM = {0}"));
            // Counterpart of the PC edits for the nonPCAssetPreview section. Its query above
            // leaves out DOS_VER and the two operating-system columns. This list starts with a
            // single Props caption and adds keys from ASSETPROPERTYDEFINITION and
            // VWORKSTATIONCOMPONENTCURRENT.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                "/configuration/rampComponent/section[@name = 'inventory']/section[@name = 'nonPCAssetPreview']/section[@name = 'previewLocalization']/fields",
                "Props;VWORKSTATWITHUSER.WS_NUM;VWORKSTATWITHUSER.COMPNAME;VWORKSTATWITHUSER.DEPT_NUM;VWORKSTATWITHUSER.WORKSTAT_DEPT;VWORKSTATWITHUSER.WORKSTAT_LOCATION;VWORKSTATWITHUSER.AWS_NUM;IN_ASSETTYPE.ASSETTYPE;ASSETPROPERTYDEFINITION.ASSETPROPERTYDEFINITIONNAME;VWORKSTATIONCOMPONENTCURRENT.COMPONENTVALUE;VWORKSTATWITHUSER.WORKSTATIONSTATEDATE;VWORKSTATWITHUSER.WORKSTATIONSTATESETBY"));

            //---------------------TFS BUG #110544---------
            // These items were left out of 11.3, so they were added back into 11.4 service releases
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml",
                @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']",
                @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']/IN_RetiredAssets",
                @"<IN_RetiredAssets filename=""IN_RetiredAssets.rpt"" reportTitle=""RPT_Retired Assets"" reportType=""Standard"" reportSource=""System"" securityEnabled=""true"" isLocalizable=""True"" supportsGridFilter=""false"" usesColumnMapping=""false"" />"));
            // Although grouped with the report entry above, this edits the preview-pane file. It
            // overwrites the work-order preview field list with PUBLIC and PRIVATE captions, the
            // Z$VTASKS_BROWSE columns and the note keys, ending with NOROLE.NOTIFICATIONMESSAGES.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                "/configuration/rampComponent/section[@name = 'helpDesk']/section[@name = 'workOrderPreview']/section[@name = 'previewLocalization']/fields",
                "PUBLIC;PRIVATE;Z$VTASKS_BROWSE.WO_NUM;Z$VTASKS_BROWSE.TASK;Z$VTASKS_BROWSE.TYPE;Z$VTASKS_BROWSE.WOTYPE2;Z$VTASKS_BROWSE.WOTYPE3;Z$VTASKS_BROWSE.REQUEST;Z$VTASKS_BROWSE.PRIORITY;Z$VTASKS_BROWSE.RESPONS;Z$VTASKS_BROWSE.DUEDATE;Z$VTASKS_BROWSE.COMPLETED;Z$VTASKS_BROWSE.POLICYDUEDATE;Z$VTASKS_BROWSE.WORKORDERTYPENAME;Z$VTASKS_BROWSE.WORKORDERSTATUSNAME;TASKS.DESCRIPT;NOROLE.TASKNOTE;TASKS.NOTE;NOROLE.NOTIFICATIONMESSAGES"));

            //---------------------TFS BUG #107745 ---------
            // Add notification message notes, so they are visible on view task page (requires updating handler and page as well)
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.InsertChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.Web.SelfService.xml",
                "/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']",
                "/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/notificationMessageNotes",
                "/configuration/rampComponent/section[@name = 'ViewWorkOrderFields']/technicianNotes",
                "<notificationMessageNotes visible=\"true\"/>",
                XmlUtility.InsertPositonType.After));
            // Mirrors the insertion above for the request-for-change section.
            // notificationMessageNotes goes directly after technicianNotes, so both self-service
            // field sections hold the new element in the same place.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.InsertChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.Web.SelfService.xml",
                "/configuration/rampComponent/section[@name = 'RequestForChangeWorkOrderFields']",
                "/configuration/rampComponent/section[@name = 'RequestForChangeWorkOrderFields']/notificationMessageNotes",
                "/configuration/rampComponent/section[@name = 'RequestForChangeWorkOrderFields']/technicianNotes",
                "<notificationMessageNotes visible=\"true\"/>",
                XmlUtility.InsertPositonType.After));

            //----------------- US443033 (Email Conversation Management) ---------------
            // Update Business/HelpDesk/Quariza.TrackIt.Business.HelpDesk.xml with the following
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AppendChildCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Business.HelpDesk.xml", "/configuration/rampComponent", "/configuration/rampComponent/section[@name='EmailConversationManagement']", "<section name=\"EmailConversationManagement\"><enabled>true</enabled></section>"));

            //----------------- Update RemoteControlVersion to 10.1.11154 for US496635 (Application Tools). Connector version can be three-part numbers since 11.5) ---------------
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Business.Inventory.xml", "/configuration/rampComponent/section[@name='RemoteControl']/remoteControlVersion", "10.1.11154"));

            //----------------- Update Database capacity to 20 for possible ODBC and DB connections for US496635 (Application Tools) ---------------
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateAttributeCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Core.DataAccess.xml", "/configuration/rampComponent/section[@name='dbSessionPools']/System/@connectionPoolCapacity", "20"));

            //----------------- Update documentation and support links ------------------
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/EvaluationGuideAndKeyFeaturesURL", "http://support.vendor.example/support/updates.asp?product=2&content=Documentation&version=105&Offering=2&Lang={0}"));
            // Gets the same address as the evaluation-guide link above. Each of these four edits
            // replaces the whole element text, and the {0} in the Lang parameter stays in the
            // stored value as a placeholder.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/AdminGuideURL", "http://support.vendor.example/support/updates.asp?product=2&content=Documentation&version=105&Offering=2&Lang={0}"));
            // Same address again, for the what's-new link.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/WhatsNewURL", "http://support.vendor.example/support/updates.asp?product=2&content=Documentation&version=105&Offering=2&Lang={0}"));
            // Last of the four identical link updates, for the support-center link.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.UpdateElementTextCommand(DeployableComponent.TrackItTechnicianWeb, UpdateExecutionContext.PrepareUpdate, "Track-It! Services\\ConfigurationData\\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/MySupportCenterURL", "http://support.vendor.example/support/updates.asp?product=2&content=Documentation&version=105&Offering=2&Lang={0}"));
        }
    }
}
