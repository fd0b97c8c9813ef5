using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;
using TrackIt.Deployment.Common;

namespace TrackIt.Deployment.Component
{
    /// <summary>
    /// A collection of relative file paths organized for a DeployableComponent.
    /// </summary>
    /// <example>
    /// Potential uses of this class include if you wanted to move the ITSAF services as a group.
    /// </example>
    public class ComponentManifest : Collection<string>
    {
        #region Properties

        /// <summary>
        /// A collection of files that should be deleted (if they exist) from the systemRoot.
        /// </summary>
        public ICollection<string> ObsoleteFiles
        {
            get { return _obsoleteFiles; }
            set { _obsoleteFiles = value; }
        }


        /// <summary>
        /// A collection of directories that should be deleted (if they exist) from the systemRoot.
        /// </summary>
        public ICollection<string> ObsoleteDirectories
        {
            get { return _obsoleteDirectories; }
        }
        #endregion Properties


        #region Variables

        private ICollection<string> _obsoleteFiles = new Collection<string>();
        private ICollection<string> _obsoleteDirectories = new Collection<string>();

        #endregion Variables


        #region Constructors

        internal ComponentManifest()
            : base()
        {
        }

        #endregion Constructors


        #region Build metods

        /// <summary>
        /// Builds a ComponentManifest for the given component as of the given version.
        /// </summary>
        /// <param name="versionNumber"></param>
        /// <param name="deployableComponent"></param>
        public static ComponentManifest Build(DeploymentCatalog deploymentCatalog, string versionNumber, DeployableComponent deployableComponent)
        {
            var componentManifestBuilder = new ComponentManifestBuilder(deploymentCatalog, versionNumber, deployableComponent);
            ComponentManifest componentManifest = componentManifestBuilder.Build();

            return componentManifest;
        }


        /// <summary>
        /// Builds a ComponentManifest for the given component as of the given version.
        /// </summary>
        /// <param name="productVersionInfo"></param>
        /// <param name="deployableComponent"></param>
        public static ComponentManifest Build(DeploymentCatalog deploymentCatalog, ProductVersionInfo productVersionInfo, DeployableComponent deployableComponent)
        {
            var componentManifestBuilder = new ComponentManifestBuilder(deploymentCatalog, productVersionInfo, deployableComponent);
            ComponentManifest componentManifest = componentManifestBuilder.Build();

            return componentManifest;
        }

        #endregion Build methods


        #region Helper methods

        /// <summary>
        /// Moves the given file in the build file to the new location.
        /// </summary>
        /// <param name="moveFrom"></param>
        /// <param name="moveTo"></param>
        public void MoveFileInManifest(string moveFrom, string moveTo)
        {
            // The destination is added even if it is already present, so duplicates can occur. The
            // source is also recorded as obsolete.
            Add(moveTo);
            RemoveFileFromManifest(moveFrom);
        }


        /// <summary>
        /// Removes the given directory from the ComponentManifest.
        /// </summary>
        /// <param name="directory"></param>
        public void RemoveDirectoryFromManifest(string directory)
        {
            ICollection<string> removeCandidates = new Collection<string>();

            foreach (string file in this)
            {
                // Only files inside the directory match, so "bin" does not match "binaries\x.dll".
                // The comparison ignores case.
                bool directoryMatch = file.ToLower().StartsWith(directory.ToLower() + "\\");
                if (directoryMatch)
                {
                    removeCandidates.Add(file);
                }
            }

            // Matches are collected first because removing items from the collection while
            // enumerating it would throw.
            foreach (string file in removeCandidates)
            {
                RemoveFileFromManifest(file);
            }

            ObsoleteDirectories.Add(directory);
        }


        /// <summary>
        /// Removes the given file from the ComponentManifest.
        /// </summary>
        /// <param name="file"></param>
        public void RemoveFileFromManifest(string file)
        {
            // The file is recorded as obsolete even if it was not in the manifest.
            Remove(file);
            ObsoleteFiles.Add(file);
        }


        /// <summary>
        /// Returns a collection of File objects represented by the ComponentManifest.
        /// </summary>
        /// <param name="systemRoot"></param>
        public ICollection<FileInfo> GetFiles(DirectoryInfo systemRoot)
        {
            ICollection<FileInfo> files = new Collection<FileInfo>();
            FileInfo file;

            foreach (string relativePath in this)
            {
                file = new FileInfo(Path.Combine(systemRoot.FullName, relativePath));
                files.Add(file);
            }

            return files;
        }


        /// <summary>
        /// Copies the files represented by this ComponentManifest. The files are copied from the copyFromRoot to the copyToRoot.
        /// </summary>
        /// <remarks>
        /// If the parent directories of the destination file do not exist they are created. See issue 4130.
        /// Expects the ComponentManifest contains files and doesn't manage directories in it's idea of a file.
        /// </remarks>
        public void CopyFiles(DirectoryInfo copyFromRoot, DirectoryInfo copyToRoot)
        {
            FileInfo copyFrom, copyTo;
            DirectoryInfo directory;

            foreach (string relativePath in this)
            {
                copyFrom = new FileInfo(Path.Combine(copyFromRoot.FullName, relativePath));
                copyTo = new FileInfo(Path.Combine(copyToRoot.FullName, relativePath));

                if (File.Exists(copyFrom.FullName))
                {
                    if (File.Exists(copyTo.FullName))
                    {
                        // Clearing the attributes lets a read-only destination file be overwritten
                        // by CopyTo.
                        copyTo.Attributes = FileAttributes.Normal;
                    }


                    directory = copyTo.Directory;
                    if (Directory.Exists(directory.FullName) == false)
                    {
                        directory.Create();
                    }

                    copyFrom.CopyTo(copyTo.FullName, true);
                }
                else
                {
                    Log.Warn("Unable to copy file. Source file missing: {0}", copyFrom);
                }
            }
        }


        /// <remarks>
        /// Was never called.
        /// </remarks>
        [Obsolete("Unused method which should be deleted.  See issue 10262.", true)]
        public void DeleteFiles(DirectoryInfo systemRoot)
        {
            FileInfo file;

            foreach (string relativePath in this)
            {
                file = new FileInfo(Path.Combine(systemRoot.FullName, relativePath));
                if (File.Exists(file.FullName))
                {
                    try
                    {
                        TrackIt.Utility.Common.FileSystemUtility.DeleteFile(file);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
            }
        }

        #endregion Helper methods
    }
}
