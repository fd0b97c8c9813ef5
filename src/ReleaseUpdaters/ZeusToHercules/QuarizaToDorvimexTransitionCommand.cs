/*
 * Rewrites the old Quariza prefix in an installation's text files and removes the TIPasswordReset
 * event log. ExecuteCore gathers every Quariza.TrackIt.*.xml file at the top of the
 * ConfigurationData folder plus all profile XML files and replaces Quariza.TrackIt with TrackIt in
 * each. It then edits a fixed list of config and manifest files, each with its own token.
 * SkipExecution returns false, so the command runs whenever it is reached. Only the event log step
 * is wrapped in a try; errors from the file replacements are not caught here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules
{
    /// <summary>
    /// This renames the Quariza prefix to TrackIt in the installed configuration files and profile
    /// files, and removes the TIPasswordReset event log.
    /// </summary>
    public class QuarizaToDorvimexTransitionCommand : ComponentUpdateCommand
    {
        public QuarizaToDorvimexTransitionCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext)
            : base(appliesToComponent, updateExecutionContext)
        {
        }

        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            return false;
        }

        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            // Profiles are found under deploymentValues.ConfigurationDataDirectory, not under
            // executionDirectory; either folder may be missing, in which case GetFiles contributes
            // no names.
            var xmlFiles = GetFiles(executionDirectory, @"Track-It! Services\ConfigurationData\", "Quariza.TrackIt.*.xml")
                .Concat(GetFiles(deploymentValues.ConfigurationDataDirectory, @"Profiles\", "*.xml"));

            xmlFiles
                .ToList()
                .ForEach(fileName => ReplaceString(fileName, "Quariza.TrackIt", "TrackIt"));

            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Server\SharedApp.config"), "Quariza.TrackIt", "TrackIt");
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\TIServiceManagement.exe.config"), "Quariza.TrackIt", "TrackIt");
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\LanguageLoader.exe.config"), "Quariza.TrackIt", "TrackIt");
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\TableEditor.exe.config"), "Quariza.TrackIt", "TrackIt");

            // Named explicitly because Directory.GetFiles searches only the top folder, so the
            // pattern above never reaches the GridManifests subfolder.
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\GridManifests\TrackIt.System.Manifest.xml"), "Quariza.TrackIt", "TrackIt");
            // The grid manifests use a different token, QuarizaCheckEdit, which the
            // Quariza.TrackIt replacement would not match.
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\GridManifests\SampleGridManifest.xml"), "QuarizaCheckEdit", "TrackItCheckEdit");
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\GridManifests\SystemHealthMonitoredItemsPanel.SystemHealthItemsGrid.vHealthItem.Manifest.xml"), "QuarizaCheckEdit", "TrackItCheckEdit");
            
            // These URL keys contain Quariza without the .TrackIt suffix, so the earlier pass over
            // this same file left them unchanged.
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml"), "OtherQuarizaSoftwareSolutionsURL", "OtherTrackItSoftwareSolutionsURL");
            ReplaceString(Path.Combine(executionDirectory.FullName, @"Track-It! Services\ConfigurationData\Quariza.TrackIt.Application.TechnicianClient.AddIn.xml"), "AttendAQuarizaSoftwareWebinarURL", "AttendATrackItSoftwareWebinarURL");

            try
            {
                // Checking Exists first means a machine without this log raises nothing; any other
                // failure is logged and the command still returns true.
                if (EventLog.Exists("TIPasswordReset"))
                {
                    EventLog.Delete("TIPasswordReset");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error deleting Event Log: {0}!", "TIPasswordReset");
            }

            return true;
        }

        protected override void LogCommandParameters()
        {
        }

        private string[] GetFiles(
            DirectoryInfo baseDirectory, string path, string pattern)
        {
            var configPath = Path.Combine(baseDirectory.FullName, path);
            // Returning an empty array lets the caller concatenate results without a null check.
            if (!Directory.Exists(configPath))
                return new string[0];

            return Directory.GetFiles(configPath, pattern);
        }

        private static void ReplaceString(string fileName, string oldValue, string newValue)
        {
            // The encoding for each file comes from DeploymentValues.GetEncoding, so the text is
            // handled in the encoding chosen for that file.
            var fileInfo = new FileInfo(fileName);
            StringUtility.Replace(
                fileInfo,
                oldValue,
                newValue,
                RegexOptions.None,
                DeploymentValues.GetEncoding(fileInfo));
        }
    }
}
