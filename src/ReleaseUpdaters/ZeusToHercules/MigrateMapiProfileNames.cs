using System;
using System.IO;
using System.Xml;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
    /// <summary>
    /// Migrates the old names for the auto-created MAPI profiles 
    /// to new names related to the type of profile.
    /// </summary>
    public class MigrateMapiProfileNames : ComponentUpdateCommand
    {
        #region Fields

        /// <summary>
        /// The path is relative to the execution directory. GetXmlDocument and SaveXmlDocument
        /// combine it with the file name.
        /// </summary>
        private const string ConfigLocation = @"Track-It! Services\ConfigurationData";
        private const string ServiceManagementConfigurationFileName = "TrackIt.Core.ServiceManagement.SERVICE.xml";
        /// <summary>
        /// Old entries are children of this section that carry a profilename attribute. New entries
        /// are section elements with a name attribute and a ProfileName child.
        /// </summary>
        private const string AutoCreatedProfileNamesXPath = "/configuration/rampComponent/section[@name='AutoCreatedMapiProfiles']";
        private const string ProfileNameAttribute = "profilename";
        private const string ProfileNameNode = "ProfileName";
        private const string SectionNode = "section";
        private const string NameAttribute = "name";

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MigrateMapiProfileNames class.
        /// </summary>
        public MigrateMapiProfileNames()
            : base(
            DeployableComponent.Main,
            UpdateExecutionContext.CommitUpdate)
        {

        }

        #endregion // Constructor

        #region Protected Methods

        /// <summary>
        /// Determines whether execution of the Update Command can be skipped.
        /// </summary>
        /// <param name="deploymentValues"></param>
        /// <param name="releaseUpdateContext"></param>
        /// <param name="executionDirectory"></param>
        /// <returns>false</returns>
        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext,
            DirectoryInfo executionDirectory)
        {
            // This command is never skipped. When the section is missing or holds no old nodes,
            // ExecuteCore simply changes nothing.
            return false;
        }

        /// <summary>
        /// Update the auto-created Maipi profile names in the service management service configuration file.
        /// </summary>
        /// <param name="deploymentValues">The current values being used by the deployment.</param>
        /// <param name="releaseUpdateContext">Context object specific to the current release update.</param>
        /// <param name="executionDirectory">The directory to be updated.</param>
        /// <returns>True if execution was successful</returns>
        protected override bool ExecuteCore(DeploymentValues deploymentValues,
            ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // The file is saved only when at least one old node was converted.
            var updated = false;

            try
            {
                var xmlDocument = this.GetXmlDocument(executionDirectory, ServiceManagementConfigurationFileName);
                var autoCreatedProfileNamesNode = xmlDocument.SelectSingleNode(AutoCreatedProfileNamesXPath);

                if ((autoCreatedProfileNamesNode != null)
                    && (autoCreatedProfileNamesNode.HasChildNodes)
                    )
                {
                    // New section nodes are appended to this same parent while ChildNodes is
                    // enumerated. Each new node has no profilename attribute, so it is never
                    // converted a second time.
                    foreach (XmlNode autoCreatedProfileNameNode in autoCreatedProfileNamesNode.ChildNodes)
                    {
                        if (autoCreatedProfileNameNode.Attributes[ProfileNameAttribute] != null)
                        {
                            Log.InfoForce(
                                "Found old profile node, migrating it... " + autoCreatedProfileNameNode.Name);

                            var sectionNode = xmlDocument.CreateNode(
                                XmlNodeType.Element, SectionNode, string.Empty);

                            var nameAttribute = xmlDocument.CreateAttribute(NameAttribute);
                            // The old element's own name becomes the new section's name attribute,
                            // for example <Inbound profilename="X"/> becomes <section
                            // name="Inbound"><ProfileName>X</ProfileName></section>.
                            nameAttribute.Value = autoCreatedProfileNameNode.Name;
                            sectionNode.Attributes.Append(nameAttribute);

                            var profileName = xmlDocument.CreateNode(
                                XmlNodeType.Element, ProfileNameNode, string.Empty);
                            profileName.InnerText = autoCreatedProfileNameNode.Attributes[ProfileNameAttribute].Value;

                            sectionNode.AppendChild(profileName);

                            autoCreatedProfileNamesNode.AppendChild(sectionNode);

                            updated = true;
                        }
                    }

                    // The file is saved before deletion because DeleteOldProfileNodes reloads it
                    // from disk, so unsaved new sections would be lost.
                    if (updated)
                    {
                        this.SaveXmlDocument(
                            xmlDocument, executionDirectory, ServiceManagementConfigurationFileName);
                    }

                    //Remove old profile nodes now that we've migrated them.
                    this.DeleteOldProfileNodes(executionDirectory);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the method still returns true so the upgrade goes
                // on.
                Log.Warn("Could not migrate AutoCreatedMapiProfiles section in " +
                    ServiceManagementConfigurationFileName + ": " + ex.Message, ex);
            }

            return true;
        }

        /// <summary>
        /// Deletes all of the old profile name nodes if they exist.
        /// This is a recursive function that will continue to recursively
        /// call itself until all old profile name nodes have been removed.
        /// </summary>
        /// <param name="executionDirectory">The directory to be updated.</param>
        private void DeleteOldProfileNodes(DirectoryInfo executionDirectory)
        {
            try
            {
                // The document is reloaded on every recursive call, so each pass reads the file
                // that the previous pass saved.
                var xmlDocument = this.GetXmlDocument(executionDirectory, ServiceManagementConfigurationFileName);
                var autoCreatedProfileNamesNode = xmlDocument.SelectSingleNode(AutoCreatedProfileNamesXPath);

                if ((autoCreatedProfileNamesNode != null)
                    && (autoCreatedProfileNamesNode.HasChildNodes)
                    )
                {
                    foreach (XmlNode autoCreatedProfileNameNode in autoCreatedProfileNamesNode.ChildNodes)
                    {
                        if (autoCreatedProfileNameNode.Attributes[ProfileNameAttribute] != null)
                        {
                            Log.InfoForce(
                                "Found old profile node, deleting it... " + autoCreatedProfileNameNode.Name);

                            // The file is saved after each removal, so every deleted node means
                            // one full load and save, and the recursion depth equals the number of
                            // old nodes.
                            autoCreatedProfileNameNode.ParentNode.RemoveChild(
                                autoCreatedProfileNameNode);
                            this.SaveXmlDocument(
                                xmlDocument, executionDirectory, ServiceManagementConfigurationFileName);

                            //Can't update the collection while we're iterating through it, so
                            //recursively call this function until there are no more nodes to update.
                            this.DeleteOldProfileNodes(executionDirectory);
                            // The loop must stop here, because the collection being enumerated was
                            // just changed by the removal.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through can leave both old and new nodes in the file.
                Log.Warn("Could not delete old AutoCreatedMapiProfiles nodes in " +
                    ServiceManagementConfigurationFileName, ex);
            }
        }

        /// <summary>
        /// Gets an XmlDocument based on the specified execution directory and config file name.
        /// </summary>
        /// <param name="executionDirectory"></param>
        /// <param name="configFileName"></param>
        /// <returns>The XmlDocument</returns>
        private XmlDocument GetXmlDocument(DirectoryInfo executionDirectory, string configFileName)
        {
            string fullPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string absoluteFileName = Path.Combine(fullPath, configFileName);
            Log.InfoForce("Loading xml document: " + absoluteFileName);

            XmlDocument xmlDocument = new XmlDocument();

            // XmlDocument.Load throws when the file is missing. Both callers catch that and log it
            // as a warning.
            xmlDocument.Load(absoluteFileName);

            return xmlDocument;
        }

        /// <summary>
        /// Saves the specified XmlDocument based on the execution directory and config file name.
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="executionDirectory"></param>
        /// <param name="configFileName"></param>
        private void SaveXmlDocument(
            XmlDocument xmlDocument, DirectoryInfo executionDirectory, string configFileName)
        {
            string fullPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string absoluteFileName = Path.Combine(fullPath, configFileName);

            xmlDocument.Save(absoluteFileName);
        }

        /// <summary>
        /// Logs any parameters pertinent to the update command.
        /// </summary>
        protected override void LogCommandParameters()
        {
        }

        #endregion // Protected Methods

    }
}
