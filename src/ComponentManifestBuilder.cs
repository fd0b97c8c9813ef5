/*
 * Builds a component's manifest by replaying every update from the not-installed state up to a
 * target version. The catalog supplies the chain of versions. For each consecutive pair, the
 * update's files are added as paths relative to that update's root, and the directive files found
 * in the same update are then applied to remove or move entries. The result is the set of relative
 * file paths the component should have at the target version, together with the obsolete files and
 * directories the directives recorded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;

    internal class ComponentManifestBuilder
    {
        private DeploymentCatalog _deploymentCatalog;
        private string _versionNumber;
        private DeployableComponent _deployableComponent;


        internal ComponentManifestBuilder(DeploymentCatalog deploymentCatalog, string versionNumber, DeployableComponent deployableComponent)
        {
            _deploymentCatalog = deploymentCatalog;
            _versionNumber = versionNumber;
            _deployableComponent = deployableComponent;
        }


        /// <summary>
        /// Same as the string constructor, using the version's name string as the target.
        /// </summary>
        internal ComponentManifestBuilder(DeploymentCatalog deploymentCatalog, ProductVersionInfo productVersionInfo, DeployableComponent deployableComponent)
        {
            _deploymentCatalog = deploymentCatalog;
            _versionNumber = productVersionInfo.VersionNameString;
            _deployableComponent = deployableComponent;
        }


        internal ComponentManifest Build()
        {
            ComponentManifest componentManifest = new ComponentManifest();

            Build(componentManifest);

            return componentManifest;
        }


        private void Build(ComponentManifest manifest)
        {
            string notInstalledVersionNumber = DeploymentValues.NotInstalledVersionNumber;

            // The sequence starts at the not-installed version, so the first update covers a fresh
            // install and later ones are layered on top.
            ProductVersionInfoSequence updateSequence = _deploymentCatalog.GetUpdateSequence(notInstalledVersionNumber, _versionNumber);
            Build(manifest, updateSequence);
        }


        /// <summary>
        /// Iterates through the updates described by the ProductVersionInfoSequence.
        /// </summary>
        /// <param name="manifest"></param>
        /// <param name="updateSequence"></param>
        private void Build(ComponentManifest manifest, ProductVersionInfoSequence updateSequence)
        {
            // Walks consecutive pairs: for a sequence A, B, C it builds the updates A to B and B
            // to C. A sequence with a single entry builds nothing.
            for (var node = updateSequence.First; node.Next != null; node = node.Next)
            {
                Build(manifest, node.Value, node.Next.Value);
            }
        }


        /// <summary>
        /// Builds ComponentManifest for a single update.
        /// </summary>
        /// <param name="manifest"></param>
        /// <param name="updateFromVersionInfo"></param>
        /// <param name="updateToVersionInfo"></param>
        private void Build(ComponentManifest manifest, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo)
        {
            ICollection<FileInfo> componentFiles = _deploymentCatalog.GetFiles(updateFromVersionInfo, updateToVersionInfo, _deployableComponent);
            DirectoryInfo componentUpdateRoot = _deploymentCatalog.GetComponentUpdateRoot(updateFromVersionInfo, updateToVersionInfo, _deployableComponent);
            // Directives are gathered here and applied only after all files of this update have
            // been added, so a directive can remove or move a file shipped in the same update.
            ICollection<FileInfo> directiveFiles = new Collection<FileInfo>();

            foreach (FileInfo file in componentFiles)
            {
                Build(manifest, componentUpdateRoot, file, directiveFiles);
            }

            AdjustManifest(manifest, componentUpdateRoot, directiveFiles);
        }


        /// <summary>
        /// Builds the ComponentManifest for a single file and the DirectiveFiles associated with a given update.
        /// </summary>
        private void Build(ComponentManifest manifest, DirectoryInfo componentUpdateRoot, FileInfo file, ICollection<FileInfo> directiveFiles)
        {
            bool isDirectiveFile = ComponentDeploymentDirective.IsComponentDirectiveFile(file);

            if (isDirectiveFile)
            {
                directiveFiles.Add(file);
                return;
            }

            AddFileToManifest(manifest, componentUpdateRoot, file);
        }


        /// <summary>
        /// Add the file to the ComponentManifest.
        /// </summary>
        private void AddFileToManifest(ComponentManifest manifest, DirectoryInfo componentUpdateRoot, FileInfo file)
        {
            string componentManifestFile = null;

            // A template is recorded under the name without .template, so web.config.template is
            // listed as web.config. The extension test is case-sensitive.
            if (file.Extension == ".template")
            {
                string nonTemplatePath = Path.ChangeExtension(file.FullName, null);
                componentManifestFile = FileSystemUtility.CreateRelativePath(componentUpdateRoot, new FileInfo(nonTemplatePath));
            }
            else
            {
                componentManifestFile = FileSystemUtility.CreateRelativePath(componentUpdateRoot, file);
            }

            // Duplicates are skipped because the same file can ship in several updates. The
            // comparison is exact, so paths that differ only in case are kept as separate entries.
            if (manifest.Contains(componentManifestFile) == false)
            {
                manifest.Add(componentManifestFile);
            }
        }


        private void AdjustManifest(ComponentManifest manifest, DirectoryInfo componentUpdateRoot, ICollection<FileInfo> directiveFiles)
        {
            foreach (FileInfo directive in directiveFiles)
            {
                AdjustManifest(manifest, componentUpdateRoot, directive);
            }
        }


        private void AdjustManifest(ComponentManifest manifest, DirectoryInfo componentUpdateRoot, FileInfo directiveFile)
        {
            // The directive is rooted at this update's root, so its target path is made relative
            // in the same way as the manifest entries it edits.
            var componentDeploymentDirective = ComponentDeploymentDirective.Create(directiveFile, componentUpdateRoot);
            componentDeploymentDirective.AdjustComponentManifest(manifest);
        }
    }
}
