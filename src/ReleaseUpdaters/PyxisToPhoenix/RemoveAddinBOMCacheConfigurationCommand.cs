/*
 * Deletes five cache-tuning elements from the Administration section of the technician-client
 * add-in XML on the server, in the PrepareUpdate stage. ExecuteCore loads the file from the
 * execution directory, passes each direct child of that section to RemoveNodeIfNecessary, then
 * saves the document back to the same path. Any exception along the way is logged and makes the
 * result false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.PyxisToPhoenix
{
    public class RemoveAddinBOMCacheConfigurationCommand : ComponentUpdateCommand
    {
        /// <summary>
        /// Relative folder joined to the execution directory by both GetXmlDocument and
        /// SaveXmlDocument, so the read and the write use the same file.
        /// </summary>
        private const string ConfigLocation = @"Track-It! Services\ConfigurationData";
        private const string xPathToAdministrationSection = @"/configuration/addIns/section[@name='Administration']";
        private const string addinRampConfigFile = @"Quariza.TrackIt.Application.TechnicianClient.AddIn.xml";

        public RemoveAddinBOMCacheConfigurationCommand()
            : base(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate)
        { }

        protected override bool ExecuteCore(DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            bool bResult = true;
            try
            {
                XmlDocument xmlDocument = GetXmlDocument(executionDirectory, addinRampConfigFile);
                XmlNodeList bomSettingsNodes = xmlDocument.SelectNodes(xPathToAdministrationSection + @"/*");
                // The nodes are copied to a list first, because removing a node from its parent
                // during a loop over SelectNodes' lazy list ends the loop at that node.
                foreach (XmlNode node in bomSettingsNodes.Cast<XmlNode>().ToList())
                {
                    RemoveNodeIfNecessary(node);
                }
                SaveXmlDocument(xmlDocument, executionDirectory, addinRampConfigFile);
            }
            catch (Exception ex)
            {
                // If loading fails, nothing is saved. The false result is returned instead of the
                // exception being rethrown.
                Log.Error(ex, "Error removing old BOM Cache configuration in {0}!", addinRampConfigFile);
                bResult = false;
            }
            return bResult;
        }


        private void RemoveNodeIfNecessary(XmlNode node)
        {

            // These names are matched against node.Name by exact, case-sensitive string
            // comparison, so a prefixed or differently cased name stays in place.
            List<string> elementToDelete = new List<string> {
                "DataRefreshRateInMinutes",
                "DataSynchronizationRateInMinutes",
                "EnableDataSynchronization",
                "PercentSynchronizationThreshhold",
                "MinimumCountToApplySynchronizationThreshhold"
            };
            if (node.NodeType == XmlNodeType.Element && elementToDelete.Contains(node.Name))
            {
                // Only a direct child of the section is removed, along with its subtree; matching
                // elements nested deeper are never visited.
                node.ParentNode.RemoveChild(node);
            }
        }

        private static XmlDocument GetXmlDocument(DirectoryInfo executionDirectory, string configFileName)
        {
            string configDirectory = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string configFilePath = Path.Combine(configDirectory, configFileName);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(configFilePath);

            return xmlDoc;
        }

        private static void SaveXmlDocument(XmlDocument xmlDocument, DirectoryInfo executionDirectory, string configFileName)
        {
            string configDirectory = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string configFilePath = Path.Combine(configDirectory, configFileName);

            xmlDocument.Save(configFilePath);
        }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        protected override bool SkipExecution(TrackIt.Deployment.Common.DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext, System.IO.DirectoryInfo executionDirectory)
        {
            // The command is never skipped, so the file is rewritten on every run even when none
            // of the elements remain.
            return false;
        }
    }
}
