/*
 * Moves each monitor's schedule settings out of per-component XML configuration files and into
 * attributes on that monitor's element under the services section of the service-management
 * configuration file, then strips the old settings. ExecuteCore runs the steps in a fixed order:
 * it adds a section describing the schedule options, migrates each monitor, and finally removes
 * service entries whose names aren't on a fixed list. Each step loads its files from disk afresh
 * and saves them itself. Later steps therefore see what earlier steps saved, and a failing step
 * leaves earlier saves in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrackIt.Deployment.Common;
using System.IO;
using TrackIt.Utility.Common.Logging;
using System.Xml;
using TrackIt.Utility.Common;
using System.Xml.XPath;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.AquilaToPyxis
{
    public class MigrateMonitorScheduleConfigurationCommand : ComponentUpdateCommand
    {
        #region Member fields

        /// <summary>
        /// Relative to the execution directory; GetXmlDocument and SaveXmlDocument join the two, so
        /// every file this command reads or writes sits in this one folder.
        /// </summary>
        private const string ConfigLocation = @"Track-It! Services\ConfigurationData";
        private const string ServiceManagementConfigurationFileName = "Quariza.TrackIt.Core.ServiceManagement.SERVICE.xml";
        /// <summary>
        /// Monitor elements sit directly under this section. UpdateTargetFile appends a monitor
        /// name to this path, and RemoveUnknownMonitorConfiguration filters its children.
        /// </summary>
        private const string XPathToServicesSection = "/configuration/rampComponent/section[@name='services']";

        #endregion Member fields

        #region Constructor

        /// <summary>
        /// Registers the command for the service-management component, to run in the PrepareUpdate
        /// context.
        /// </summary>
        public MigrateMonitorScheduleConfigurationCommand()
            : base( DeployableComponent.ServiceManagement, UpdateExecutionContext.PrepareUpdate )
        {
        }

        #endregion Constructor

        #region IUpdateCommand Members

        /// <summary>
        /// Returns true only if every step reported success.
        /// </summary>
        protected override bool ExecuteCore( DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory )
        {
            bool returnValue = true;

            // On bools, &= doesn't short-circuit, so every later step still runs after a failure
            // and only the final result records it. The description section is added first; it is
            // a sibling of the services section, so the removal step at the end never reaches it.
            returnValue &= InsertComments(executionDirectory);

            returnValue &= MigrateSystemNotificationMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateSearchIndexingMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateAssetMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateDirectoryImporterMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateSoftwareLicensingMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateWorkOrderLifecycleMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateRequestForChangeMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigrateDashboardMonitorScheduleConfiguration( executionDirectory );
            returnValue &= MigratePlugInRequestMonitorScheduleConfiguration( executionDirectory );

            // Runs last, after the migrations have written to their monitor elements.
            // WorkOrderMonitor and SystemNotificationMonitor, the renamed targets of two
            // migrations, are both on its list.
            returnValue &= RemoveUnknownMonitorConfiguration(executionDirectory);

            return returnValue;
        }

        /// <summary>
        /// Deletes each element child of the services section whose name isn't in validNames and
        /// leaves comments and text nodes alone. If loading, editing or saving throws, it logs the
        /// error and returns false.
        /// </summary>
        private static bool RemoveUnknownMonitorConfiguration(DirectoryInfo executionDirectory)
        {
            bool returnValue = true;

            // List<string>.Contains uses exact, case-sensitive string equality. Entries that no
            // migration touches, such as Configuration, Search, FileStorage and
            // SystemHealthMonitor, must be listed here or they are deleted.
            List<string> validNames = new List<string>() { 
                "SystemNotificationMonitor",
                "DashboardMonitor",
                "SoftwareLicensingMonitor",
                "WorkOrderMonitor",
                "RequestForChangeMonitor",
                "Configuration",
                "Search",
                "FileStorage",
                "SearchIndexingMonitor",
                "DirectoryImporterMonitor",
                "AssetMonitor",
                "SystemHealthMonitor",
                "PlugInRequestMonitor"
            };

            try
            {
                XmlDocument xmlDocument = GetXmlDocument(executionDirectory, ServiceManagementConfigurationFileName);

                XmlNodeList children = xmlDocument.SelectNodes(XPathToServicesSection + "/*");

                // The nodes are copied to a list first, because removing a node while looping over
                // SelectNodes' lazy list ends the loop at that node.
                foreach (XmlNode child in children.Cast<XmlNode>().ToList())
                {
                    if (child.NodeType == XmlNodeType.Element && !validNames.Contains(child.Name))
                    {
                        child.ParentNode.RemoveChild(child);
                    }
                }
                
                // The file is saved even when no element was removed.
                SaveXmlDocument(xmlDocument, executionDirectory, ServiceManagementConfigurationFileName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error removing configuraion of unknown monitors in {0}!", ServiceManagementConfigurationFileName);
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Replaces the old one-line priority note on the services section with a
        /// MonitorServiceScheduleOptionDescription section that documents the attributes
        /// UpdateTargetFile writes.
        /// </summary>
        private static bool InsertComments(DirectoryInfo executionDirectory)
        {
            bool returnValue = true;

            // InsertBefore parses this as an XML fragment, so it must stay well-formed. The
            // formats it describes match TimeSpan.ToString output; for example, one day and two
            // hours is written as 1.02:00:00.
            string message = "<section name=\"MonitorServiceScheduleOptionDescription\">" + Environment.NewLine +
                   "   <Priority>Refers to the threading priority assigned to the monitor. Supported values: low, normal, high</Priority>" + Environment.NewLine +
                   "   <ScheduleType>Supported values: Interval, Daily</ScheduleType>" + Environment.NewLine +
                   "   <SleepInterval>Applicable to Interval scheduling only. Value format: DD.HH:MM:SS</SleepInterval>" + Environment.NewLine +
                   "   <ScheduleTime>Applicable to Daily scheduling only. Value format: HH:MM:SS</ScheduleTime>" + Environment.NewLine +
                   "   <VerboseLogging>Used only for debugging. Supported values: true, false</VerboseLogging>" + Environment.NewLine +
                   "</section>";

            try
            {
                XmlComment oldComment;

                XmlDocument doc = GetXmlDocument(executionDirectory, ServiceManagementConfigurationFileName);

                // The comment text must match exactly; when TryGetComment doesn't report a match,
                // nothing is removed.
                if (XmlUtility.TryGetComment(doc, XPathToServicesSection, "NOTE: Supported priority values: low, normal, high", out oldComment))
                {
                    oldComment.ParentNode.RemoveChild(oldComment);
                }

                XPathNavigator navigator = doc.CreateNavigator();

               
                // The section is inserted only when absent, so running the step a second time adds
                // no duplicate.
                if (navigator.SelectSingleNode("/configuration/rampComponent/section[@name='MonitorServiceScheduleOptionDescription']") == null)
                {
                    navigator = navigator.SelectSingleNode(XPathToServicesSection);

                    // The fragment goes in as the preceding sibling of the services section,
                    // directly under rampComponent and outside the services children.
                    navigator.InsertBefore(message);
                }

                SaveXmlDocument(doc, executionDirectory, ServiceManagementConfigurationFileName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error inserting comments in {0}!", ServiceManagementConfigurationFileName);
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Unlike the other migrations, this one reads and writes the same file, so it edits one
        /// in-memory document and saves it once.
        /// </summary>
        private static bool MigratePlugInRequestMonitorScheduleConfiguration( DirectoryInfo executionDirectory )
        {
            bool returnValue = true;

            try
            {
                XmlDocument serviceManagementConfigXmlDocument = GetXmlDocument( executionDirectory, ServiceManagementConfigurationFileName );
                XPathNavigator serviceManagementConfigNavigator = serviceManagementConfigXmlDocument.CreateNavigator();

                // The PlugIns section must exist. If the navigator here is null, the next call
                // throws, and the catch logs the error and returns false.
                XPathNavigator pluginsSectionNavigator = serviceManagementConfigNavigator.SelectSingleNode( "/configuration/rampComponent/section[@name='PlugIns']" );

                XPathNavigator enablePluginSupportNavigator = pluginsSectionNavigator.SelectSingleNode( "EnablePlugInRequestSupport" );
                XPathNavigator monitorIntervalNavigator = pluginsSectionNavigator.SelectSingleNode( "MonitorIntervalSeconds" );

                // If either old setting is absent, for example after an earlier run, nothing is
                // written and the method returns true.
                if ( enablePluginSupportNavigator != null && monitorIntervalNavigator != null )
                {
                    // Migrate the EnablePlugInRequestSupport and MonitorIntervalSeconds configurations to the new system in the to the PlugInRequestMonitor section
                    bool enablePlugInReqestMonitor = enablePluginSupportNavigator.InnerXml.ToLower() == "true";
                    // The old value is in whole seconds: 30 becomes 00:00:30. Non-numeric text
                    // throws and fails the step.
                    TimeSpan interval = TimeSpan.FromSeconds( Convert.ToInt32( monitorIntervalNavigator.InnerXml ) );

                    // Uses the document overload on purpose. The path-based overload would save
                    // the target file, and the save below would then overwrite it with this copy,
                    // which lacks the new attributes.
                    UpdateTargetFile( serviceManagementConfigXmlDocument, "PlugInRequestMonitor", enablePlugInReqestMonitor, "Interval", interval, TimeSpan.Zero, false );

                    // We must remove the following comment otherwise it will get included in the plugin file info
                    XmlComment oldComment;
                    if ( XmlUtility.TryGetComment( serviceManagementConfigXmlDocument, "/configuration/rampComponent/section[@name='PlugIns']", "Indicates whether this Service Management instance should support monitor-interface requests.", out oldComment ) )
                    {
                        oldComment.ParentNode.RemoveChild( oldComment );
                    }

                    // Delete obsolete configurations
                    enablePluginSupportNavigator.DeleteSelf();
                    monitorIntervalNavigator.DeleteSelf();

                    SaveXmlDocument( serviceManagementConfigXmlDocument, executionDirectory, ServiceManagementConfigurationFileName );
                }
            }
            catch ( Exception ex )
            {
                Log.Error( ex, "Error migrating PluginRequestMonitor schedule configuration!" );
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// The section name is DashboardMonitor in both the source file and the target file.
        /// </summary>
        private static bool MigrateDashboardMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Business.Dashboard.xml", "DashboardMonitor");
        }

        private static bool MigrateRequestForChangeMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Business.ChangeManagement.xml", "RequestForChangeMonitor");
        }

        private static bool MigrateWorkOrderLifecycleMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            // In the help-desk file the old section is named WorkOrderLifecycle; its values go to
            // the WorkOrderMonitor element.
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Business.HelpDesk.xml", "WorkOrderLifecycle", "WorkOrderMonitor");
        }

        /// <summary>
        /// Reads the search service's General section, where the interval is in milliseconds. The
        /// path-based UpdateTargetFile saves the service-management file before the search file
        /// itself is saved.
        /// </summary>
        private static bool MigrateSearchIndexingMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            bool returnValue = true;

            try
            {
                XmlDocument searchServiceXmlDocument = GetXmlDocument(executionDirectory, "Quariza.TrackIt.Core.Search.SERVICE.xml");
                XPathNavigator searchServiceNavigator = searchServiceXmlDocument.CreateNavigator();

                XPathNavigator searchServiceSection = searchServiceNavigator.SelectSingleNode("/configuration/rampComponent/section[@name='General']");

                XPathNavigator enableIncrementalIndexingNavigator = searchServiceSection.SelectSingleNode("EnableIncrementalIndexing");
                XPathNavigator incrementalSearchIntervalNavigator = searchServiceSection.SelectSingleNode("IncrementalSearchInterval");

                if (enableIncrementalIndexingNavigator != null && incrementalSearchIntervalNavigator != null)
                {
                    // Only "true", in any letter case, enables the monitor; any other text
                    // disables it.
                    bool enable = enableIncrementalIndexingNavigator.InnerXml.ToLower() == "true";
                    // The value is in milliseconds: 60000 becomes 00:01:00, and 0 becomes
                    // 00:00:00.
                    TimeSpan interval = TimeSpan.FromMilliseconds(Convert.ToInt32(incrementalSearchIntervalNavigator.InnerXml));

                    UpdateTargetFile(executionDirectory, "SearchIndexingMonitor", enable, "Interval", interval, TimeSpan.Zero, false);

                    // Delete obsolete configurations
                    enableIncrementalIndexingNavigator.DeleteSelf();
                    incrementalSearchIntervalNavigator.DeleteSelf();

                    // The texts keep their leading and trailing spaces because each comment's
                    // Value is compared for exact equality.
                    List<string> deleteComments = new List<string>()
                    {
                        " Time in milliseconds between incremental index updates.  An interval of 0 disables the automatic scheduling of incremental index jobs ",
                        " If true, incremental updating of an index is enabled; If false this functionality is disabled "
                    };

                    XmlNodeList comments = searchServiceXmlDocument.SelectNodes("/configuration/rampComponent/section[@name='General']/comment()");

                    foreach (XmlNode comment in comments)
                    {
                        if (deleteComments.Contains(comment.Value))
                        {
                            comment.ParentNode.RemoveChild(comment);
                        }
                    }

                    SaveXmlDocument(searchServiceXmlDocument, executionDirectory, "Quariza.TrackIt.Core.Search.SERVICE.xml");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error migrating SearchIndexingMonitor schedule configuration!");
                returnValue = false;
            }

            return returnValue;
        }

        private static bool MigrateAssetMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Business.Inventory.xml", "AssetMonitor");
        }

        private static bool MigrateSoftwareLicensingMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Business.SoftwareLicensing.xml", "SoftwareLicensingMonitor");
        }

        private static bool MigrateSystemNotificationMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, "Quariza.TrackIt.Core.SystemNotification.xml", "NotificationMonitor", "SystemNotificationMonitor");
        }

        /// <summary>
        /// Builds a full schedule from the old Monitoring section (type, interval in minutes and
        /// daily time) plus a verbose flag taken from ImportSettings. It renames the element that
        /// holds that flag along the way.
        /// </summary>
        private static bool MigrateDirectoryImporterMonitorScheduleConfiguration(DirectoryInfo executionDirectory)
        {
            bool returnValue = true;

            try
            {
                XmlDocument directoryImporterXmlDocument = GetXmlDocument(executionDirectory, "Quariza.TrackIt.Core.DirectoryImporter.xml");
                XPathNavigator directoryImporterNavigator = directoryImporterXmlDocument.CreateNavigator();

                XPathNavigator monitoringSectionNavigator = directoryImporterNavigator.SelectSingleNode("/configuration/rampComponent/section[@name='Monitoring']");

                // Without a Monitoring section there is nothing to migrate: no file is written and
                // the method returns true.
                if (monitoringSectionNavigator != null)
                {
                    // Perform the special handling to determine the monitor schedule
                    XPathNavigator scheduleTypeNavigator = monitoringSectionNavigator.SelectSingleNode("scheduleType");

                    // The scheduleType, interval and time elements must all be present; if one is
                    // missing, a call on null throws and the step fails. "None", in any case,
                    // disables the monitor and stores Interval as the type; any other value, such
                    // as Daily, is copied unchanged.
                    bool enable = scheduleTypeNavigator.InnerXml.ToLower() != "none";
                    string scheduleType = enable ? scheduleTypeNavigator.InnerXml : "Interval";

                    XPathNavigator intervalNavigator = monitoringSectionNavigator.SelectSingleNode("interval");
                    // The value is in minutes: 90 becomes 01:30:00. The time text below goes
                    // through TimeSpan.Parse, so "02:00:00" yields 02:00:00.
                    TimeSpan interval = TimeSpan.FromMinutes(Convert.ToInt32(intervalNavigator.InnerXml));

                    XPathNavigator timeNavigator = monitoringSectionNavigator.SelectSingleNode("time");
                    TimeSpan time = TimeSpan.Parse(timeNavigator.InnerXml);

                    bool monitorCycleVerboseLogging = false;

                    XPathNavigator verboseLoggingNavigator = directoryImporterNavigator.SelectSingleNode("/configuration/rampComponent/section[@name='ImportSettings']/monitorCycleVerboseLogging");

                    if (verboseLoggingNavigator != null)
                    {
                        // true.ToString() returns "True", and the comparison ignores case, so
                        // "true" and "TRUE" both turn verbose logging on.
                        monitorCycleVerboseLogging = string.Compare(verboseLoggingNavigator.InnerXml.ToLower(), true.ToString(), true) == 0;

                        // Rename the monitorCycleVerboseLogging node to importResultsVerboseLogging
                        XmlElement verboseLoggingElement = (XmlElement)verboseLoggingNavigator.UnderlyingObject;

                        XmlElement renamedVerboseLoggingElement = directoryImporterXmlDocument.CreateElement("importResultsVerboseLogging");
                        // Appending an attribute to another element removes it from this one. The
                        // loop therefore always takes index 0 until none remain; an element with
                        // two attributes takes two passes.
                        while (verboseLoggingElement.HasAttributes)
                        {
                            renamedVerboseLoggingElement.Attributes.Append(verboseLoggingElement.Attributes[0]);
                        }
                        // Only the text content is copied to the new element.
                        renamedVerboseLoggingElement.InnerText = verboseLoggingElement.InnerText;


                        // Moves the navigator up from the node being replaced to its parent, whose
                        // ReplaceChild performs the swap.
                        verboseLoggingNavigator.MoveToParent();
                        XmlElement parentElement = (XmlElement)verboseLoggingNavigator.UnderlyingObject;

                        parentElement.ReplaceChild(renamedVerboseLoggingElement, verboseLoggingElement);
                    }


                    // Writes and saves the service-management file at this point, before the
                    // importer file below is saved.
                    UpdateTargetFile(executionDirectory, "DirectoryImporterMonitor", enable, scheduleType, interval, time, monitorCycleVerboseLogging);

                    // Delete obsolete configurations
                    monitoringSectionNavigator.DeleteSelf();

                    SaveXmlDocument(directoryImporterXmlDocument, executionDirectory, "Quariza.TrackIt.Core.DirectoryImporter.xml");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error migrating DirectoryImporterMonitor schedule configuration!");
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// For monitors whose old section name and target element name are the same.
        /// </summary>
        private static bool MigrateStandardMonitorScheduleConfiguration(DirectoryInfo executionDirectory, string configFileName, string monitorName)
        {
            return MigrateStandardMonitorScheduleConfiguration(executionDirectory, configFileName, monitorName, monitorName);
        }

        /// <summary>
        /// Turns the enable and sleepMinutes attributes of a monitoringCycle element into an
        /// Interval schedule on newMonitorName, then removes the old attributes and any element
        /// left empty. If the section, the monitoringCycle element or either attribute is missing,
        /// the step returns true without writing, so running it again after a success changes
        /// nothing.
        /// </summary>
        private static bool MigrateStandardMonitorScheduleConfiguration(DirectoryInfo executionDirectory, string configFileName, string oldMonitorName, string newMonitorName)
        {
            bool returnValue = true;

            try
            {
                XmlDocument xmlDocument = GetXmlDocument(executionDirectory, configFileName);
                XPathNavigator navigator = xmlDocument.CreateNavigator();

                string fullSectionPath = string.Format("/configuration/rampComponent/section[@name='{0}']",oldMonitorName);
                XPathNavigator sectionNavigator = navigator.SelectSingleNode(fullSectionPath);

                if (sectionNavigator != null)
                {
                    XPathNavigator monitoringCycleNavigator = sectionNavigator.SelectSingleNode("monitoringCycle");

                    if (monitoringCycleNavigator != null)
                    {
                        XPathNavigator enableNavigator = monitoringCycleNavigator.SelectSingleNode("@enable");
                        XPathNavigator sleepMinutesNavigator = monitoringCycleNavigator.SelectSingleNode("@sleepMinutes");

                        if (enableNavigator != null && sleepMinutesNavigator != null)
                        {
                            bool enable = enableNavigator.Value.ToLower() == "true";
                            // The value is in whole minutes: "15" becomes 00:15:00, which is
                            // written as sleepInterval "00:15:00" with scheduleTime "00:00:00".
                            TimeSpan interval = TimeSpan.FromMinutes(Convert.ToInt32(sleepMinutesNavigator.Value));

                            UpdateTargetFile(executionDirectory, newMonitorName, enable, "Interval", interval, TimeSpan.Zero, false);

                            // Delete obsolete configurations
                            string[] attributes = new string[] { "enable", "sleepMinutes", "sleepDescription" };
                            // sleepDescription is removed as well, when present, so it can't keep
                            // monitoringCycle in place on its own.
                            foreach (string attribute in attributes)
                            {
                                XPathNavigator navigatorAttribute = monitoringCycleNavigator.SelectSingleNode("@" + attribute);
                                if (navigatorAttribute != null)
                                {
                                    navigatorAttribute.DeleteSelf();
                                }
                            }

                            // Any other attribute keeps monitoringCycle in place.
                            if (!monitoringCycleNavigator.HasAttributes)
                            {
                                monitoringCycleNavigator.DeleteSelf();
                            }

                            // For example, the AssetMonitor section also holds
                            // cleanUpDeletedAssets, so only its monitoringCycle is removed and the
                            // section itself stays.
                            if (!sectionNavigator.HasChildren)
                            {
                                sectionNavigator.DeleteSelf();
                            }

                            SaveXmlDocument(xmlDocument, executionDirectory, configFileName);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error migrating {0} schedule configuration!", oldMonitorName);
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Loads the service-management file, sets the attributes and saves it at once. Callers
        /// whose source settings come from another file use this overload.
        /// </summary>
        private static void UpdateTargetFile(DirectoryInfo executionDirectory, string monitorName, bool isEnabled, string scheduleType, TimeSpan sleepInterval, TimeSpan scheduleTime, bool verboseLogging)
        {
            XmlDocument doc = GetXmlDocument(executionDirectory, ServiceManagementConfigurationFileName);
            UpdateTargetFile(doc, monitorName, isEnabled, scheduleType, sleepInterval, scheduleTime, verboseLogging);
            SaveXmlDocument(doc, executionDirectory, ServiceManagementConfigurationFileName);
        }

        /// <summary>
        /// Overwrites all five schedule attributes on the monitor's element under services. That
        /// element must already exist: if it doesn't, the cast yields null, SetAttribute throws,
        /// and the calling step logs the failure and returns false.
        /// </summary>
        private static void UpdateTargetFile(XmlDocument doc, string monitorName, bool isEnabled, string scheduleType, TimeSpan interval, TimeSpan scheduleTime, bool verboseLogging)
        {
            string xpath = XPathToServicesSection + "/" + monitorName;
            XmlElement element = (XmlElement)doc.SelectSingleNode(xpath);

            // bool.ToString() returns "True" or "False"; lowering the case gives the true/false
            // values that the description section lists.
            element.SetAttribute("enable", isEnabled.ToString().ToLower());
            element.SetAttribute("scheduleType", scheduleType);
            // TimeSpan.ToString uses the [d.]hh:mm:ss form; for example, 90 minutes is written as
            // 01:30:00 and 26 hours as 1.02:00:00.
            element.SetAttribute("sleepInterval", interval.ToString());
            element.SetAttribute("scheduleTime", scheduleTime.ToString());
            element.SetAttribute("verboseLogging", verboseLogging.ToString().ToLower());
        }

        /// <summary>
        /// Reads the named file from the fixed configuration folder under executionDirectory. Load
        /// throws if the file is missing or not well-formed, and the calling step turns that into a
        /// false result.
        /// </summary>
        private static XmlDocument GetXmlDocument(DirectoryInfo executionDirectory, string configFileName)
        {
            string configDir = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string configPath = Path.Combine(configDir, configFileName);

            XmlDocument doc = new XmlDocument();
            doc.Load(configPath);
            return doc;
        }

        /// <summary>
        /// Writes to the same path GetXmlDocument reads from, replacing the file on disk.
        /// </summary>
        private static void SaveXmlDocument(XmlDocument xmlDocument, DirectoryInfo executionDirectory, string configFileName)
        {
            string configDir = Path.Combine(executionDirectory.FullName, ConfigLocation);
            string configPath = Path.Combine(configDir, configFileName);
            xmlDocument.Save(configPath);
        }

        #endregion IUpdateCommand Members

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }

        /// <summary>
        /// Returns false in every case, so the command never skips itself.
        /// </summary>
        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }
    }
}
