/*
 * Defines the release updater for one version step by filling ComponentUpdateCommands in its
 * constructor; the commands do the work when the base updater runs them. Most target the Server
 * component in the PrepareUpdate context and edit XML configuration files named relative to the
 * execution directory. A few commit-time commands remove the old shared folder and point the web
 * data cache at the system root. The list mixes generic utility commands, which take a file, an
 * XPath and a value, with dedicated commands for changes that need logic of their own, and
 * commands are added in the order written here.
 */
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CygnusToMensa
{
    #region Using Directives

    using System;
    using System.IO;

    using UtilityUpdateCommands;

    #endregion

    /// <summary>
    /// The Track-It! 9.0 release updater used in upgrading to Track-It! 10.0
    /// </summary>
    public class CygnusToMensaUpdater : ReleaseUpdater
    {
        #region Constants

        /// <summary>
        /// Parent section for the scheduled work order monitor added further down.
        /// </summary>
        private const string xPathToServicesNode = @"/configuration/rampComponent/section[@name='services']";
        /// <summary>
        /// Shared by three commands below: the plug-in request switch, the removal of the old
        /// monitor and the addition of the new one.
        /// </summary>
        private const string serviceManagementRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";

        #endregion


        public CygnusToMensaUpdater(
            TrackIt.Deployment.Common.DeploymentValues deploymentValues, 
            TrackIt.Deployment.Common.DeploymentCatalog deploymentCatalog, 
            TrackIt.Deployment.Common.ProductVersionInfo updateFromVersionInfo,
            TrackIt.Deployment.Common.ProductVersionInfo updateToVersionInfo,
            TrackIt.Deployment.Common.DeployableComponent deployableComponent,
            ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {

            // Commit-time command that copies the old shared folder's security onto the new common
            // files folder and then deletes the old folder.
            ComponentUpdateCommands.Add(new Delete90CommonFilesDirectoryCommand(DeployableComponent.Server, UpdateExecutionContext.CommitUpdate));

            // Writes the common files folder from the current deployment values into the
            // CommonFilesFolder app setting of the services executable's config.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(
                DeployableComponent.Server,
                UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\TIServiceManagement.exe.config",
                "/configuration/appSettings/add[@key='CommonFilesFolder']/@value",
                deploymentValues.CommonFilesFolder.FullName));

            // Moves the AllowExternalPONumbers option from the client add-in file to the inventory
            // file, keeping its value.
            ComponentUpdateCommands.Add(new MigrateAllowExternalPONumbersOptionCommand());

            // The arguments after the context are the file, the parent node, the path the new node
            // will have, and its XML; here EnablePlugInRequestSupport set to true goes under the
            // PlugIns section.
            ComponentUpdateCommands.Add(new AppendChildCommand(
                DeployableComponent.Server,
                UpdateExecutionContext.PrepareUpdate,
                serviceManagementRampConfigFile,
                "/configuration/rampComponent/section[@name='PlugIns']",
                @"/configuration/rampComponent/section[@name='PlugIns']/EnablePlugInRequestSupport",
                @"<EnablePlugInRequestSupport>true</EnablePlugInRequestSupport>"));

            // Adds a Solutions column set to the system grid manifest that shows the visibility
            // type id as an image combo box, with one image for value 0 and another for value 1.
            ComponentUpdateCommands.Add(new AppendChildCommand(
                DeployableComponent.Server,
                UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml",
                @"/grid",
                @"/grid/columns[@schema='Solutions']",
                @"<columns schema=""Solutions""> <solutionvisibilitytypeid repositoryeditor=""ImageComboBoxEdit"" type=""System.Int32""> <imageitem value=""0"" assembly=""Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"" resource=""Element"" /> <imageitem value=""1"" assembly=""Quariza.TrackIt.Application.TechnicianClient.AddIn.HelpDesk"" resource=""ElementDisabled"" /> </solutionvisibilitytypeid> </columns>"));

            // Replaces the solution preview query with one that joins the visibility type table
            // and returns its local name as SOLUTIONTYPE; the {0} is stored as written and stands
            // where the solution id goes in the WHERE clause.
            ComponentUpdateCommands.Add(new UpdateAttributeCommand(
                DeployableComponent.Server,
                UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.PreviewPane.xml",
                @"/configuration/rampComponent/section[@name='solution']/section[@name='solutionPreview']/section[@name='previewData']/query1/@sql",
                @"SELECT SOLUTION.SOLUTIONID, SOLUTION.SUMMARY, SOLUTION.DETAIL, SOLUTION.LASTUPDATED, SolutionVisibilityType.SolutionVisibilityType_LOCAL AS SOLUTIONTYPE FROM SOLUTION LEFT OUTER JOIN SolutionVisibilityType ON SOLUTION.SolutionVisibilityTypeId = SolutionVisibilityType.SolutionVisibilityTypeId WHERE SOLUTION.SOLUTIONID = {0}"));


            // For the web component at commit time, sets TrackItWebDataCacheDirectory in the
            // ApplicationConfiguration section of trackit.cfg to the cache folder under the system
            // root.
            UpdateIniValueCommand updateTrackItWebDataCacheDirectory = new UpdateIniValueCommand(DeployableComponent.Web,
                UpdateExecutionContext.CommitUpdate,
                "trackit.cfg",
                "ApplicationConfiguration",
                "TrackItWebDataCacheDirectory",
                Path.Combine(DeploymentValues.SystemRoot.FullName, @"Web Add-On\Cache"));

            // old code put the trackit.cfg in the system root
            updateTrackItWebDataCacheDirectory.ExecuteInLegacyServerRoot = true;
            // Added only after ExecuteInLegacyServerRoot is set, so the command is already
            // configured when it enters the list.
            ComponentUpdateCommands.Add(updateTrackItWebDataCacheDirectory);

            // Removes the whole Professional Services add-in section from the client add-in
            // configuration.
            ComponentUpdateCommands.Add(new DeleteNodeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml",
                @"/configuration/addIns/section[@name='Professional Services']"));
            
            // The old RecurringWOMonitor entry is removed, and the next command adds
            // WorkOrderScheduleMonitor under the same services section in its place.
            ComponentUpdateCommands.Add(new DeleteNodeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, 
                serviceManagementRampConfigFile,
                @"/configuration/rampComponent/section[@name='services']/RecurringWOMonitor"));

            // The new monitor is enabled, runs on an interval schedule, sleeps one minute between
            // runs and has verbose logging off.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                serviceManagementRampConfigFile, xPathToServicesNode,
                @"/configuration/rampComponent/section[@name='services']/WorkOrderScheduleMonitor",
                @"<WorkOrderScheduleMonitor priority=""normal"" class=""Quariza.TrackIt.Business.HelpDesk.HelpDeskImpl.ScheduledWorkOrders.WorkOrderScheduleMonitor,Quariza.TrackIt.Business.HelpDesk.HelpDeskImpl"" enable=""true"" scheduleType=""Interval"" sleepInterval=""00:01:00"" scheduleTime=""00:00:00"" verboseLogging=""false""/> "));

            // Adds ReopenClosedWOsOnAppend with value 0 to the Receive section of the monitor ini
            // file.
            ComponentUpdateCommands.Add(new UtilityUpdateCommands.AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Server\timonitor.ini", @"Receive", "ReopenClosedWOsOnAppend", "0"));

            // Turns SID mapping on in the directory importer unless the configured directory type
            // is LDAP or cannot be read.
            ComponentUpdateCommands.Add(new EnableSIDFieldMappingForActiveDirectory());

            // This and the next three commands write the same documentation address into four
            // Administration elements, with the {0} in it stored as written.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml",
                @"/configuration/addIns/section[@name='Administration']/EvaluationGuideAndKeyFeaturesURL", @"http://support.example/support/updates.asp?product=2&content=Documentation&version=10&Offering=2&Lang={0}"));

            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml",
                @"/configuration/addIns/section[@name='Administration']/AdminGuideURL", @"http://support.example/support/updates.asp?product=2&content=Documentation&version=10&Offering=2&Lang={0}"));

            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml",
                @"/configuration/addIns/section[@name='Administration']/WhatsNewURL", @"http://support.example/support/updates.asp?product=2&content=Documentation&version=10&Offering=2&Lang={0}"));

            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml",
                @"/configuration/addIns/section[@name='Administration']/MySupportCenterURL", @"http://support.example/support/updates.asp?product=2&content=Documentation&version=10&Offering=2&Lang={0}"));

        }
    }
}
