using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component
{
    /// <summary>
    /// Base for one configuration or file edit run by ReleaseUpdater. Execute never throws for
    /// failures in SkipExecution or ExecuteCore; it logs them and returns false.
    /// </summary>
    public abstract class ComponentUpdateCommand
    {
        private DeployableComponent _appliesToComponent;
        private UpdateExecutionContext _updateExecutionContext;
        private bool _executeInLegacyServerRoot;

        protected const string NoCommandParametersToLog = "No command parameters to log.";

        public DeployableComponent AppliesToComponent
        {
            get { return _appliesToComponent; }
        }

        public UpdateExecutionContext UpdateExecutionContext
        {
            get { return _updateExecutionContext; }
        }

        /// <summary>
        /// This flag matters only in the commit phase, where it switches the target from SystemRoot
        /// to LegacyServerRoot.
        /// </summary>
        public bool ExecuteInLegacyServerRoot
        {
            get { return _executeInLegacyServerRoot; }
            set
            {
                // Prepare-mode commands always run in the working directory, so asking for the
                // legacy root in that mode is rejected at once.
                if (value && this.UpdateExecutionContext == UpdateExecutionContext.PrepareUpdate)
                {
                    throw new InvalidOperationException("Can not set ExecuteInLegacyServerRoot to true if UpdateExecutionContext equals PrepareUpdate.");
                }

                _executeInLegacyServerRoot = value;
            }
        }

        public ComponentUpdateCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext)
        {
            _appliesToComponent = appliesToComponent;
            _updateExecutionContext = updateExecutionContext;
        }

        public bool Execute(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            LogBeginExecution(releaseUpdateContext, executionDirectory);

            bool wasSuccessful = false;
            bool skipExecution = false;

            try
            {
                // If the skip check throws, skipExecution stays false and the command still runs.
                // This errs toward applying the change.
                skipExecution = SkipExecution(deploymentValues, releaseUpdateContext, executionDirectory);
            }
            catch (Exception ex)
            {
                Log.Error(DeploymentConstants.UserMessageLoggingCategory, ex, "A problem occured while checking if ComponentUpdateCommand execution should be skipped. The command will be executed anyway.");
            }

            if (skipExecution)
            {
                Log.Warn("Skipping execution of command:" + this.GetType().FullName);

                // A skipped command counts as a success, so it never blocks the version increment.
                wasSuccessful = true;
            }
            else
            {
                try
                {
                    // An exception or a false result marks the command as failed.
                    wasSuccessful = ExecuteCore(deploymentValues, releaseUpdateContext, executionDirectory);
                }
                catch (Exception ex)
                {
                    Log.Error(DeploymentConstants.UserMessageLoggingCategory, ex, "A problem occured while executing the ComponentUpdateCommand.");
                }
            }

            Log.Info("End execution of ComponentUpdateCommand:" + this.GetType().FullName);
            
            return wasSuccessful;
        }

        /// <summary>
        /// Allows child classes to determine if execution should proceed. For example,
        /// if a file to be modified by the command can not be found, the command could
        /// report it's execution should be skipped.
        /// </summary>
        /// <param name="deploymentValues">Deployment values.</param>
        /// <param name="releaseUpdateContext">Information about the "root" update 
        /// specified by the end-user (not internal to the remainder of the underlying 
        /// releases).</param>
        /// <param name="executionDirectory">The directory within the present deployment 
        /// package  and update step underway.</param>
        /// <returns>Should command execution be skipped.</returns>
        protected abstract bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory);

        /// <summary>
        /// Allows child classes to perform their logic. Should through an exception
        /// if they fail. Exception is trapped and logged by the base class. Example
        /// child logic includes modifying an xml configuration file, or calling an
        /// executable.
        /// </summary>
        /// <param name="deploymentValues">Deployment values.</param>
        /// <param name="releaseUpdateContext">Information about the "root" update 
        /// specified by the end-user (not internal to the remainder of the underlying 
        /// releases).</param>
        /// <param name="executionDirectory">The directory within the present deployment 
        /// package  and update step underway.</param>
        /// <returns>Success or failure of command execution.</returns>
        protected abstract bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory);

        private void LogBeginExecution(ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory)
        {
            Log.Info("Begin execution of ComponentUpdateCommand:" + this.GetType().FullName);

            Log.Info("releaseUpdateContext=" + releaseUpdateContext);
            Log.Info("executionDirectory=" + executionDirectory);
            // Subclasses must log something here, even if only NoCommandParametersToLog, so every
            // command's log shows its parameters.
            LogCommandParameters();
        }

        /// <summary>
        /// Allow child classes to log the command parameters (specified in 
        /// the fully qualified copy of the ReleaseUpdater subclass they
        /// live. Child classes should call Log.Info only with the message
        /// NoCommandParametersToLog if their command has no parameters.
        /// </summary>
        protected abstract void LogCommandParameters();
    }
}
