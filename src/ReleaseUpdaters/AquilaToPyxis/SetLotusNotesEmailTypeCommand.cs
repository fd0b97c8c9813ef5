/*
 * If the monitor INI file has a non-zero Enabled value in its Notes section, records the matching
 * email type under the Email section and blanks that Enabled key, in the CommitUpdate context. The
 * base class skips the command first when the INI file doesn't exist, so SkipExecutionCore only
 * ever reads a file that is present.
 */
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Deployment.Common;
using System.IO;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.AquilaToPyxis
{
    public class SetLotusNotesEmailTypeCommand : FileUpdateCommand
    {
        /// <summary>
        /// Relative to the execution directory; FileUpdateCommand joins the two into the full path.
        /// </summary>
        private const string TIMonitorINIRelativePath = @"Track-It! Server\TIMonitor.ini";
        private const string NotesSection = "Notes";
        private const string EnabledKeyword = "Enabled";
        private const string LotusNotesEmailType = "LOTUS NOTES";
        private const string EmailSection = "Email";
        private const string EmailTypeKeyword = "EmailType";

        public SetLotusNotesEmailTypeCommand()
            : base(DeployableComponent.ServiceManagement, UpdateExecutionContext.CommitUpdate, TIMonitorINIRelativePath)
        {
        }

        /// <summary>
        /// A missing Enabled key reads as the default 0, so the command is skipped unless the key
        /// holds a non-zero number.
        /// </summary>
        protected override bool SkipExecutionCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            INIWrapper wrapper = new INIWrapper { filename = GetFile(executionDirectory).FullName };

            int notesEnabled = wrapper.GetINIIntegerValue(NotesSection, EnabledKeyword, 0);

            bool skip = notesEnabled == 0;

            return skip;
        }

        /// <summary>
        /// Returns true once both values have been written.
        /// </summary>
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            INIWrapper wrapper = new INIWrapper();
            wrapper.filename = GetFile(executionDirectory).FullName;

            wrapper.WriteINIValue(EmailSection, EmailTypeKeyword, LotusNotesEmailType);
            wrapper.WriteINIValue(NotesSection, EnabledKeyword, string.Empty);

            return true;
        }

        protected override void LogCommandParameters()
        {
            Log.Info(NoCommandParametersToLog);
        }
    }
}
