/*
 * Moves one deployable component from one product release to the next. Create picks a
 * release-specific subclass by reflection from the two release names, and that subclass fills
 * ComponentUpdateCommands in its constructor. Update then runs PrepareUpdate, which copies the
 * update files into a working directory, resolves templates and runs the prepare-phase commands
 * there. Only if that succeeds does it run CommitUpdate, which copies into the system root, runs
 * commit-phase commands and removes obsolete files. The values, catalog, versions and component
 * are fixed at construction and shared by every step, and a fully successful run records the
 * target version before DeploymentValues is refreshed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TrackIt.Utility.Common.Logging;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using System.Collections.ObjectModel;
using TrackIt.Deployment.Component.UtilityUpdateCommands;

namespace TrackIt.Deployment.Component
{
    /// <summary>
    /// Subclasses must match ReleaseUpdaterClassNamePattern and offer a public constructor with the
    /// same six parameters as this one, because Create finds and builds them only by reflection.
    /// </summary>
    public abstract class ReleaseUpdater
    {
        private ProductVersionInfo _updateFromVersionInfo;
        private ProductVersionInfo _updateToVersionInfo;
        /// <summary>
        /// Commands run in insertion order, and one list holds both prepare and commit commands;
        /// each pass of ExecuteUpdateCommands walks the whole list and picks those matching this
        /// updater's component and the pass's phase.
        /// </summary>
        private ICollection<ComponentUpdateCommand> _componentUpdateCommands = new Collection<ComponentUpdateCommand>();

        /// <summary>
        /// Defaults to true; when set false, Update never records the target version, even after a
        /// successful update.
        /// </summary>
        private bool _enableVersionNumberIncrement = true;
        public const string ComponentUpdateWorkingDirectoryName = "ComponentUpdate";
        private DeploymentCatalog _deploymentCatalog;
        private DeployableComponent _deployableComponent;
        private DeploymentValues _deploymentValues;
        private ReleaseUpdateContext _releaseUpdateContext;

        // TrackIt.Deployment.Component.ReleaseUpdaters.AquilaToPyxis.AquilaToPyxisUpdater.cs
        private const string ReleaseUpdaterClassNamePattern =
            "TrackIt.Deployment.Component.ReleaseUpdaters.{0}To{1}.{0}To{1}Updater";

        #region Properties
        public ProductVersionInfo UpdateFromVersionInfo
        {
            get { return _updateFromVersionInfo; }
        }

        public ProductVersionInfo UpdateToVersionInfo
        {
            get { return _updateToVersionInfo; }
        }

        public ICollection<ComponentUpdateCommand> ComponentUpdateCommands
        {
            get { return _componentUpdateCommands; }
        }

        public DeploymentCatalog DeploymentCatalog
        {
            get { return _deploymentCatalog; }
        }

        public DeployableComponent DeployableComponent
        {
            get { return _deployableComponent; }
        }

        public DeploymentValues DeploymentValues
        {
            get { return _deploymentValues; }
        }

        public ReleaseUpdateContext ReleaseUpdateContext
        {
            get { return _releaseUpdateContext; }
        }

        public bool EnableVersionNumberIncrement
        {
            get { return _enableVersionNumberIncrement; }
            set { _enableVersionNumberIncrement = value; }
        }
        #endregion

        public ReleaseUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
        {
            _deploymentValues = deploymentValues;
            _deploymentCatalog = deploymentCatalog;

            _updateFromVersionInfo = updateFromVersionInfo;
            _updateToVersionInfo = updateToVersionInfo;
            _deployableComponent = deployableComponent;
            _releaseUpdateContext = releaseUpdateContext;
        }

        // This factory method has the potential to throw exceptions.
        public static ReleaseUpdater Create(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
        {
            // With release names Aquila and Pyxis, the pattern yields
            // TrackIt.Deployment.Component.ReleaseUpdaters.AquilaToPyxis.AquilaToPyxisUpdater.
            string updateFromReleaseName = updateFromVersionInfo.ReleaseName;
            string updateToReleaseName = updateToVersionInfo.ReleaseName;
            
            string releaseUpdaterClassName = string.Format(ReleaseUpdaterClassNamePattern, 
                updateFromReleaseName, updateToReleaseName);
            
            Log.Info("Creating ReleaseUpdater with class name=" + releaseUpdaterClassName);
            // A name that is not assembly-qualified is only looked up in the calling assembly and
            // mscorlib, so the updater class must live in this assembly; if none exists, GetType
            // returns null and CreateInstance below throws.
            Type releaseUpdaterType = Type.GetType(releaseUpdaterClassName);

            // The subclass adds its own commands while it is being built here.
            ReleaseUpdater releaseUpdater = (ReleaseUpdater)Activator.CreateInstance(releaseUpdaterType, deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext);

            // Post-deployment commands are added only to the hop whose target is the last entry of
            // the install sequence, and after the subclass's commands, so they run at the end of
            // that hop's prepare pass.
            bool isUpdatingToLatestVersion = deploymentCatalog.InstallSequence.Last.Value == updateToVersionInfo;
            if (isUpdatingToLatestVersion)
            {
                releaseUpdater.AddPostDeploymentCommands();
            }

            return releaseUpdater;
        }

        /// <summary>
        /// Registers a prepare-phase TiApplication command that removes the skipVersionVerification
        /// element from the technician client configuration in the working copy; an updater for
        /// another component never runs it, because of the component filter in
        /// ExecuteUpdateCommands.
        /// </summary>
        private void AddPostDeploymentCommands()
        {
            ComponentUpdateCommands.Add(
                new DeleteNodeCommand(
                    DeployableComponent.TiApplication,
                    UpdateExecutionContext.PrepareUpdate,
                    @"Track-It! Services\ConfigurationData\TrackIt.Application.TechnicianClient.xml",
                    "/configuration/rampComponent/section[@name = 'miscellaneous']/skipVersionVerification"));
        }

        /// <summary>
        /// Calls PrepareUpdate then, if it succeeded, CommitUpdate. Increments the component
        /// version number if PrepareUpdate and CommitUpdate succeed.
        /// </summary>
        /// <param name="workingDirectory">
        /// The directory to use to store temporary files as the update process runs.
        /// It is assumed that this directory already exists.
        /// </param>
        /// <returns>Was the update successful.</returns>
        public bool Update(DirectoryInfo workingDirectory)
        {
            Log.Info("Begin Update. ReleaseUpdater=" + this.GetType().FullName);

            // Commit runs only when prepare succeeded, so a failed prepare leaves the install
            // root as it was.
            bool prepareUpdateWasSuccessful = PrepareUpdate(workingDirectory);
            // The && short-circuits, so CommitUpdate is never called after a failed prepare, and
            // the flag it receives is always true.
            bool commitUpdateWasSuccessful = prepareUpdateWasSuccessful && CommitUpdate(workingDirectory, prepareUpdateWasSuccessful);
            bool updateWasSuccessful = 
                prepareUpdateWasSuccessful && commitUpdateWasSuccessful;

            // Called even on failure so the skip gets logged; the version is written only when
            // both phases succeeded.
            IncrementVersionNumber(updateWasSuccessful);

            // Force DeploymentValues to refresh.
            DeploymentValues.Refresh();

            Log.Info("End Update. ReleaseUpdater=" + this.GetType().FullName);

            return updateWasSuccessful;
        }

        /// <summary>
        /// Performs the following steps: 
        ///     1) copy files to transient location
        ///     2) create config file x-walk transforms
        ///     3) execute update commands in prepare mode
        ///     4) apply transform file
        /// </summary>
        /// <param name="workingDirectory">
        /// The directory to use to store temporary files as the update process runs.
        /// It is assumed that this directory already exists.
        /// </param>
        /// <returns>Was the update successful.</returns>
        public bool PrepareUpdate(DirectoryInfo workingDirectory)
        {
            Log.Info("Begin PrepareUpdate. ReleaseUpdater=" + this.GetType().FullName);

            // A failure only clears this flag, so every step still runs, and RecurseRoot writes
            // the transform file even after a failed copy or command.
            bool wasSuccessful = true;

            //deployment files
            if (!DeployComponentFiles(workingDirectory))
            {
                wasSuccessful = false;
            }

            //handle update commands
            bool wereUpdateCommandsSuccessful = ExecuteUpdateCommands(workingDirectory, UpdateExecutionContext.PrepareUpdate);
            if (!wereUpdateCommandsSuccessful)
            {
                wasSuccessful = false;
            }

            //write transform file
            ComponentDeploymentDirective.RecurseRoot(workingDirectory);

            Log.Info("End PrepareUpdate. ReleaseUpdater=" + this.GetType().FullName);

            return wasSuccessful;
        }

        /// <summary>
        /// Uses the working directory to actually copy files to the system root, resolve values in
        /// any configuration file templates, and run update commands to modify files in the 
        /// system root. This method is intended to be run only if PrepareUpdate executed first
        /// and was successful. Example usage:
        /// 
        /// releaseUpdater.PrepareUpdate()
        /// if preparUpdate was successful
        ///     then releaseUpdater.CommitUpdate()
        /// </summary>
        /// <param name="workingDirectory">The directory containing the files needed to run the update.</param>
        /// <param name="wasPrepareUpdateSuccessful">Was PrepareUpdate successful. Does not have affect on actual update.</param>
        /// <returns>Was the update successful.</returns>
        public bool CommitUpdate(DirectoryInfo workingDirectory, bool wasPrepareUpdateSuccessful)
        {
            Log.Info("Begin CommitUpdate. ReleaseUpdater=" + this.GetType().FullName);

            bool wasSuccessful = true;

            //handle file removals and copy files
            ComponentManifest targetVersionComponentManifest = ComponentManifest.Build(_deploymentCatalog, UpdateToVersionInfo, DeployableComponent);
            // Exceptions from building the manifest or copying are not caught here and leave
            // CommitUpdate and Update. The copy comes before the commit commands so that they act
            // on the new files.
            targetVersionComponentManifest.CopyFiles(workingDirectory, DeploymentValues.SystemRoot);

            //handle post-deployment update commands
            if (!ExecuteUpdateCommands(workingDirectory, UpdateExecutionContext.CommitUpdate))
            {
                wasSuccessful = false;
            }

            // Obsolete entries are removed last; problems deleting them are logged as warnings and
            // never change the returned result.
            DeleteObsoleteFiles(targetVersionComponentManifest);
            DeleteObsoleteDirectories(targetVersionComponentManifest);

            Log.Info("End CommitUpdate. ReleaseUpdater=" + this.GetType().FullName);

            return wasSuccessful;
        }

        private void IncrementVersionNumber(bool wasSuccessful)
        {
            // Both must hold: a successful update with EnableVersionNumberIncrement set to false
            // also takes the else branch.
            bool isIncrementApropriate = wasSuccessful && EnableVersionNumberIncrement;
            
            if (isIncrementApropriate)
            {
                Log.Info("Incrementing version number. ReleaseUpdater=" + this.GetType().FullName);
                DeploymentValues.UpdateComponentVersionNumber(UpdateToVersionInfo.VersionNameString, DeployableComponent);
            }
            else
            {
                Log.Warn("Skipping version number increment due to errors during update. ReleaseUpdater=" + this.GetType().FullName);
            }
        }

        private bool ExecuteUpdateCommands(DirectoryInfo workingDirectory, UpdateExecutionContext updateExecutionContext)
        {
            bool wasSuccessful = true;

            foreach (ComponentUpdateCommand componentUpdateCommand in ComponentUpdateCommands)
            {
                // Both component and phase must match, so this updater never runs a command
                // registered for another component.
                bool shouldExecute =
                    componentUpdateCommand.AppliesToComponent == DeployableComponent &&
                    componentUpdateCommand.UpdateExecutionContext == updateExecutionContext;

                if (shouldExecute)
                {
                    bool wasCurrentCommandSuccessful = ExecuteUpdateCommand(componentUpdateCommand, workingDirectory, updateExecutionContext);

                    // A failure is remembered but the loop goes on, so later commands still run
                    // and the pass returns false at the end.
                    if (!wasCurrentCommandSuccessful)
                    {
                        wasSuccessful = false;
                    }
                }
            }

            return wasSuccessful;
        }

        private bool ExecuteUpdateCommand(ComponentUpdateCommand componentUpdateCommand, DirectoryInfo workingDirectory, UpdateExecutionContext updateExecutionContext)
        {
            DirectoryInfo executionDirectory = null;

            // Prepare-phase commands act on the working copy; commit-phase commands act on the
            // live install, in LegacyServerRoot when the command asks for it and otherwise in
            // SystemRoot. The ComponentUpdateCommand setter refuses that flag for prepare-phase
            // commands.
            switch (updateExecutionContext)
            {
                case UpdateExecutionContext.PrepareUpdate:
                    executionDirectory = workingDirectory;
                    break;
                case UpdateExecutionContext.CommitUpdate:
                    if (componentUpdateCommand.ExecuteInLegacyServerRoot)
                    {
                        executionDirectory = DeploymentValues.LegacyServerRoot;
                    }
                    else
                    {
                        executionDirectory = DeploymentValues.SystemRoot;
                    }
                    break;
                // The exception is not caught by the callers in this class.
                case UpdateExecutionContext.Unknown:
                default:
                    throw new NotSupportedException("Unsupported UpdateExecutionContext: " + updateExecutionContext);
            }

            // Execute catches exceptions from the command itself and reports them as false.
            bool wasUpdateSuccessful = componentUpdateCommand.Execute(DeploymentValues, this.ReleaseUpdateContext, executionDirectory);

            return wasUpdateSuccessful;
        }

        private bool DeployComponentFiles(DirectoryInfo workingDirectory)
        {
            Log.Info("Begin DeployComponentFiles.");

            bool wasSuccessful = true;

            // The catalog's update folder for this from-to pair and component is copied whole into
            // the working directory first, so templates are found and resolved in the copy, never
            // in the catalog.
            DirectoryInfo sourceDirectory = _deploymentCatalog.GetComponentUpdateRoot(_updateFromVersionInfo, _updateToVersionInfo, _deployableComponent);
            FileSystemUtility.CopyDirectory(sourceDirectory, workingDirectory, true);
            // Templates in every subfolder are included; when none exist, the result stays true.
            string[] templateFiles = Directory.GetFiles(workingDirectory.FullName, "*.template", SearchOption.AllDirectories);

            if (!ResolveConfigurationTemplates(templateFiles))
            {
                wasSuccessful = false;
            }

            Log.Info("End DeployComponentFiles.");

            return wasSuccessful;
        }

        private bool ResolveConfigurationTemplates(string[] templateFiles)
        {
            bool wasSuccessful = true;

            foreach (string template in templateFiles)
            {
                if (!ResolveConfigurationTemplate(new FileInfo(template)))
                {
                    wasSuccessful = false;
                }
            }

            return wasSuccessful;
        }

        private bool ResolveConfigurationTemplate(FileInfo templateFile)
        {
            bool wasSuccessful = false;

            // The template object is built outside the try, so only failures inside
            // ResolveTemplate are logged and turned into false.
            ConfigurationTemplate template = new ConfigurationTemplate(templateFile);
            try
            {
                template.ResolveTemplate(DeploymentValues);

                wasSuccessful = true;
            }
            catch (Exception ex)
            {
                string message = "A problem occured resolving the deployment values in file={0}";
                Log.Error(DeploymentConstants.UserMessageLoggingCategory, ex, message, templateFile);
            }

            return wasSuccessful;
        }

        private void DeleteObsoleteFiles(ComponentManifest targetVersionComponentManifest)
        {
            Log.Info("Begin DeleteObsoleteFiles.");

            foreach (string obsoleteFile in targetVersionComponentManifest.ObsoleteFiles)
            {
                // Manifest entries are taken relative to SystemRoot; per Path.Combine, an entry
                // that is already rooted replaces the root entirely.
                string obsoleteFileFullPath = Path.Combine(DeploymentValues.SystemRoot.FullName, obsoleteFile);

                // A missing file is only logged and does not count as an error.
                if (File.Exists(obsoleteFileFullPath))
                {
                    DeleteFile(new FileInfo(obsoleteFileFullPath));
                }
                else
                {
                    Log.Info("No file found to delete: {0}", obsoleteFileFullPath);
                }
            }

            Log.Info("End DeleteObsoleteFiles.");
        }

        private void DeleteFile(FileInfo file)
        {
            // Any exception is logged as a warning and swallowed so the remaining entries are
            // still processed.
            try
            {
                File.Delete(file.FullName);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "A problem occured attempting to delete file: {0}", file);
            }
        }

        private void DeleteObsoleteDirectories(ComponentManifest targetVersionComponentManifest)
        {
            Log.Info("Begin DeleteObsoleteFiles.");

            foreach (string obsoleteDirectory in targetVersionComponentManifest.ObsoleteDirectories)
            {
                // Same rule as for files: the path is relative to SystemRoot and a missing
                // directory is only logged.
                string obsoleteDirectoryFullPath = Path.Combine(DeploymentValues.SystemRoot.FullName, obsoleteDirectory);

                if (Directory.Exists(obsoleteDirectoryFullPath))
                {
                    DeleteDirectory(new DirectoryInfo(obsoleteDirectoryFullPath));
                }
                else
                {
                    Log.Info("No directory found to delete: {0}", obsoleteDirectoryFullPath);
                }
            }

            Log.Info("End DeleteObsoleteFiles.");
        }

        private void DeleteDirectory(DirectoryInfo directory)
        {
            // Exceptions are logged as warnings and swallowed, so one failed directory does not
            // stop the rest.
            try
            {
                FileSystemUtility.DeleteDirectory(directory);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "A problem occured attempting to delete directory: {0}", directory);
            }
        }
    }
}
