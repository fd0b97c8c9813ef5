/*
 * Corrects directory-importer mapping settings on the server before the update is committed,
 * working on both the live importer configuration and its default template in the services
 * configuration folder. ExecuteCore runs three passes in order: turning off each template mapping
 * whose two external names are empty, turning off the password mapping of each listed location in
 * the live file, and turning off objectSid mappings for LDAP in both files. Each pass catches its
 * own exceptions, logs them as errors and reports false, and the results are combined so a failure
 * in one pass does not stop the later ones. FixMapping holds the rule shared by the first two
 * passes.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

#pragma warning disable 1591  // Don't worry about comment tags

namespace TrackIt.Deployment.Component.ReleaseUpdaters.CarinaToAquila
{
    internal class FixDirectoryImporterMappingsCommand : ComponentUpdateCommand
    {
        #region Constants

        private const string ConfigLocation = "Track-It! Services\\ConfigurationData";
        private const string DefaultConfigFileName = "Quariza.TrackIt.Core.DirectoryImporter.DEFAULT.xml";
        private const string ConfigFileName = "Quariza.TrackIt.Core.DirectoryImporter.xml";
        /// <summary>
        /// Filled with a directory type and a field-set name, e.g. "LDAP" and "UserFields", to
        /// select the template section Mapping/LDAP/UserFields.
        /// </summary>
        private const string SectionFormat = "/configuration/rampComponent/section[@name='Mapping']/section[@name='{0}']/section[@name='{1}']";
        private const string ActiveDirectorySection = "ActiveDirectory";
        private const string LdapSection = "LDAP";
        private const string UserFieldsSection = "UserFields";
        private const string TechnicianFieldsSection = "TechnicianFields";
        private const string ExternalNameAttribute = "externalName";
        private const string ExternalNameFallbackAttribute = "externalNameFallback";
        private const string MappingEnabledAttribute = "isMappingEnabled";

        #endregion

        /// <summary>
        /// Targets the Server component in the PrepareUpdate context.
        /// </summary>
        public FixDirectoryImporterMappingsCommand()
            : base(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate)
        { }

        /// <summary>
        /// Always run this, 100% Logic is contained within
        /// </summary>
        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // The non-short-circuit &= still evaluates each call after a false, so all three
            // passes run and the command returns false if any of them did.
            bool status = true;
            status &= FixDefaultMappings(executionDirectory); // Fix the default user mappings for Directory Import Tool
            status &= DisableUnmappedPassword(executionDirectory); // Disable password mappings with empty fields
            status &= DisableSidMappingsForLdap(executionDirectory);
            return status;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        /// <summary>
        /// Sets isMappingEnabled to "False" on sid mappings whose externalName is objectSid, in
        /// both the UserFields and TechnicianFields sets; the live file and the template are
        /// handled in separate try blocks, so one can succeed when the other fails.
        /// </summary>
        private bool DisableSidMappingsForLdap(DirectoryInfo executionDirectory)
        {
            bool status = true;
            string configPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
            
            try
            {
                FileInfo configFile = new FileInfo(Path.Combine(configPath, ConfigFileName));
                // The union selects the attribute only on locations whose directoryType child is
                // exactly "LDAP", and the [@isMappingEnabled!='False'] filter leaves out
                // attributes that already hold "False".
                string userConfigXPath = String.Format("/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location'][directoryType='LDAP']/section[@name='UserFields']/sid[@externalName='objectSid'][@isMappingEnabled!='{0}']/@isMappingEnabled | /configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='location'][directoryType='LDAP']/section[@name='TechnicianFields']/sid[@externalName='objectSid'][@isMappingEnabled!='{0}']/@isMappingEnabled", Boolean.FalseString);
                XmlUtility.UpdateAttributes(configFile, userConfigXPath, Boolean.FalseString);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                status = false;
                // Swallow all errors.
            }
            try
            {
                FileInfo templateFile = new FileInfo(Path.Combine(configPath, DefaultConfigFileName));
                // The template has no location list; its LDAP defaults live under the Mapping
                // section, so the same change needs a different path.
                string templateConfigXPath = String.Format("/configuration/rampComponent/section[@name='Mapping']/section[@name='LDAP']/section[@name='UserFields']/sid[@externalName='objectSid'][@isMappingEnabled!='{0}']/@isMappingEnabled | /configuration/rampComponent/section[@name='Mapping']/section[@name='LDAP']/section[@name='TechnicianFields']/sid[@externalName='objectSid'][@isMappingEnabled!='{0}']/@isMappingEnabled", Boolean.FalseString);
                XmlUtility.UpdateAttributes(templateFile, templateConfigXPath, Boolean.FalseString);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                status = false;
                // Swallow all errors.
            }
            return status;
        }

        /// <summary>
        /// Loads the live configuration, takes each element found under the locationList section
        /// and uses its element name as a location name, then saves the file once after all
        /// locations are handled.
        /// </summary>
        private bool DisableUnmappedPassword(DirectoryInfo executionDirectory)
        {
            bool status = true;
            try
            {
                string configPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
                string configLocation = Path.Combine(configPath, ConfigFileName);

                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops the load from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(configLocation);
                XPathNavigator navigator = XmlUtility.SelectSingleNode(doc, "/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='locationList']");
                // With matchSelf false the locationList node itself is excluded; descendants at
                // every depth are visited, and the cast below drops non-element nodes such as
                // text.
                XPathNodeIterator iter = navigator.SelectDescendants(XPathNodeType.All, false);

                while (iter.MoveNext())
                {
                    XmlElement element = iter.Current.UnderlyingObject as XmlElement;
                    if (element != null)
                    {
                        // Disable the password mapping of each listed location
                        status &= DisablePasswordInLocation(doc, element.Name);
                    }
                }
                // The save happens even when some locations reported false, keeping the changes
                // that did succeed; an exception before this point leaves the file unsaved.
                doc.Save(configLocation);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
                // Swallow all errors.
            }
            return status;
        }

        /// <summary>
        /// Selects the password element in the UserFields and then the TechnicianFields set of one
        /// location and passes it to FixMapping. An exception is logged and returns false, and if
        /// the UserFields set throws, the TechnicianFields set is not reached.
        /// </summary>
        private bool DisablePasswordInLocation(XmlDocument doc, string locationName)
        {
            string[] sections = new string[] { UserFieldsSection, TechnicianFieldsSection };
            try
            {
                foreach (string section in sections)
                {
                    // For a location named "corp" and the UserFields set this selects
                    // .../section[@name='corp']/section[@name='UserFields']/password.
                    string xPath = string.Format("/configuration/rampComponent/section[@name='DirectoryLocation']/section[@name='{0}']/section[@name='{1}']/password", locationName, section);
                    XPathNavigator navigator = XmlUtility.SelectSingleNode(doc, xPath);
                    FixMapping(navigator.UnderlyingObject as XmlElement);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
                // Swallow all errors.
            }
            return true;
        }

        /// <summary>
        /// Covers four template sections, ActiveDirectory and LDAP each with UserFields and
        /// TechnicianFields, and saves the template once at the end.
        /// </summary>
        private bool FixDefaultMappings(DirectoryInfo executionDirectory)
        {
            bool status = true;
            try
            {
                string configPath = Path.Combine(executionDirectory.FullName, ConfigLocation);
                string configLocation = Path.Combine(configPath, DefaultConfigFileName);

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(configLocation);
                string[] directoryTypes = new string[] { ActiveDirectorySection, LdapSection };
                string[] fieldTypes = new string[] { UserFieldsSection, TechnicianFieldsSection };

                foreach (string directoryType in directoryTypes)
                {
                    foreach (string fieldType in fieldTypes)
                    {
                        // A failure in one section is recorded in status, and the loops go on to
                        // the remaining sections.
                        status &= FixMappings(doc, String.Format(SectionFormat, directoryType, fieldType));
                    }
                }
                doc.Save(configLocation);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
                // Swallow all errors.
            }
            return status;
        }

        /// <summary>
        /// Goes through all elements in an XPath and determines whether they should be disabled for mapping
        /// </summary>
        /// <param name="doc">XML document to modify</param>
        /// <param name="xPath">XPath of the parent element to search in</param>
        /// <returns>True on Success</returns>
        private bool FixMappings(XmlDocument doc, string xPath)
        {
            try
            {
                XPathNavigator navigator = XmlUtility.SelectSingleNode(doc, xPath);
                // Every descendant at any depth is passed on; FixMapping ignores those that are
                // not elements.
                XPathNodeIterator iter = navigator.SelectDescendants(XPathNodeType.All, false);

                while (iter.MoveNext())
                {
                    FixMapping(iter.Current.UnderlyingObject as XmlElement);
                }
            }
            catch (Exception ex)
            {
                // Any exception in one section is logged and reported as false without touching
                // the other sections handled by the caller.
                Log.Error(ex);
                return false;
                // Swallow all errors.
            }
            return true;
        }

        /// <summary>
        /// Changes attibutes to disable mapping if mapping is not defined in the mapping elements
        /// This is to prevent users from offensive data wiping from moving mapping between systems.
        /// Switches mapping off if both externalName and externalNameFallback are empty.
        /// </summary>
        /// <param name="element">Element to change mapping values for</param>
        private void FixMapping(XmlElement element)
        {
            // Null covers both a missing node and a non-element node that failed the cast.
            if (element != null)
            {
                // GetAttribute yields an empty string for an absent attribute, so a missing name
                // and an empty one are treated alike.
                string externalName = element.GetAttribute(ExternalNameAttribute);
                string externalNameFallback = element.GetAttribute(ExternalNameFallbackAttribute);

                // Disable mapping if both external names are missing.
                if (string.IsNullOrEmpty(externalName) && string.IsNullOrEmpty(externalNameFallback))
                {
                    // Example: externalName="" with no externalNameFallback sets
                    // isMappingEnabled="False", while externalName="mail" leaves the element as it
                    // was; mappings are only switched off here, never on.
                    element.SetAttribute(MappingEnabledAttribute, Boolean.FalseString);
                }
            }
        }
    }
}
