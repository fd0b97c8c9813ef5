/*
 * Writes a shared configuration log base name into appSettings of config files. The files are
 * chosen by the component this instance was built for: two files for the server, one for the web
 * add-on, none otherwise.
 */
using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    /// <summary>
    /// Fix the configuration log file names in the server and web add-on config files.
    /// </summary>
    public class FixLogfileNames : ComponentUpdateCommand
    {
        /// <summary>
        /// Written as-is into each value attribute, without a file extension.
        /// </summary>
        private const string TrackItConfigurationLogFileNameWithoutExtension = "Track-It-Configuration";

        public FixLogfileNames(DeployableComponent deployableComponent, UpdateExecutionContext updateExecutionContext)
            : base(deployableComponent, updateExecutionContext)
        {
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {

            // AppliesToComponent is the component passed to the constructor. The two branches are
            // separate ifs, but a single value can match only one of them.
            if (AppliesToComponent == DeployableComponent.Server)
            {
                // Each file has its own try block, so a failure on the first file still lets the
                // second be updated.
                try
                {
                    FileInfo targetFile = new FileInfo(Path.Combine(executionDirectory.FullName, @"Track-It! Services\TIServiceManagement.exe.config"));
                    XmlUtility.UpdateAttribute(targetFile, @"/configuration/appSettings/add[@key='ConfigurationLogFileName']/@value", TrackItConfigurationLogFileNameWithoutExtension);
                }
                catch (Exception ex)
                {
                    // Failures are only logged as warnings and do not change the result.
                    Log.Warn(ex, "Failed to update log file name in TIServiceManagement.exe.config file.");
                }

                try
                {
                    FileInfo targetFile = new FileInfo(Path.Combine(executionDirectory.FullName, @"Track-It! Server\SharedApp.config"));
                    XmlUtility.UpdateAttribute(targetFile, @"/configuration/appSettings/add[@key='ConfigurationLogFileName']/@value", TrackItConfigurationLogFileNameWithoutExtension);
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to update log file name in SharedApp.config file.");
                }
            }

            if (AppliesToComponent == DeployableComponent.WebAddOn)
            {
                try
                {
                    FileInfo targetFile = new FileInfo(Path.Combine(executionDirectory.FullName, @"Web Add-On\Password Reset\WebApplication\web.config"));
                    // This file is matched on the ConfigurationErrorFileName key, not
                    // ConfigurationLogFileName as in the server files, but it receives the same
                    // value.
                    XmlUtility.UpdateAttribute(targetFile, @"/configuration/appSettings/add[@key='ConfigurationErrorFileName']/@value", TrackItConfigurationLogFileNameWithoutExtension);
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to update log file name in web.config file.");
                }
            }

            // Returns true in every case, including a component that matches neither branch and
            // updates that all failed.
            return true;
        }

        /// <summary>
        /// Empty, so nothing is logged for this command's parameters.
        /// </summary>
        protected override void LogCommandParameters()
        {
        }
    }
}
