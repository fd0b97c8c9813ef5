/*
 * Defines the update from the Aquila release to the Pyxis release, which ReleaseUpdater.Create
 * locates by namespace and class name and builds by reflection. Its constructor only registers
 * commands, and ReleaseUpdater runs them later in the order they are added here. Most are XML
 * edits on configuration files, adding service, section, settings and report entries, a port
 * element with value 995, and new element text.
 */
using System;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.AquilaToPyxis
{
    /// <summary>
    /// Internal is enough, since Create reaches the class only through reflection inside this
    /// assembly.
    /// </summary>
    internal class AquilaToPyxisUpdater : ReleaseUpdater
    {
        /// <summary>
        /// Parent node that receives the SystemHealthMonitor element appended in the constructor.
        /// </summary>
        private const string xPathToServicesNode = "/configuration/rampComponent/section[@name='services']";        
        /// <summary>
        /// These paths are relative; in the prepare phase ReleaseUpdater hands commands the working
        /// directory, so they name files inside the working copy.
        /// </summary>
        private const string serviceManagementRampConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";
        private const string TiServiceManagementConfigFile = @"Track-It! Services\TIServiceManagement.exe.config";
        private const string reportingConfigFile = @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml";

        /// <summary>
        /// The parameter list must match the arguments ReleaseUpdater.Create passes to
        /// Activator.CreateInstance.
        /// </summary>
        public AquilaToPyxisUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext) 
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            //Server
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    serviceManagementRampConfigFile,
                    xPathToServicesNode,
                    "/configuration/rampComponent/section[@name='services']/SystemHealthMonitor",
                    "<SystemHealthMonitor priority=\"normal\" class=\"Quariza.TrackIt.Core.SystemHealth.SystemHealthImpl.SystemHealthMonitor,Quariza.TrackIt.Core.SystemHealth.SystemHealthImpl\" enable=\"true\" scheduleType=\"Daily\" sleepInterval=\"01:00:00\" scheduleTime=\"00:00:00\" verboseLogging=\"false\"/> "));

            // This command and SetLotusNotesEmailTypeCommand take no arguments, so their component
            // and phase come from those classes; they still pass through the same component and
            // phase filter before running.
            ComponentUpdateCommands.Add(new MigrateMonitorScheduleConfigurationCommand());

            // Each AppendChildCommand gets component, phase, file, the XPath of the parent, the
            // XPath of the node the fragment creates, and the XML fragment; this and the next two
            // target the same exe config.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    TiServiceManagementConfigFile,
                    "/configuration/configSections",
                    @"/configuration/configSections/section[@name='nhibernate']",
                    @"<section name=""nhibernate"" type=""System.Configuration.NameValueSectionHandler, System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" />"));

            // Here the parent is the document root, so the fragment adds a whole nhibernate
            // element that holds one add entry.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    TiServiceManagementConfigFile,
                    "/configuration",
                    @"/configuration/nhibernate/add[@key=""hibernate.use_reflection_optimizer""]",
                    @"<nhibernate><add key=""hibernate.use_reflection_optimizer"" value=""false""/></nhibernate>"));

            // The key in the fragment is the same one the second XPath selects, so that XPath
            // points at exactly the entry being added.
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    TiServiceManagementConfigFile,
                    "/configuration/appSettings",
                    @"/configuration/appSettings/add[@key=""SystemHealth:SystemHealthConfiguration:Quariza.TrackIt.Core.Configuration.MultisourceConfigurationImpl.DatabaseConfigurationSource""]",
                    @"<add key=""SystemHealth:SystemHealthConfiguration:Quariza.TrackIt.Core.Configuration.MultisourceConfigurationImpl.DatabaseConfigurationSource"" value=""Database source"" />"));

            //Reporting
            ComponentUpdateCommands.Add(
                new AppendChildCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    reportingConfigFile,
                    @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']",
                    @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']/IN_PotentiallyInvalidAssets",
                    @"<IN_PotentiallyInvalidAssets filename=""IN_PotentiallyInvalidAssets.rpt"" reportTitle=""RPT_Potentially Invalid Assets"" reportType=""Standard"" reportSource=""System"" securityEnabled=""true"" isLocalizable=""True"" supportsGridFilter=""false"" usesColumnMapping=""false"" />"));

            //Lotus
            ComponentUpdateCommands.Add(new SetLotusNotesEmailTypeCommand());
            
            //Admin
            ComponentUpdateCommands.Add(
                new AppendChildElementCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Administration.xml",
                    @"/configuration/rampComponent/section[@name='ServerPortValues']",
                    @"SSLPop3Port",
                    "995"));
                            
            //Inventory
            ComponentUpdateCommands.Add(
                new UpdateElementTextCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate, 
                    @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml",
                    @"/configuration/rampComponent/section[@name='RemoteControl']/remoteControlVersion",
                    @"9.50.9334"));                           
        }
    }
}
