/*
 * Builds the command list for one release update, in the order the commands are added. It adds the
 * asset monitor entry under services and its own section in the inventory file, rewrites a preview
 * query and four administration links, and fixes directory importer mappings. It then deletes data
 * encrypter DLL files for two components and sets the barcode database user. Most of the commands
 * edit XML files under the service configuration folder in the PrepareUpdate context, each given a
 * file path, an XPath and a new value.
 */
using System.Linq;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CarinaToAquila
{
    class CarinaToAquilaUpdater : ReleaseUpdater
    {
        /// <summary>
        /// The same services section that the later monitor schedule migration writes to and
        /// filters.
        /// </summary>
        private const string xPathToServicesNode = "/configuration/rampComponent/section[@name='services']";
        /// <summary>
        /// Joins into the same relative path that the later migration builds from its folder and
        /// file name constants.
        /// </summary>
        private const string serviceManagementRampConfigFile = @"Track-It! Services\ConfigurationData\" + "Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";

        /// <summary>
        /// All of the work happens here. The arguments pass to the base class unchanged, and this
        /// class only fills ComponentUpdateCommands.
        /// </summary>
        public CarinaToAquilaUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext) : 
            base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            #region 37861 - Assets monitor

            // The fragment adds an AssetMonitor element with normal priority and its implementing
            // class under the services section.
            AppendChildCommand assetChildCommand = new AppendChildCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate, serviceManagementRampConfigFile, xPathToServicesNode,
                    @"/configuration/rampComponent/section[@name='services']/" + "AssetMonitor", "<AssetMonitor priority=\"normal\" class=\"Quariza.TrackIt.Business.Inventory.InventoryImpl.AssetMonitor," + "Quariza.TrackIt.Business.Inventory.InventoryImpl\" />" );

            ComponentUpdateCommands.Add( assetChildCommand );

            // The new AssetMonitor section has a monitoringCycle with enable and sleepMinutes=15,
            // which the later schedule migration turns into a 00:15:00 interval on the services
            // element. Its cleanUpDeletedAssets child keeps the section in place after that
            // migration.
            AppendChildCommand assetMonitorSectionCommand = new AppendChildCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml", "/configuration/rampComponent",
                "/configuration/rampComponent/section[@name='AssetMonitor']", "<section name=\"AssetMonitor\"><monitoringCycle enable=\"true\" sleepMinutes=\"15\" sleepDescription=\"Number of minutes to wait before another processing cycle is started\"/><cleanUpDeletedAssets deleteBatchSize=\"10000\" deleteBatchSizeDescription=\"Maximum number of rows to delete in one batch. Reduce if getting timed out.\" deleteAuditsBatchSize=\"50\" deleteAuditsBatchSizeDescription=\"Maximum number of rows to delete from WORKSTATION_AUDIT_HISTORY in one batch. NOTE. Delete cascades to WORKSTATION_COMPONENTS and WORKSTATION_FILE_CAPTURES.\"  /></section>" );

            ComponentUpdateCommands.Add( assetMonitorSectionCommand );

            // The {0} in the query stays in the stored value as a placeholder for WS_NUM.
            UpdateAttributeCommand updateAttributeCommand = new UpdateAttributeCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml", "/configuration/rampComponent/section[@name='inventory']/section[@name='assetPreview']/section[@name='previewData']/query4/@sql",
                "SELECT WS_NUM,PRODUCT,SER_NUM FROM ITEM WHERE SOURCE NOT IN (10) and WS_NUM = {0}" );

            ComponentUpdateCommands.Add( updateAttributeCommand );

            // Takes no arguments, so its target files and paths are set inside that class.
            ComponentUpdateCommands.Add(new FixDirectoryImporterMappingsCommand());

            // This command and the three after it write the same value, {0} placeholder included,
            // to four elements of the Administration add-in section.
            UpdateElementTextCommand evaluationGuideText = new UpdateElementTextCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/EvaluationGuideAndKeyFeaturesURL",
                "http://www.vendor-support.example/support/updates.asp?product=2&content=Documentation&version=9&Offering=2&Lang={0}" );

            ComponentUpdateCommands.Add( evaluationGuideText );

            UpdateElementTextCommand adminGuideText = new UpdateElementTextCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/AdminGuideURL",
                "http://www.vendor-support.example/support/updates.asp?product=2&content=Documentation&version=9&Offering=2&Lang={0}" );

            ComponentUpdateCommands.Add( adminGuideText );

            UpdateElementTextCommand whatsNewText = new UpdateElementTextCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/WhatsNewURL",
                "http://www.vendor-support.example/support/updates.asp?product=2&content=Documentation&version=9&Offering=2&Lang={0}" );

            ComponentUpdateCommands.Add( whatsNewText );

            UpdateElementTextCommand supportCenterText = new UpdateElementTextCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml", "/configuration/addIns/section[@name='Administration']/MySupportCenterURL",
                "http://www.vendor-support.example/support/updates.asp?product=2&content=Documentation&version=9&Offering=2&Lang={0}" );

            ComponentUpdateCommands.Add( supportCenterText );

            #endregion 37861 - Assets monitor

            #region 41216 - Remove key conflicts

            // Added once for each of two components, service management and the web engine.
            ComponentUpdateCommands.Add( new DeleteDataEncrypterDLLFilesCommand( DeployableComponent.ServiceManagement ) );
            ComponentUpdateCommands.Add( new DeleteDataEncrypterDLLFilesCommand( DeployableComponent.WebEngine ) );

            // The suffix is appended as it is; for example, "_QA" gives "TrackItApp_QA".
            string barcodeUser = "TrackItApp" + deploymentValues.EnvironmentSuffix;

            UpdateAttributeCommand barcodeCommand = new UpdateAttributeCommand( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\" + "Quariza.TrackIt.Core.DataAccess.xml", "/configuration/rampComponent/section[@name='DatabaseConnections']/Barcode/@user", barcodeUser );

            ComponentUpdateCommands.Add( barcodeCommand );
            #endregion 41216 - Remove key conflicts
        }
    }
}
