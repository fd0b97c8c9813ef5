/*
 * Queues the configuration edits that carry an installation from the Volans release to Zeus: XML
 * elements appended or inserted, INI values added and one grid column removed. All the work
 * happens in the constructor, which only builds command objects and adds them to
 * ComponentUpdateCommands in the order written; no file is touched here. Every command targets
 * DeployableComponent.Main and is tagged UpdateExecutionContext.PrepareUpdate. The file paths are
 * relative and start at the Track-It! Services or Track-It! Server folders, and each XPath must
 * match the layout of the installed file.
 */
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common;
using System;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.VolansToZeus
{
    /// <summary>
    /// The implementation of the ReleaseUpdater for Volans to Zeus.
    /// </summary>
    internal class VolansToZeusUpdater : ReleaseUpdater
    {
        /// <summary>
        /// Holds the Administration file path in one place; in this class only the ShowTechnicians
        /// command uses it.
        /// </summary>
        private const string administrationConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Administration.xml";

        /// <summary>
        /// Initializes a new instance of the VolansToZeusUpdater class.
        /// </summary>
        /// <param name="deploymentValues"></param>
        /// <param name="deploymentCatalog"></param>
        /// <param name="updateFromVersionInfo"></param>
        /// <param name="updateToVersionInfo"></param>
        /// <param name="deployableComponent"></param>
        /// <param name="releaseUpdateContext"></param>
        public VolansToZeusUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog,
            ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo,
            DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo,
            deployableComponent, releaseUpdateContext)
        {
            // Adds importTimeoutMinutes with a value of 20 under the ImportSettings section; the
            // third argument is the XPath of the very element the fragment defines, so together
            // they give both the parent and the expected new child.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.Main,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter.xml",
                    @"/configuration/rampComponent/section[@name='ImportSettings']",
                    @"/configuration/rampComponent/section[@name='ImportSettings']/importTimeoutMinutes",
                    "<importTimeoutMinutes description=\"The max number of minutes the import thread can run; this addresses some cases where the import never completes.\">20</importTimeoutMinutes>"));

            // The fragment carries its own CRLF line breaks and indentation, so the new
            // ShowTechnicians section is written as multi-line text; it holds eight technician
            // lists, each set to default. These two XPaths lack the leading slash the other
            // commands use.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.Main,
                    UpdateExecutionContext.PrepareUpdate,
                    administrationConfigFile,
                    @"configuration/rampComponent[@name='Quariza.TrackIt.Business.Administration']",
                    @"configuration/rampComponent[@name='Quariza.TrackIt.Business.Administration']/section[@name='ShowTechnicians']",
                    "<section name=\"ShowTechnicians\">\r\n" +
                        "                    <SkillRoutingPolicyTechnicians>default</SkillRoutingPolicyTechnicians>\r\n" +
                        "                    <ScheduledWorkOrderTechnicians>default</ScheduledWorkOrderTechnicians>\r\n" +
                        "                    <EmailMonitorPolicyTechnicians>default</EmailMonitorPolicyTechnicians>\r\n" +
                        "                    <EscalationTechnicians>default</EscalationTechnicians>\r\n" +
                        "                    <SystemHealthWorkOrderTechnicians>default</SystemHealthWorkOrderTechnicians>\r\n" +
                        "                    <TrackedItemInstalledByTechnicians>default</TrackedItemInstalledByTechnicians>\r\n" +
                        "                    <CourseInstructors>default</CourseInstructors>\r\n" +
                        "                    <WorkOrderTechnicians>default</WorkOrderTechnicians>\r\n" +
                        "                </section>"));

            // Adds validateEmailAddresses set to true;
            // MoveValidateEmailAddressesConfigurationCommand later reads this same element and
            // moves its value into the Administration file.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.Main,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml",
                    @"/configuration/rampComponent/section[@name='EmailConversationManagement']",
                    @"/configuration/rampComponent/section[@name='EmailConversationManagement']/validateEmailAddresses",
                    @"<validateEmailAddresses>true</validateEmailAddresses>"));

            // Writes the key UseExistingAuditId with value 0 into the Audit section of the
            // server's auditcfg.ini.
            ComponentUpdateCommands.Add(
                new AddIniValueCommand(
                    DeployableComponent.Main,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Server\auditcfg.ini",
                    @"Audit",
                    @"UseExistingAuditId",
                    "0"));

            // Unlike the append commands, this takes a fourth XPath, the notifications element,
            // plus InsertPositonType.Before, so the Events section with its workOrderOverdue entry
            // lands ahead of notifications inside WorkOrderLifecycle. The verbatim string doubles
            // its quotes to embed the attribute values.
            ComponentUpdateCommands.Add(
                new InsertChildCommand(
                    DeployableComponent.Main,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.HelpDesk.xml",
                    @"/configuration/rampComponent/section[@name='WorkOrderLifecycle']",
                    @"/configuration/rampComponent/section[@name='WorkOrderLifecycle']/section[@name='Events']",
                    @"/configuration/rampComponent/section[@name='WorkOrderLifecycle']/notifications",
                    @"<section name=""Events""><workOrderOverdue frequency=""Single"" frequencyDescription=""Valid values: Single, Daily""></workOrderOverdue></section>",
                    XmlUtility.InsertPositonType.Before));

			// Removes the startdate column element from the Courses grid manifest.
			ComponentUpdateCommands.Add(
				 new DeleteNodeCommand(
					 DeployableComponent.Main,
					 UpdateExecutionContext.PrepareUpdate,
					 @"Track-It! Services\ConfigurationData\GridManifests\BaseDataGrid.Courses.vCourse.Manifest.xml",
					 @"/grid/columns/startdate"));

			// Sets SendAutoResponseOnAppend to 1 in the Receive section of timonitor.ini.
			ComponentUpdateCommands.Add(
				new AddIniValueCommand(
					DeployableComponent.Main,
					UpdateExecutionContext.PrepareUpdate,
					@"Track-It! Server\timonitor.ini",
					@"Receive",
					@"SendAutoResponseOnAppend",
					"1"));
        }
    }
}
