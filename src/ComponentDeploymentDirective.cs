/*
 * Base for directive files. These are marker files in a component's update tree whose extension
 * names an operation on the file or directory at the same path minus that extension. The extension
 * picks the concrete subclass through FileExtensionMap and ComponentDeploymentDirectiveFactory.
 * Each directive plays two roles: AdjustComponentManifest edits a manifest while
 * ComponentManifestBuilder replays updates, and Execute performs the operation on disk.
 * RecurseRoot walks a deployed tree and executes every directive it finds, and each directive that
 * succeeds deletes its own file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;
    using TrackIt.Utility.Common.Logging; // Log class

    public abstract class ComponentDeploymentDirective
    {
        #region Constants

        /// <summary>
        /// Maps a file extension, dot included, to its directive type. It is filled once in the
        /// static constructor and compared case-sensitively, so the extension on disk must match
        /// the constant's case exactly.
        /// </summary>
        public static readonly Dictionary<string, Type> FileExtensionMap;

        #endregion Constants


        #region Variables

        private FileInfo _directiveFile;
        private DirectoryInfo _root;

        #endregion Variables


        #region Abstract methods

        /// <summary>
        /// Applies the directive to a manifest of relative paths without touching the disk.
        /// </summary>
        public abstract void AdjustComponentManifest(ComponentManifest componentManifest);
        
        
        /// <summary>
        /// Performs the operation on disk. It is called only through Execute, which handles
        /// logging, exceptions and removal of the directive file.
        /// </summary>
        protected abstract void ExecuteCore();
        
        #endregion Abstract methods


        #region Properties

        /// <summary>
        /// The directive containing the deployable-order to execute.
        /// </summary>
        public FileInfo DirectiveFile
        {
            get { return _directiveFile; }
        }


        /// <summary>
        /// The root directory for the deployment files.
        /// </summary>
        public DirectoryInfo Root
        {
            get { return _root; }
        }


        /// <summary>
        /// The file, represented by the DirectiveFile, that the directive it to effect.
        /// </summary>
        protected string DirectiveTargetPath
        {
            // Strips the last extension. For example, C:\Root\bin\old.dll.DeleteFile targets
            // C:\Root\bin\old.dll.
            get { return Path.ChangeExtension(DirectiveFile.FullName, null); }
        }


        #endregion Properties


        #region Constructors

        static ComponentDeploymentDirective()
        {
            FileExtensionMap = new Dictionary<string, Type>();
            // Every directive type has to be registered here. A duplicate extension would make Add
            // throw and the type initializer fail.
            FileExtensionMap.Add(TrackIt.Deployment.Component.DeploymentDirectives.DeleteDirectoryDirective.FileExtension, typeof(TrackIt.Deployment.Component.DeploymentDirectives.DeleteDirectoryDirective));
            FileExtensionMap.Add(TrackIt.Deployment.Component.DeploymentDirectives.MoveFileDirective.FileExtension, typeof(TrackIt.Deployment.Component.DeploymentDirectives.MoveFileDirective));
            FileExtensionMap.Add(TrackIt.Deployment.Component.DeploymentDirectives.DeleteFileDirective.FileExtension, typeof(TrackIt.Deployment.Component.DeploymentDirectives.DeleteFileDirective));
        }

        internal ComponentDeploymentDirective(FileInfo directiveFile, DirectoryInfo root)
        {
            _directiveFile = directiveFile;
            _root = root;
        }

        #endregion Constructors


        #region Create methods

        public static ComponentDeploymentDirective Create(FileInfo directiveFile, DirectoryInfo root)
        {
            // An unregistered extension fails in the factory's map lookup, so callers test
            // IsComponentDirectiveFile first.
            ComponentDeploymentDirectiveFactory factory = new ComponentDeploymentDirectiveFactory();
            ComponentDeploymentDirective directive = factory.Create(directiveFile, root);
            return directive;
        }


        /// <summary>
        /// Recursively locate and process directive files starting at the given root and all of its sub-directories.
        /// </summary>
        /// <param name="root"></param>
        public static void RecurseRoot(DirectoryInfo root)
        {
            // The same root is carried through the recursion, so every directive resolves relative
            // paths against the top directory rather than its own folder.
            RecurseDirectory(root, root);
        }


        /// <summary>
        /// Recursively locate and process directive files starting at the given directory and all of its sub-directories.
        /// </summary>
        /// <param name="directory"></param>
        public static void RecurseDirectory(DirectoryInfo root, DirectoryInfo directory)
        {
            ComponentDeploymentDirective componentDeploymentDirective;

            // Subdirectories are processed before this directory's files. As a result, directives
            // inside a folder run before a DeleteDirectory directive next to that folder can
            // remove it.
            foreach (DirectoryInfo childDirectory in directory.GetDirectories())
            {
                RecurseDirectory(root, childDirectory);
            }

            foreach (FileInfo file in directory.GetFiles())
            {
                if (IsComponentDirectiveFile(file))
                {
                    componentDeploymentDirective = Create(file, root);
                    componentDeploymentDirective.Execute();
                }
            }
        }


        /// <summary>
        /// Determines if the given File object references an actual Component Directive file.
        /// </summary>
        /// <param name="file"></param>
        public static bool IsComponentDirectiveFile(FileInfo file)
        {
            // A null file gives false. FileInfo.Extension includes the leading dot and only the
            // last extension, which matches how the map keys are written.
            bool isComponentDirectiveFile = (file != null && FileExtensionMap.ContainsKey(file.Extension));
            return isComponentDirectiveFile;
        }
        #endregion Create methods


        #region Execution methods

        public void Execute()
        {
            LogBeginExecution();

            try
            {
                // The directive file is deleted only when ExecuteCore returns normally. On an
                // exception the file stays on disk and the error is logged rather than rethrown,
                // so the recursion moves on to the next file.
                ExecuteCore();
                DeleteDirectiveFile();
            }
            catch (Exception e)
            {
                Log.Error(DeploymentConstants.UserMessageLoggingCategory, e, "A problem occured while executing the ComponentDeploymentDirective. DirectiveFile: {0}", DirectiveFile);
            }
        }


        protected IDictionary<string, string> LoadParameters()
        {
            // Parameters are read from the directive file itself as name-value properties.
            IDictionary<string, string> parameters = TrackIt.Utility.Common.PropertiesFile.Read(DirectiveFile);

            foreach (string name in parameters.Keys)
            {
                Log.Info("Name={0}, Value={1}", name, parameters[name]);
            }

            return parameters;
        }


        /// <summary>
        /// Deletes the directive file.
        /// </summary>
        /// <remarks>
        /// This operation can fail if the deletion of the file is performed more than once.
        /// </remarks>
        private void DeleteDirectiveFile()
        {
            try
            {
                // The existence check lets a second run pass quietly when the file is already
                // gone; any other delete failure is only logged.
                if (File.Exists(DirectiveFile.FullName))
                {
                    TrackIt.Utility.Common.FileSystemUtility.DeleteFile(DirectiveFile);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        #endregion Execution methods


        #region Logging methods

        private void LogBeginExecution()
        {
            Log.Info("Begin execution of ComponentDeploymentDirective:" + GetType().FullName);
            Log.Info("directiveFile=" + DirectiveFile);
            Log.Info("root=" + Root);
        }

        #endregion Logging methods
    }
}
