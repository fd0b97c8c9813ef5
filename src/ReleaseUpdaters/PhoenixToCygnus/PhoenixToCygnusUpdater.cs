/*
 * Queues server-side configuration edits for this release step, all in the PrepareUpdate stage. It
 * points the audit merge log setting in the service-management XML at a UNC path built from the
 * deployment values, adds memory-device entries to auditcfg.ini and sets the inventory
 * remote-control version. It also registers a new inventory report in the reporting XML and
 * appends two Boolean child elements to the directory importer's location section. The constructor
 * only builds command objects and adds them to ComponentUpdateCommands in source order; it opens
 * no file itself. The auditcfg.ini entries form a chain: a native field number maps to a field
 * name, and each language section maps that same name to a displayed label.
 */
using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common.Logging;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.PhoenixToCygnus
{
    /// <summary>
    /// Release updater whose whole behavior lives in its constructor. It declares no other members
    /// and uses the ReleaseUpdater base for the inherited properties it reads and the command list
    /// it fills.
    /// </summary>
    public class PhoenixToCygnusUpdater : ReleaseUpdater
    {
        /// <summary>
        /// All six arguments go unchanged to the base constructor, which runs before this body, so
        /// DeploymentValues is already set when the share path is built below. The host and share
        /// names are read once here, so the merge log command receives a path string fixed at
        /// construction.
        /// </summary>
        public PhoenixToCygnusUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {

            // Builds a UNC share root from the server host and share names: a host of srv01 and a
            // share of TIShare give \\srv01\TIShare. No trailing backslash is added here;
            // Path.Combine below inserts the separator.
            string serverExecutionDirectory = @"\\" + DeploymentValues.ServerHostName + @"\" + DeploymentValues.ShareName;

            // Path.Combine appends the relative Data\audmerge.log with one backslash, so the
            // example above yields \\srv01\TIShare\Data\audmerge.log. Unlike the other file
            // arguments in this constructor, this value is a full network path, not a relative
            // one.
            string auditMergeLogFile = Path.Combine(serverExecutionDirectory, @"Data\audmerge.log");
            // Replaces the text of the MergeLogFile element under the PlugIns section with the UNC
            // path just built. The configuration file is named by a relative path, like every
            // other file argument here, and the XPath is absolute from the document root.
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml", @"/configuration/rampComponent/section[@name='PlugIns']/MergeLogFile", auditMergeLogFile));

            // 360527 - Insert new entries into auditcfg.ini
            //    The parameters are:
            //      Server, Update, file path, INI section name, INI key name, new value to add
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "DifferencingComponentKeys", "MemoryDevice", "DeviceLocator"));
            // Cardinality "*" is stored under the same MemoryDevice key as the DeviceLocator entry
            // on the line above, but in a separate section of the same file.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "DifferencingComponentCardinality", "MemoryDevice", "*"));
            // Native175 through Native180 each hold one of six memory-device field names. The
            // language sections below use these names verbatim as their keys, so renaming a field
            // here means renaming its key in all five language blocks to keep them matched.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native175", "Devices"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native176", "Type Details"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native177", "Form Factor"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native178", "Device Locator"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native179", "Serial Number"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Native", "Native180", "Part Number"));
            // The English section maps each field name to itself, for example Device Locator to
            // Device Locator. The sections after it map the same keys to translated labels.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Devices", "Devices"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Type Details", "Type Details"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Form Factor", "Form Factor"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Device Locator", "Device Locator"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Serial Number", "Serial Number"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "English", "Part Number", "Part Number"));
            // French labels: the key stays in English so it matches the Native values above, and
            // only the last argument is translated.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Devices", "Postes"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Type Details", "Détails sur le type"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Form Factor", "Code format"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Device Locator", "Localisateur de postes"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Serial Number", "Numéro de série"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "French", "Part Number", "Numéro de la pièce"));
            // Portuguese labels follow the same six keys in the same order as the other language
            // blocks.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Devices", "Dispositivos"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Type Details", "Detalhes do Tipo"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Form Factor", "Fator Forma"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Device Locator", "Localizador de Dispositivos"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Serial Number", "Número de Série"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Portuguese", "Part Number", "Peça Número"));
            // German labels. Together with the other four language blocks this makes thirty
            // language entries, and thirty-eight auditcfg.ini additions in all when the two
            // differencing entries and six native entries are counted.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Devices", "Geräte"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Type Details", "Typdetails"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Form Factor", "Formfaktor"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Device Locator", "Gerätezuordner"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Serial Number", "Seriennummer"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "German", "Part Number", "Teilenummer"));
            // Spanish labels, the last language block. Portuguese and Spanish both use
            // Dispositivos for Devices, and each value lives in its own section.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Devices", "Dispositivos"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Type Details", "Detalles del tipo"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Form Factor", "Código de formato"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Device Locator", "Ubicación de dispositivo"));
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Serial Number", "Número de serie"));
            // Final auditcfg.ini entry; the remaining commands edit XML files under the services
            // configuration folder.
            ComponentUpdateCommands.Add(new AddIniValueCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Server\auditcfg.ini", "Spanish", "Part Number", "Número de la pieza"));

            // 360527 - Fix the InventoryModule remote control version
            ComponentUpdateCommands.Add(new UpdateElementTextCommand(DeployableComponent.Server,UpdateExecutionContext.PrepareUpdate,
                                                                     @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Inventory.xml",
                                                                     @"/configuration/rampComponent/section[@name='RemoteControl']/remoteControlVersion",
                                                                     @"9.51.10215"));

            //366619 - Add the new Windows 7 Workstations not ready report to the Inventory Module
            string xPathToReportsSection = @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']";
            // This XPath finds the IN_WSnotforWin7 element in the reports section above, so the
            // command can tell whether the report is already registered.
            string xPathToNewReportAddElement = @"configuration/rampComponent/section[@name='reports']/section[@name='Quariza.TrackIt.Application.TechnicianClient.AddIn.Inventory.InventoryModule']/IN_WSnotforWin7";
            // The report element itself; its name matches the element checked by the XPath above
            // and the .rpt file name.
            string appendXml = @"<IN_WSnotforWin7 filename=""IN_WSnotforWin7.rpt"" reportTitle=""RPT_Workstations Not Ready for Windows 7"" reportType=""Standard"" reportSource=""System"" securityEnabled=""true"" isLocalizable=""True"" supportsGridFilter=""false"" usesColumnMapping=""false"" />";
            // Appends appendXml as a child of the inventory module's reports section in the
            // reporting configuration, using the second XPath as the existence check described
            // above; the element's filename attribute names IN_WSnotforWin7.rpt. The two
            // AppendChildElementCommand entries that follow add skipExtraValidation and
            // fetchAllSchemaFields, each with the text False, under the DirectoryLocation location
            // section of the directory importer file. They are the last commands queued.
            ComponentUpdateCommands.Add(new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Business.Reporting.xml", xPathToReportsSection, xPathToNewReportAddElement, appendXml));
            //add/skipExtraValidation
            ComponentUpdateCommands.Add(new AppendChildElementCommand(DeployableComponent.Server,
                                                                                 UpdateExecutionContext.PrepareUpdate,
                                                                                 @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter.xml",
                                                                                 @"/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']",
                                                                                 "skipExtraValidation",
                                                                                 "False"));

            //add/fetchAllSchemaFields
            ComponentUpdateCommands.Add(new AppendChildElementCommand(DeployableComponent.Server,
                                                                                 UpdateExecutionContext.PrepareUpdate,
                                                                                 @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Core.DirectoryImporter.xml",
                                                                                 @"/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location']",
                                                                                 "fetchAllSchemaFields",
                                                                                 "False"));

        }       
    }
}
