/*
 * Migrates a UserSync setup into a DirectoryImporter configuration during a release update.
 * SkipExecution reports the command as skippable unless both UserSync.config and UserSync.map
 * exist under the old server folder. On an update, ExecuteCore deserializes both old files and
 * loads the field-mapping defaults for the matching directory type from the DEFAULT.xml template.
 * It then copies the old field mappings, import items, bind string, user class and script path
 * onto that DirectoryLocation and writes a fresh DirectoryImporter.xml; on other contexts it
 * starts from the Active Directory defaults only. The serializable classes after the command model
 * the old XML, and DirectoryLocation with its field and item classes holds the converted state
 * that the Save methods turn into XML.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using TrackIt.Deployment.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Update command for the components package in the PrepareUpdate stage; all working state
    /// lives in locals and in the DirectoryLocation passed between methods, so the instance keeps
    /// no fields.
    /// </summary>
    internal class ConvertUserSynchToDirectoryImporterCommand: ComponentUpdateCommand
    {
        /// <summary>
        /// User object class written when an LDAP map file has no directorySchema element; see
        /// GetDefaultUserObjectClass.
        /// </summary>
        private const string LDAPDefaultUserClass = "person";
        /// <summary>
        /// User object class for Active Directory, used on a non-update run and when an Active
        /// Directory map file lacks a directorySchema.
        /// </summary>
        private const string ActiveDirectoryDefaultUserClass = "user";
        /// <summary>
        /// Relative to the working directory; holds the UserSync files checked by SkipExecution and
        /// read by LoadOldConfig.
        /// </summary>
        private const string OldConfigLocation = @"Track-It! Server\User Synch\Config";
        /// <summary>
        /// Relative to the working directory; holds both the DEFAULT template that is read and the
        /// DirectoryImporter file that is written.
        /// </summary>
        private const string NewConfigLocation = @"Track-It! Services\ConfigurationData";
        private const string OldConfigFileName = "UserSync.config";
        private const string OldMapFileName = "UserSync.map";
        private const string NewConfigFileName = "Quariza.TrackIt.Core.DirectoryImporter.xml";
        /// <summary>
        /// Template whose second-level sections carry per-directory field mappings; this command
        /// reads it and never writes it.
        /// </summary>
        private const string NewDefaultConfigFileName = "Quariza.TrackIt.Core.DirectoryImporter.DEFAULT.xml";

        /// <summary>
        /// Serves as the template section name, the resulting DirectoryType and the old map file's
        /// type string, the last compared without regard to case.
        /// </summary>
        private const string LDAPDirectory = "LDAP";
        /// <summary>
        /// Old map files name Active Directory with this type value; LoadNewConfigDefaults compares
        /// it without regard to case against the requested type.
        /// </summary>
        private const string ActiveDirectoryServices = "ads";
        /// <summary>
        /// Template section name and resulting DirectoryType; ExecuteCore turns on incremental
        /// import only for this exact value.
        /// </summary>
        private const string ActiveDirectory = "ActiveDirectory";
        /// <summary>
        /// Used as a section name and also as the element name under locationList and under
        /// location in the written file.
        /// </summary>
        private const string LocationName = "location";
        /// <summary>
        /// Elements of UserSync.config whose tag or name attribute equals this, in any case, become
        /// UserObject entries.
        /// </summary>
        private const string UserObjectClassName = "UserObject";
        /// <summary>
        /// Elements of UserSync.map whose tag or name attribute equals this, in any case, become
        /// DirectoryServer entries.
        /// </summary>
        private const string DirectoryClassName = "Directory";

        /// <summary>
        /// Value of the old files' active, key and grantSelfServiceAccess flags, always compared
        /// without regard to case.
        /// </summary>
        private const string ActiveFlag = "yes";
        private const string InactiveFlag = "no";

        /// <summary>
        /// Every named block in the written file is a section element carrying a name attribute.
        /// </summary>
        private const string SectionElementName = "section";
        /// <summary>
        /// Group and User are the only ObjectClass values given to import items; User and
        /// Technician also serve as ItemType and select which section SaveImportItems writes an
        /// item into.
        /// </summary>
        private const string GroupLabel = "Group";
        private const string UserLabel = "User";
        private const string TechnicianLabel = "Technician";
        /// <summary>
        /// Keys into DirectoryLocation.FieldCollections, taken from the name attribute of the
        /// template's field collection sections; BuildNewConfig needs both keys to exist.
        /// </summary>
        private const string UserFieldsLabel = "UserFields";
        private const string TechnicianFieldsLabel = "TechnicianFields";

        /// <summary>
        /// Daily and Interval are the other scheduleType values the description names; this command
        /// itself only ever writes None.
        /// </summary>
        private const string ImportTypeDaily = "Daily";
        private const string ImportTypeInterval = "Interval";
        /// <summary>
        /// Internal so the ImportSchedule property initializer can use it as the default schedule
        /// type.
        /// </summary>
        internal const string ImportTypeDisabled = "None";

        private const string DescriptionAttributeName = "description";

        private const string NTAccountField = "NTACCOUNT";

        private const string DefaultUserObjectClass = "user";
        /// <summary>
        /// License allocation strings written per import item: users get SelfService or None,
        /// technicians Named or Concurrent.
        /// </summary>
        private const string LicenseAllocationNone = "None";
        private const string LicenseAllocationSelfService = "SelfService";
        private const string LicenseAllocationNamed = "Named";
        private const string LicenseAllocationConcurrent = "Concurrent";

        /// <summary>
        /// 24 * 60 = 1440, one day in minutes; internal so ImportSchedule can turn it into its
        /// default Interval text.
        /// </summary>
        internal const int DefaultScheduleInterval = 24 * 60;
        /// <summary>
        /// Written as description attributes beside each Monitoring value so the generated file
        /// documents its own settings.
        /// </summary>
        private const string ScheduleTypeDescription = "When to run import. Possible values: None/Daily/Interval";
        private const string IntervalDescription = "Time interval between import invocations";
        private const string TimeDescription = "Time to start Import. Military time, no am/pm suffix";

        /// <summary>
        /// Descriptions written as attributes on the ImportSettings entries.
        /// </summary>
        private const string ValueSeparatorDescription = "This value will be used to separate modified values in the log output";
        private const string ValueWrapperDescription = "This value will be used to wrapped values in the log output if they contain a separator character";
        private const string MissingValueStringDescription = "This value will be displayed in the log output if a field was not updated or the value for a field is missing";
        private const string MonitorCycleVerboseLoggingDescription = "Indicates whether the verbose logging should be enabled during import";

        /// <summary>
        /// Defaults for the ImportSettings section, written unchanged on every run.
        /// </summary>
        private const string DefaultValueSeparator = "";
        private const string DefaultValueWrapper = "'";
        private const string DefaultMissingValueString = "-";        

        #region Constructors

        /// <summary>
        /// Binds the command to the components package and the PrepareUpdate stage through the base
        /// constructor.
        /// </summary>
        public ConvertUserSynchToDirectoryImporterCommand() : base(DeployableComponent.ComponentsPackage, UpdateExecutionContext.PrepareUpdate)
        {
        }

        #endregion

        #region Protected Methods

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        /// <summary>
        /// Returns true, marking the command as skippable, when either UserSync.config or
        /// UserSync.map is missing; both are needed because LoadOldConfig opens them without
        /// further checks. The deployment values and update context play no part here.
        /// </summary>
        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo workingDirectory)
        {
            string currentConfigDirectory = Path.Combine(workingDirectory.FullName, OldConfigLocation);
            string oldConfigFileLocation = Path.Combine(currentConfigDirectory, OldConfigFileName);
            string oldMapFileLocation = Path.Combine(currentConfigDirectory, OldMapFileName);

            bool skipExecution = !File.Exists(oldConfigFileLocation) || !File.Exists(oldMapFileLocation);

            return skipExecution;
        }

        /// <summary>
        /// Builds the DirectoryLocation to save, from the old files on an update and from the
        /// Active Directory template section otherwise, sets location and incremental import by
        /// directory type, then writes it. Returns true once saved; a missing template section or
        /// unreadable old file surfaces as an exception instead.
        /// </summary>
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo workingDirectory)
        {
            DirectoryLocation directoryLocation;

            // Only an update has UserSync data to carry over; every other context takes the
            // template defaults.
            if (releaseUpdateContext == ReleaseUpdateContext.Update)
            {
                // Load old configuration files
                OldConfigFile oldConfigFile;
                OldMapFile oldMapFile;

                LoadOldConfig(workingDirectory, out oldConfigFile, out oldMapFile);

                // The first active directory server decides which template section is used; since
                // LoadNewConfigDefaults ignores case, 'ADS' or 'ads' pick the ActiveDirectory
                // section and 'ldap' the LDAP one. A map file with no active directory leaves the
                // array empty and this index throws.
                string directoryType = oldMapFile.DirectoryServers[0].Type.ToLower();

                directoryLocation = LoadNewConfigDefaults(workingDirectory, directoryType);

                // Null means the template had no section for the old directory type, for example a
                // type other than ads or LDAP, so there is nothing to convert into.
                if (directoryLocation == null)
                {
                    throw new InvalidOperationException("DirectoryLocation object is null.");
                }

                // Perform configuration transition
                BuildNewConfig(directoryLocation, oldConfigFile, oldMapFile);
            }
            else
            {
                // New configuration was just installed which means it is using default ADS config with
                // ADS default field mapping. We don't need to do anything but update user class so do it.
                // Load new configuration files
                directoryLocation = LoadNewConfigDefaults(workingDirectory, ActiveDirectoryServices);

                // The template must contain an ActiveDirectory section for a non-update run.
                if (directoryLocation == null)
                {
                    throw new InvalidOperationException("DirectoryLocation object is null.");
                }

                // LoadDirectoryMapping leaves UserObjectClass unset, so the Active Directory
                // default 'user' is filled in here.
                directoryLocation.UserObjectClass = ActiveDirectoryDefaultUserClass;
            }

            // DirectoryType is the template section name, so this comparison is exact and
            // case-sensitive: only 'ActiveDirectory' matches.
            if (ActiveDirectory.Equals(directoryLocation.DirectoryType))
            {
                // The template load never sets Location, and on an update it comes from the old
                // bindString, which may be absent; either way the current domain fills the gap,
                // and Location stays null when no domain can be found.
                if (ValueUtility.IsEmptyOrNullString(directoryLocation.Location))
                {
                    directoryLocation.Location = GetCurrentDomainName();
                }

                // Incremental import is turned on for Active Directory only; LDAP and any other
                // type get false.
                directoryLocation.IncrementalImport = true;
            }
            else
            {
                directoryLocation.IncrementalImport = false;
            }

            // Overwrites any existing DirectoryImporter.xml in the new configuration folder.
            SaveNewConfig(deploymentValues, workingDirectory, directoryLocation);

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Merges the old UserSync settings into the template-derived DirectoryLocation in place.
        /// Requires the template to have produced both UserFields and TechnicianFields collections,
        /// since the dictionary indexer throws for a missing key, and an OldMapFile holding at
        /// least one active directory server.
        /// </summary>
        private void BuildNewConfig(DirectoryLocation directoryLocation, OldConfigFile oldConfigFile, OldMapFile oldMapFile)
        {
            // Transition field mappings
            //
            FieldItem[] fieldItems = oldMapFile.DirectoryServers[0].Table;

            ImportFieldCollection userFields = directoryLocation.FieldCollections[UserFieldsLabel];
            ImportFieldCollection technicianFields = directoryLocation.FieldCollections[TechnicianFieldsLabel];

            // Reassigned by every TryGetValue call; a failed lookup sets it to null, so the
            // technician fallback below only uses a user field found in the same iteration.
            ImportField fieldValues;
            ImportField techFieldValues;

            // The collections are keyed by column name, so an old field's name must equal a
            // template columnName to be matched.
            foreach (FieldItem oldField in fieldItems)
            {
                if (userFields.FieldList.TryGetValue(oldField.Name, out fieldValues))
                {
                    UpdateFieldValues(oldField, fieldValues);
                }

                // A technician field is found by the same column name or, failing that, by sharing
                // the element name of the user field just matched; for example, when old field
                // EMAIL matches a user field named Email, a technician field named Email under
                // another column gets the same external names.
                if (technicianFields.FieldList.TryGetValue(oldField.Name, out techFieldValues)
                    || ((fieldValues != null) && FindFieldByName(fieldValues.FieldName, technicianFields, out techFieldValues)))
                {
                    UpdateFieldValues(oldField, techFieldValues);
                }
            }

            string fieldConfigValue;

            // Each field listed in the old config table is marked as not mapped, using the same
            // user-then-technician lookup as above.
            foreach (ConfigField configField in oldConfigFile.Table)
            {
                fieldConfigValue = false.ToString();

                if (userFields.FieldList.TryGetValue(configField.Name, out fieldValues))
                {
                    fieldValues.IsMappingEnabled = fieldConfigValue;
                }

                if (technicianFields.FieldList.TryGetValue(configField.Name, out techFieldValues)
                    || ((fieldValues != null) && FindFieldByName(fieldValues.FieldName, technicianFields, out techFieldValues)))
                {
                    techFieldValues.IsMappingEnabled = fieldConfigValue;
                }
            }

            // disable all fields
            foreach (KeyValuePair<string, ImportField> field in userFields.FieldList)
            {
                // Every field in both collections ends up with IsMappingEnabled set to 'False',
                // whatever the earlier loops assigned.
                field.Value.IsMappingEnabled = false.ToString();
            }

            foreach (KeyValuePair<string, ImportField> field in technicianFields.FieldList)
            {
                field.Value.IsMappingEnabled = false.ToString();
            }

            // Use self-service license by default unless it was disabled in the config
            string defaultLicenseAllocation = LicenseAllocationSelfService;
            // A missing user element keeps the SelfService default; only a grantSelfServiceAccess
            // of 'no', in any case, switches users to None.
            if (oldConfigFile.user != null && InactiveFlag.Equals(oldConfigFile.user.GrantSelfServiceAccess, StringComparison.InvariantCultureIgnoreCase))
            {
                defaultLicenseAllocation = LicenseAllocationNone;
            }

            // Map import items to be OU's, Users or Groups
            foreach (UserObject userObject in oldConfigFile.UserObjects)
            {
                // ObjectClass becomes 'Group' only for a class of group in any case; any other
                // class, including a missing one, becomes 'User'.
                ImportItem importItem = new ImportItem()
                {
                    Path = userObject.AdsPath,
                    Name = userObject.Name,
                    ObjectClass = String.Equals(userObject.Class, GroupLabel, StringComparison.InvariantCultureIgnoreCase) ? GroupLabel : UserLabel
                };

                // The check is case-sensitive and matches anywhere in usertype, so 'User' or
                // 'PowerUser' count as users while 'user' or a technician type falls through to
                // the technician branch.
                if (userObject.UserType.Contains(UserLabel))
                {
                    importItem.LicenseAllocation = defaultLicenseAllocation;
                    importItem.ItemType = UserLabel;
                }
                else
                {
                    // Set Technician's license type
                    switch (oldConfigFile.technician.LicenseType)
                    {
                        // The technician license type from the old config applies to every
                        // technician item: '0' gives Named, '1' gives Concurrent, and any other
                        // value leaves LicenseAllocation unset.
                        case "0":
                            importItem.LicenseAllocation = LicenseAllocationNamed;
                            break;
                        case "1":
                            importItem.LicenseAllocation = LicenseAllocationConcurrent;
                            break;
                    }

                    importItem.ItemType = TechnicianLabel;
                }

                directoryLocation.ImportItems.Add(importItem);
            }

            // Update action items
            //
            directoryLocation.Location = oldMapFile.DirectoryServers[0].BindString;

            // By here Location holds the first active server's bindString. Without a
            // directorySchema element the user class falls back by directory type: 'user' for
            // ActiveDirectory, 'person' for LDAP, null otherwise.
            if (oldMapFile.DirectoryServers[0].Schema == null)
            {
                directoryLocation.UserObjectClass = GetDefaultUserObjectClass(directoryLocation.DirectoryType);
            }
            else
            {
                directoryLocation.UserObjectClass = oldMapFile.DirectoryServers[0].Schema.User;
            }

            // ScriptPath was read separately by ReadScriptPath from the active directory's table
            // element.
            directoryLocation.ScriptPath = oldMapFile.DirectoryServers[0].ScriptPath;

            // don't allow scheduling import to run
            directoryLocation.Schedule.Type = ImportTypeDisabled;
        }

        /// <summary>
        /// Linear search of the collection's values for the first field whose element name matches
        /// exactly, ordinal and case-sensitive; sets field to null and returns false when none
        /// does. Used when a user field and a technician field share an element name but sit under
        /// different column names.
        /// </summary>
        private bool FindFieldByName(string fieldName, ImportFieldCollection coll, out ImportField field)
        {
            field = null;
            foreach(ImportField f in coll.FieldList.Values)
            {
                if( String.Equals(f.FieldName, fieldName))
                {
                    field = f;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the external attribute names across and turns the old key flag into the new
        /// 'True'/'False' text: key='YES' gives 'True', while a missing key gives 'False'.
        /// </summary>
        private void UpdateFieldValues(FieldItem oldField, ImportField newField)
        {
            newField.ExternalName = oldField.ExtName;
            newField.ExternalNameFallback = oldField.ExtNameFallback;
            newField.IsKeyField = String.Equals(oldField.Key, ActiveFlag, StringComparison.InvariantCultureIgnoreCase).ToString();
        }

        /// <summary>
        /// Maps a template section name to its default user object class; matching is exact, and
        /// any name other than ActiveDirectory or LDAP yields null.
        /// </summary>
        private string GetDefaultUserObjectClass(string directoryType)
        {
            string result = null;

            switch (directoryType)
            {
                case ActiveDirectory:
                    result = ActiveDirectoryDefaultUserClass;
                    break;

                case LDAPDirectory:
                    result = LDAPDefaultUserClass;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the whole output document from scratch: a configuration root holding one
        /// rampComponent whose children are the DirectoryLocation, Monitoring and ImportSettings
        /// sections in that order, then saves it over DirectoryImporter.xml. The root is attached
        /// to the document only after its subtree is built, which works because every node was
        /// already created by doc.
        /// </summary>
        private void SaveNewConfig(DeploymentValues deploymentValues, DirectoryInfo workingDirectory, DirectoryLocation directoryLocation)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, "configuration", string.Empty);

            XmlNode componentNode = AppendNodeWithAttribute(rootNode, "rampComponent", "Quariza.TrackIt.Core.DirectoryImporter");

            XmlNode importNode = AppendNodeWithAttribute(componentNode, SectionElementName, "DirectoryLocation");

            // Writes a locationList section with one location entry whose text is True, placed
            // before the location section that SaveLocation adds next.
            XmlNode locationListNode = AppendNodeWithAttribute(importNode, SectionElementName, "locationList");
            AppendNodeWithText(locationListNode, LocationName, "True");

            SaveLocation(deploymentValues, importNode, directoryLocation);

            SaveSchedule(componentNode, directoryLocation);

            SaveImportSettings(componentNode);

            doc.AppendChild(rootNode);

            string currentConfigFolder = Path.Combine(workingDirectory.FullName, NewConfigLocation);
            // StreamWriter creates or truncates the file and writes UTF-8; it throws if the
            // configuration folder does not exist.
            using (StreamWriter sw = new StreamWriter(Path.Combine(currentConfigFolder, NewConfigFileName)))
            {
                doc.Save(sw);
            }
        }

        /// <summary>
        /// Writes the fixed ImportSettings defaults, each as a text element carrying a description
        /// attribute; verbose logging is always written as False.
        /// </summary>
        private void SaveImportSettings(XmlNode parentNode)
        {
            XmlNode importSettingsNode = AppendNodeWithAttribute(parentNode, SectionElementName, "ImportSettings");

            XmlNode valueSeparatorNode = AppendNodeWithText(importSettingsNode, "valueSeparator", DefaultValueSeparator);
            AppendAttribute(valueSeparatorNode, DescriptionAttributeName, ValueSeparatorDescription);

            XmlNode valueWrapperNode = AppendNodeWithText(importSettingsNode, "valueWrapper", DefaultValueWrapper);
            AppendAttribute(valueWrapperNode, DescriptionAttributeName, ValueWrapperDescription);

            XmlNode missingValueStringNode = AppendNodeWithText(importSettingsNode, "missingValueString", DefaultMissingValueString);
            AppendAttribute(missingValueStringNode, DescriptionAttributeName, MissingValueStringDescription);

            XmlNode verboseLoggingNode = AppendNodeWithText(importSettingsNode, "monitorCycleVerboseLogging", bool.FalseString);
            AppendAttribute(verboseLoggingNode, DescriptionAttributeName, MonitorCycleVerboseLoggingDescription);
        }

        /// <summary>
        /// Writes the schedule's type, interval and time as Monitoring entries; with the
        /// ImportSchedule defaults this gives None, 1440 and 00:00.
        /// </summary>
        private void SaveSchedule(XmlNode parentNode, DirectoryLocation directoryLocation)
        {
            ImportSchedule schedule = directoryLocation.Schedule;
            XmlNode monitorNode = AppendNodeWithAttribute(parentNode, SectionElementName, "Monitoring");

            XmlNode scheduleTypeNode = AppendNodeWithText(monitorNode, "scheduleType", schedule.Type);
            AppendAttribute(scheduleTypeNode, DescriptionAttributeName, ScheduleTypeDescription);

            XmlNode scheduleIntervalNode = AppendNodeWithText(monitorNode, "interval", schedule.Interval);
            AppendAttribute(scheduleIntervalNode, DescriptionAttributeName, IntervalDescription);

            XmlNode scheduleTimeNode = AppendNodeWithText(monitorNode, "time", schedule.Time);
            AppendAttribute(scheduleTimeNode, DescriptionAttributeName, TimeDescription);
        }

        /// <summary>
        /// Writes the location section: connection settings, the importer account taken as is from
        /// the deployment values, then one section per field collection, and finally the user and
        /// technician import items.
        /// </summary>
        private void SaveLocation(DeploymentValues deploymentValues, XmlNode parentNode, DirectoryLocation directoryLocation)
        {
            XmlNode locationNode = AppendNodeWithAttribute(parentNode, SectionElementName, LocationName);

            AppendNodeWithText(locationNode, "directoryType", directoryLocation.DirectoryType);
            AppendNodeWithText(locationNode, LocationName, directoryLocation.Location);
            AppendNodeWithText(locationNode, "username", deploymentValues.DirectoryImporterUserName);
            AppendNodeWithText(locationNode, "password", deploymentValues.DirectoryImporterEncryptedPassword);
            AppendNodeWithText(locationNode, "userObjectClass", directoryLocation.UserObjectClass);
            AppendNodeWithText(locationNode, "incrementalImport", directoryLocation.IncrementalImport.ToString());
            // The incremental import cookie always starts empty and shouldPrependDomainName is
            // always True.
            AppendNodeWithText(locationNode, "incrementalImportCookie", string.Empty);
            AppendNodeWithText(locationNode, "shouldPrependDomainName", bool.TrueString);
            AppendNodeWithText(locationNode, "scriptPath", directoryLocation.ScriptPath);

            // Dictionary order decides the order of the field collection sections; each section is
            // named by the collection's FieldListType.
            foreach (ImportFieldCollection fields in directoryLocation.FieldCollections.Values)
            {
                SaveFields(locationNode, fields);
            }

            SaveImportItems(locationNode, directoryLocation, UserLabel, "UserImportItems");
            SaveImportItems(locationNode, directoryLocation, TechnicianLabel, "TechnicianImportItems");
        }

        /// <summary>
        /// Writes one section holding the items whose ItemType equals itemType without regard to
        /// case. Numbering restarts per section and counts only matching items: for items User A,
        /// Technician B, User C, UserImportItems gets item0 = A and item1 = C, and
        /// TechnicianImportItems gets item0 = B.
        /// </summary>
        private void SaveImportItems(XmlNode node, DirectoryLocation directoryLocation, string itemType, string nodeName)
        {
            XmlNode itemsNode = AppendNodeWithAttribute(node, SectionElementName, nodeName);

            int counter = 0;
            foreach (ImportItem importItem in directoryLocation.ImportItems)
            {
                if (String.Equals(importItem.ItemType, itemType, StringComparison.InvariantCultureIgnoreCase))
                {
                    XmlNode itemNode = AppendNode(itemsNode, String.Format("item{0}", counter++));

                    AppendAttribute(itemNode, "objectClass", importItem.ObjectClass);
                    AppendAttribute(itemNode, "itemPath", importItem.Path);
                    AppendAttribute(itemNode, "itemName", importItem.Name);
                    AppendAttribute(itemNode, "licenseAllocationType", importItem.LicenseAllocation);
                }
            }
        }

        /// <summary>
        /// Writes a section named after the collection with one element per field, named by the
        /// field's element name from the template; columnName, externalName, isKeyField and
        /// isMappingEnabled are always written.
        /// </summary>
        private void SaveFields(XmlNode node, ImportFieldCollection collection)
        {
            XmlNode fieldCollectionNode = AppendNodeWithAttribute(node, SectionElementName, collection.FieldListType);

            ImportField fieldItem;
            foreach (KeyValuePair<string, ImportField> field in collection.FieldList)
            {
                fieldItem = field.Value;
                XmlNode itemNode = AppendNode(fieldCollectionNode, fieldItem.FieldName);

                AppendAttribute(itemNode, "columnName", fieldItem.ColumnName);
                AppendAttribute(itemNode, "externalName", fieldItem.ExternalName);

                // Fallback and metadata id are left out when null or empty, matching a template
                // field that lacked them.
                if (!string.IsNullOrEmpty(fieldItem.ExternalNameFallback))
                {
                    AppendAttribute(itemNode, "externalNameFallback", fieldItem.ExternalNameFallback);
                }

                if (!string.IsNullOrEmpty(fieldItem.MetadataId))
                {
                    AppendAttribute(itemNode, "metadataId", fieldItem.MetadataId);
                }

                AppendAttribute(itemNode, "isKeyField", fieldItem.IsKeyField);                
                AppendAttribute(itemNode, "isMappingEnabled", fieldItem.IsMappingEnabled);

                // isVisible is written only when it is exactly 'False' and useOnCreation only when
                // exactly 'True'; both checks are case-sensitive, so 'false' or 'true' from the
                // template is dropped.
                if (bool.FalseString.Equals(fieldItem.IsVisible))
                {
                    AppendAttribute(itemNode, "isVisible", fieldItem.IsVisible);
                }

                if (bool.TrueString.Equals(fieldItem.UseOnCreation))
                {
                    AppendAttribute(itemNode, "useOnCreation", fieldItem.UseOnCreation);
                }
            }                        
        }

        /// <summary>
        /// Creates an unqualified element through the parent's owner document and appends it;
        /// CreateNode throws for a name that is not a valid XML name, which applies to template
        /// field names too.
        /// </summary>
        private XmlNode AppendNode(XmlNode node, string nodeName)
        {
            XmlNode childNode = node.OwnerDocument.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
            node.AppendChild(childNode);

            return childNode;
        }

        /// <summary>
        /// Adds a child element with a name attribute, the form every section element takes.
        /// </summary>
        private XmlNode AppendNodeWithAttribute(XmlNode node, string nodeName, string nameAttributeValue)
        {
            XmlNode childNode = node.OwnerDocument.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
            node.AppendChild(childNode);

            AppendAttribute(childNode, "name", nameAttributeValue);

            return childNode;
        }

        /// <summary>
        /// Sets InnerText, so characters such as &lt; or &amp; in the value are escaped when the
        /// document is saved.
        /// </summary>
        private XmlNode AppendNodeWithText(XmlNode node, string nodeName, string text)
        {
            XmlNode childNode = node.OwnerDocument.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
            childNode.InnerText = text;

            node.AppendChild(childNode);
            return childNode;
        }

        /// <summary>
        /// Appending an attribute whose name already exists on the node replaces the earlier one,
        /// since XmlAttributeCollection.Append removes a same-named attribute first.
        /// </summary>
        private void AppendAttribute(XmlNode node, string attributeName, string attributeValue)
        {
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute(attributeName);
            attribute.Value = attributeValue;

            node.Attributes.Append(attribute);
        }

        /// <summary>
        /// Opens the DEFAULT template and scans the second-level sections under rampComponent; the
        /// first one named ActiveDirectory when the requested type is 'ads', or named LDAP when it
        /// is 'ldap', both requests matched without regard to case, becomes the DirectoryLocation.
        /// Returns null when no section matches; a missing or malformed template throws, and the
        /// reader is closed in the finally block either way.
        /// </summary>
        private DirectoryLocation LoadNewConfigDefaults(DirectoryInfo workingDirectory, string directoryTypeToUse)
        {
            string currentConfigFolder = Path.Combine(workingDirectory.FullName, NewConfigLocation);

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the template are not
            // fetched during Load.
            doc.XmlResolver = null;
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(Path.Combine(currentConfigFolder, NewDefaultConfigFileName));
                doc.Load(sr);

                XmlNodeList nodes = doc.SelectNodes("/configuration/rampComponent/section/section");

                if (nodes != null)
                {
                    foreach ( XmlNode node in nodes)
                    {
                        string name = GetAttribute(node, "name");
                        bool isExpectedMapping = false;
                        // Section names are matched exactly; any name other than ActiveDirectory
                        // or LDAP leaves isExpectedMapping false and is skipped.
                        switch (name)
                        {
                            case ActiveDirectory:
                                isExpectedMapping = ActiveDirectoryServices.Equals(directoryTypeToUse, StringComparison.InvariantCultureIgnoreCase);
                                break;
                            case LDAPDirectory:
                                isExpectedMapping = LDAPDirectory.Equals(directoryTypeToUse, StringComparison.InvariantCultureIgnoreCase);
                                break;
                        }

                        if (isExpectedMapping)
                        {
                            return LoadDirectoryMapping(node.ChildNodes, name);
                        }
                    }
                }

                return null;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Each child of the section is a field collection keyed by its name attribute, and each
        /// grandchild a field whose element name becomes FieldName and whose attributes fill the
        /// rest, absent ones staying null. Fields are keyed by columnName, so of two fields sharing
        /// a column only the later is kept, and a field without columnName throws because a
        /// dictionary key cannot be null.
        /// </summary>
        private DirectoryLocation LoadDirectoryMapping(XmlNodeList nodes, string name)
        {
            DirectoryLocation directoryLocation = new DirectoryLocation()
            {
                DirectoryType = name
            };

            foreach (XmlNode fieldCollectionNode in nodes)
            {
                ImportFieldCollection fieldCollection = new ImportFieldCollection()
                {
                    FieldListType = GetAttribute(fieldCollectionNode, "name")
                };

                foreach (XmlNode node in fieldCollectionNode.ChildNodes)
                {
                    ImportField field = new ImportField
                    {
                        FieldName = node.Name,
                        ExternalName = GetAttribute(node, "externalName"),
                        ExternalNameFallback = GetAttribute(node, "externalNameFallback"),
                        ColumnName = GetAttribute(node, "columnName"),
                        IsMappingEnabled = GetAttribute(node, "isMappingEnabled"),
                        IsKeyField = GetAttribute(node, "isKeyField"),
                        IsVisible = GetAttribute(node, "isVisible"),
                        UseOnCreation = GetAttribute(node, "useOnCreation"),
                        MetadataId = GetAttribute(node, "metadataId")
                    };

                    fieldCollection.FieldList[field.ColumnName] = field;
                }

                directoryLocation.FieldCollections[fieldCollection.FieldListType] = fieldCollection;
            }

            return directoryLocation;
        }

        /// <summary>
        /// Reads both UserSync files with XmlSerializer and then fills what the serializer cannot:
        /// UserObjects from the config's unmapped elements, and DirectoryServers plus the first
        /// server's ScriptPath from the map's. The map file must yield at least one active
        /// directory server, or indexing it throws.
        /// </summary>
        private void LoadOldConfig(DirectoryInfo workingDirectory, out OldConfigFile oldConfigFile, out OldMapFile oldMapFile)
        {
            string currentConfigFolder = Path.Combine(workingDirectory.FullName, OldConfigLocation);

            XmlSerializer configSerializer = CreateSerializer(typeof(OldConfigFile));
            StreamReader sr;

            using (sr = new StreamReader(Path.Combine(currentConfigFolder, OldConfigFileName)))
            {
                oldConfigFile = configSerializer.Deserialize(sr) as OldConfigFile;
            }

            if (oldConfigFile != null)
            {
                // UserObject entries arrive as unmapped elements, so they are deserialized again
                // one by one; with no filter passed, every matching element is kept.
                oldConfigFile.UserObjects = (UserObject[])(PostProcessArrayElement(oldConfigFile.AllElements, UserObjectClassName, typeof(UserObject), null).ToArray(typeof(UserObject)));
            }

            XmlSerializer mapSerializer = CreateSerializer(typeof(OldMapFile));

            string fullOldMapFile = Path.Combine(currentConfigFolder, OldMapFileName);

            using (sr = new StreamReader(fullOldMapFile))
            {
                oldMapFile = mapSerializer.Deserialize(sr) as OldMapFile;
            }

            if (oldMapFile != null)
            {
                // Only directory elements with active='yes' survive ProcessAttributes, which also
                // copies their type and bindString attributes; document order is kept, so index 0
                // is the first active one.
                oldMapFile.DirectoryServers = (DirectoryServer[])(PostProcessArrayElement(oldMapFile.AllElements, DirectoryClassName, typeof(DirectoryServer), ProcessAttributes).ToArray(typeof(DirectoryServer)));

                DirectoryServer dirServer = oldMapFile.DirectoryServers[0];
                // XmlArray maps only the field items inside table, not the table element's own
                // scriptPath attribute, so the map file is parsed a second time to read it.
                dirServer.ScriptPath = ReadScriptPath(fullOldMapFile);
            }
        }

        /// <summary>
        /// Returns the scriptPath attribute of the first table child of the first directory element
        /// whose active flag is yes; null when no such directory or table exists or the attribute
        /// is absent. An active directory without a table does not end the search.
        /// </summary>
        private string ReadScriptPath(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (StreamReader sr = new StreamReader(path))
            {
                doc.Load(sr);
            }
            
            XmlNodeList nodes = doc.SelectNodes("/usersync/directory");

            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    string isActive = GetAttribute(node, "active");

                    if (string.Equals(isActive, ActiveFlag, StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (XmlNode tableNode in node.ChildNodes)
                        {
                            if (tableNode.Name == "table")
                            {
                                string scriptPath = GetAttribute(tableNode, "scriptPath");
                                return scriptPath;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a serializer for the type with this class's unknown-node and unknown-attribute
        /// handlers attached; PostProcessArrayElement uses it as well, so nested types get the same
        /// handling.
        /// </summary>
        private XmlSerializer CreateSerializer(Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);

            serializer.UnknownNode += new XmlNodeEventHandler(OnUnknownNode);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(OnUnknownAttribute);

            return serializer;
        }

        /// <summary>
        /// Picks elements whose tag or name attribute equals className in any case, wraps each
        /// one's inner XML in an element named after the type, which is the root name XmlSerializer
        /// expects for a type without XmlRoot, and deserializes it. The wrapping drops the
        /// element's own attributes, so the optional callback reads them and decides whether the
        /// object is kept.
        /// </summary>
        private ArrayList PostProcessArrayElement(XmlElement[] elements, string className, Type type, ProcessAttributesDelegate processAttributes)
        {
            ArrayList result = new ArrayList();

            foreach ( XmlElement element in elements)
            {
                if (className.Equals(element.Name, StringComparison.InvariantCultureIgnoreCase)
                    || className.Equals(GetAttribute(element, "name"), StringComparison.InvariantCultureIgnoreCase))
                {
                    XmlSerializer classSerializer = CreateSerializer(type);

                    Encoding encoding = Encoding.UTF8;
                    // For a directory element holding a table child, this yields the same table
                    // inside a DirectoryServer element, with the directory's attributes left
                    // behind.
                    string wrappedInnerElement = String.Format("<{0}>{1}</{0}>", type.Name, element.InnerXml);
                    MemoryStream stream = new MemoryStream(encoding.GetBytes(wrappedInnerElement));

                    object obj = classSerializer.Deserialize(stream);
                    
                    if (processAttributes == null || processAttributes(element, obj))
                    {
                        result.Add(obj);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Filter for DirectoryServer entries: rejects any other object and any element whose
        /// active attribute is not yes in any case; otherwise copies type and bindString from the
        /// element's attributes, null when absent, and keeps the entry.
        /// </summary>
        private bool ProcessAttributes(XmlElement element, object obj)
        {
            DirectoryServer directoryServer = obj as DirectoryServer;

            if (directoryServer == null || !ActiveFlag.Equals(GetAttribute(element, "active"), StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            directoryServer.Type = GetAttribute(element, "type");
            directoryServer.BindString = GetAttribute(element, "bindString");

            return true;
        }

        /// <summary>
        /// Tries the logged-on user's domain first, then the computer's domain; returns null when
        /// neither can be read, leaving the Active Directory Location null.
        /// </summary>
        private string GetCurrentDomainName()
        {
            // 1. Get logged-on user's domain name.
            var loggedOnDomainName = GetLoggedOnDomainName();
            if (loggedOnDomainName != null)
            {
                return loggedOnDomainName;
            }

            // 2. Try to get machine's domain name
            var machineDomainName = GetComputerDomainName();
            if (machineDomainName != null)
            {
                return machineDomainName;
            }

            return null;
        }

        /// <summary>
        /// Returns null and logs a warning when the lookup throws, for example when the computer is
        /// not joined to a domain.
        /// </summary>
        private string GetComputerDomainName()
        {
            try
            {
                // Works only logged on computer is part of the AD domain
                return Domain.GetComputerDomain().Name;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Retrieving name of the domain for the computer");
            }

            return null;
        }

        /// <summary>
        /// Returns null and logs a warning when the lookup throws, for example when the logged-on
        /// account is not a domain account.
        /// </summary>
        private string GetLoggedOnDomainName()
        {
            try
            {
                // Works only logged on user is authenticated and from AD
                return Domain.GetCurrentDomain().Name;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Retrieving name of the current domain for the user");
            }

            return null;
        }

        /// <summary>
        /// Returns null for a missing attribute, which lets ProcessAttributes and
        /// LoadDirectoryMapping treat absent values as unset.
        /// </summary>
        private string GetAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes[attributeName];

            if (attribute == null)
            {
                return null;
            }

            return attribute.Value;
        }

        /// <summary>
        /// Left empty, so unknown attributes in the old files are dropped without notice.
        /// </summary>
        private void OnUnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
        }

        /// <summary>
        /// ConfigField maps only the name attribute, so XmlSerializer reports a field's text
        /// content as an unknown node and it is stored in Value; for a field named x with text abc,
        /// Value becomes 'abc'.
        /// </summary>
        private void OnUnknownNode(object sender, XmlNodeEventArgs e)
        {
            ConfigField configField = e.ObjectBeingDeserialized as ConfigField;

            if (configField != null)
            {
                configField.Value = e.Text;
            }
        }

        #endregion
    }

    /// <summary>
    /// Root of UserSync.config; schedule, technician, user and table map to members, and other
    /// child elements land in AllElements for LoadOldConfig to sift.
    /// </summary>
    [XmlRoot("usersync")]
    public class OldConfigFile
    {
        [XmlElement(ElementName = "schedule")]
        public Schedule schedule { get; set; }

        /// <summary>
        /// Read by BuildNewConfig for the license type of every technician item.
        /// </summary>
        [XmlElement(ElementName = "technician")]
        public TechnicianLicenseType technician { get; set; }

        /// <summary>
        /// May be absent, in which case users keep the SelfService default.
        /// </summary>
        [XmlElement(ElementName = "user")]
        public UserLicenseType user { get; set; }

        /// <summary>
        /// Field names listed here are all marked as not mapped by BuildNewConfig.
        /// </summary>
        [XmlArrayItem(ElementName = "field", Type = typeof(ConfigField))]
        [XmlArray("table")]
        public ConfigField[] Table;

        /// <summary>
        /// Holds the UserObject elements, among others, until LoadOldConfig converts them.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] AllElements;

        /// <summary>
        /// Filled by LoadOldConfig from AllElements after the file has been deserialized.
        /// </summary>
        public UserObject[] UserObjects { get; set; }
    }

    /// <summary>
    /// An entry of the config table; Value is filled through OnUnknownNode from the element's text.
    /// </summary>
    public class ConfigField
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// One import target from the config; BuildNewConfig uses name, class, adspath and usertype.
    /// </summary>
    public class UserObject
    {
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "class")]
        public string Class { get; set; }

        [XmlElement(ElementName = "adspath")]
        public string AdsPath { get; set; }

        [XmlElement(ElementName = "usertype")]
        public string UserType { get; set; }

        [XmlElement(ElementName = "directory")]
        public string Directory { get; set; }
    }

    /// <summary>
    /// A licenseType of '0' or '1' maps to Named or Concurrent.
    /// </summary>
    public class TechnicianLicenseType
    {
        [XmlElement(ElementName = "licenseType")]
        public string LicenseType { get; set; }
    }

    /// <summary>
    /// Only 'no', in any case, turns off self-service licensing.
    /// </summary>
    public class UserLicenseType
    {
        [XmlElement(ElementName = "grantSelfServiceAccess")]
        public string GrantSelfServiceAccess { get; set; }
    }        

    /// <summary>
    /// Deserialized, but the new schedule is always written as None regardless of these values.
    /// </summary>
    public class Schedule
    {
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "value")]
        public string Value { get; set; }

        [XmlElement(ElementName = "enabled")]
        public string Enabled { get; set; }

        [XmlElement(ElementName = "username")]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Root of UserSync.map; every child lands in AllElements, and DirectoryServers is derived from
    /// it after deserialization.
    /// </summary>
    [XmlRoot("usersync")]
    public class OldMapFile
    {
        [XmlAnyElement]
        public XmlElement[] AllElements;

        /// <summary>
        /// Only active directory elements, in document order; ExecuteCore and BuildNewConfig use
        /// just the first.
        /// </summary>
        public DirectoryServer[] DirectoryServers;
    }

    /// <summary>
    /// Built from a directory element's inner XML, so table, directoryAccount and directorySchema
    /// come from child elements, while Type, BindString and ScriptPath are set afterwards from
    /// attributes.
    /// </summary>
    public class DirectoryServer
    {
        [XmlAnyElement]
        public XmlElement[] AllElements;

        /// <summary>
        /// Set by ProcessAttributes from the type attribute; ExecuteCore lowercases it to choose
        /// the template section.
        /// </summary>
        public string Type { get; set; }
        public string BindString { get; set; }
        /// <summary>
        /// Set by ReadScriptPath, and only on the first server.
        /// </summary>
        public string ScriptPath { get; set; }

        [XmlArrayItem(ElementName = "field", Type = typeof(FieldItem))]
        [XmlArray("table")]
        public FieldItem[] Table { get; set; }

        /// <summary>
        /// Deserialized, but the new file's username and password come from the deployment values.
        /// </summary>
        [XmlElement(ElementName = "directoryAccount")]
        public DirectoryAccount Account { get; set; }

        [XmlElement(ElementName = "directorySchema")]
        public DirectorySchema Schema { get; set; }
    }

    public class DirectoryAccount
    {
        [XmlElement(ElementName = "username")]
        public string Username { get; set; }

        [XmlElement(ElementName = "password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Attributes of a table field: name is matched against template column names, key becomes
    /// isKeyField, and extname with its fallback become the external names.
    /// </summary>
    public class FieldItem
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "displayName")]
        public string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "key")]
        public string Key { get; set; }

        [XmlAttribute(AttributeName = "extname")]
        public string ExtName { get; set; }

        [XmlAttribute(AttributeName = "extnameFallback")]
        public string ExtNameFallback { get; set; }            
    }

    /// <summary>
    /// When this element is missing, the user object class falls back by directory type.
    /// </summary>
    public class DirectorySchema
    {
        [XmlElement(ElementName = "user")]
        public string User { get; set; }

        [XmlElement(ElementName = "group")]
        public string Group { get; set; }
    }

    /// <summary>
    /// Converted settings for one directory, built by LoadDirectoryMapping, adjusted by
    /// BuildNewConfig and ExecuteCore, and written by SaveLocation and SaveSchedule; the
    /// constructor makes the collections and schedule non-null.
    /// </summary>
    public class DirectoryLocation
    {
        /// <summary>
        /// The template section name, ActiveDirectory or LDAP when built by LoadNewConfigDefaults.
        /// </summary>
        public string DirectoryType { get; set; }

        /// <summary>
        /// Keyed by each collection's FieldListType, such as UserFields and TechnicianFields.
        /// </summary>
        public Dictionary<string, ImportFieldCollection> FieldCollections { get; set; }
        public List<ImportItem> ImportItems { get; set; }

        public string Location { get; set; }
        public string UserObjectClass { get; set; }
        /// <summary>
        /// True only for ActiveDirectory, as set in ExecuteCore.
        /// </summary>
        public bool IncrementalImport { get; set; }

        public string ScriptPath { get; set; }

        public ImportSchedule Schedule { get; set; }

        public DirectoryLocation()
        {
            FieldCollections = new Dictionary<string, ImportFieldCollection>();
            ImportItems = new List<ImportItem>();
            Schedule = new ImportSchedule();
        }
    }

    /// <summary>
    /// FieldList is keyed by column name, not by FieldName.
    /// </summary>
    public class ImportFieldCollection
    {
        public Dictionary<string, ImportField> FieldList { get; set; }
        public string FieldListType { get; set; }

        public ImportFieldCollection()
        {
            FieldList = new Dictionary<string, ImportField>();
        }
    }

    /// <summary>
    /// Flags stay strings as read from the template, such as 'True' or 'False', and are written
    /// back unchanged unless BuildNewConfig overrides them.
    /// </summary>
    public class ImportField
    {
        public string FieldName { get; set; }
        public string ExternalName { get; set; }
        public string ExternalNameFallback { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// Forced to 'False' for every field by BuildNewConfig on an update.
        /// </summary>
        public string IsMappingEnabled { get; set; }
        public string IsKeyField { get; set; }
        public string IsVisible { get; set; }
        public string UseOnCreation { get; set; }
        public string MetadataId { get; set; }
    }

    /// <summary>
    /// ItemType is User or Technician and chooses the output section; LicenseAllocation stays null
    /// for a technician whose old license type is neither 0 nor 1.
    /// </summary>
    public class ImportItem
    {
        public string ObjectClass { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string ItemType { get; set; }
        public string LicenseAllocation { get; set; }
    }

    /// <summary>
    /// Scheduled imports start switched off, with an interval of one day in minutes and a start
    /// time in HH:MM form.
    /// </summary>
    public class ImportSchedule
    {
        public string Type { get; set; } = ConvertUserSynchToDirectoryImporterCommand.ImportTypeDisabled;
        /// <summary>
        /// Kept as text, '1440', so SaveSchedule can write it directly as element content.
        /// </summary>
        public string Interval { get; set; } = ConvertUserSynchToDirectoryImporterCommand.DefaultScheduleInterval.ToString();
        public string Time { get; set; } = "00:00";
    }
}
