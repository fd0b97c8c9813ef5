/*
 * Command-line driver that turns its arguments into a DeploymentValues from the values file, a
 * DeploymentCatalog from the catalog folder and a DeployableComponent from its name, then runs one
 * job: update, manifest, backup, restore or uninstall. The small helpers at the end rebuild these
 * objects from args each time they are called, so the values file is read again by each one.
 * Backup copies the values file into the set folder before the BackupSet is built, because
 * BackupSet reads that copy from its root. Exit codes are 0 for success, 1 for a failed update
 * step and 2 for a bad command line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component;
using TrackIt.Deployment.Component.BackupRestores;

namespace TrackIt.Deployment.Example
{
    /// <summary>
    /// Does an installer's part: makes DeploymentValues, DeploymentCatalog and BackupSet from the
    /// arguments and runs one of the library's jobs.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each verb's argument count here must agree with the when guards in Main.
        /// </summary>
        private const string Usage =
            "usage: TrackIt.Deployment.Example.exe"
            + " update <values file> <catalog folder> <component> <working folder>"
            + " | manifest <values file> <catalog folder> <component>"
            + " | backup <values file> <catalog folder> <component> <backup set folder> [Full|ExcludeAttachments]"
            + " | restore <values file> <catalog folder> <component> <backup set folder>"
            + " | uninstall <values file> <catalog folder> <component>";

        public static int Main(string[] args)
        {
            // With no arguments the switch gets an empty string, which falls to the usage branch.
            switch (args.Length > 0 ? args[0] : "")
            {
                // A known verb with the wrong count also falls to default; for example "backup"
                // with 4 arguments prints usage and returns 2.
                case "update" when args.Length == 5:
                    return Update(args);
                case "manifest" when args.Length == 4:
                    return Manifest(args);
                case "backup" when args.Length == 5 || args.Length == 6:
                    return Backup(args);
                case "restore" when args.Length == 5:
                    return Restore(args);
                case "uninstall" when args.Length == 4:
                    return Uninstall(args);
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }

        /// <summary>
        /// Runs one ReleaseUpdater per release step, from the recorded version to the catalog's
        /// last release, each in a fresh working folder holding a copy of the installed files.
        /// </summary>
        private static int Update(string[] args)
        {
            DeploymentValues values = Values(args);
            DeploymentCatalog catalog = Catalog(args);
            DeployableComponent component = Component(args);
            string recordedVersion = values.GetComponentVersionNumber(component);
            // A component with no recorded version gets Install, any other gets Update; the
            // context is chosen once and passed unchanged to every step of the loop below.
            ReleaseUpdateContext context = recordedVersion == DeploymentValues.NotInstalledVersionNumber
                ? ReleaseUpdateContext.Install
                : ReleaseUpdateContext.Update;
            string workingRoot = Path.Combine(args[4], ReleaseUpdater.ComponentUpdateWorkingDirectoryName);

            string lastVersion = catalog.InstallSequence.Last.Value.VersionNameString;
            // Each pass handles the pair of a node and its successor, so a sequence of n releases
            // gives n-1 steps; recorded "0" over a sequence 0,1,2 runs 0 to 1, then 1 to 2. A
            // component already at the last release gives a one-node sequence and no steps.
            for (var node = catalog.GetUpdateSequence(recordedVersion, lastVersion).First; node.Next != null; node = node.Next)
            {
                ProductVersionInfo fromInfo = node.Value;
                ProductVersionInfo toInfo = node.Next.Value;
                // The folder is named like the catalog's step folder, for example
                // "ThurstonToCarina".
                var workingDirectory = new DirectoryInfo(Path.Combine(workingRoot, fromInfo.ReleaseName + "To" + toInfo.ReleaseName));
                // Deleting first keeps files left by an earlier run out of this step's copy.
                if (workingDirectory.Exists)
                {
                    workingDirectory.Delete(true);
                }
                workingDirectory.Create();
                // The copy is built from the manifest at the step's from-version, so each step
                // starts from the installed files as they stand before it.
                ComponentManifest.Build(catalog, fromInfo, component).CopyFiles(values.SystemRoot, workingDirectory);

                Console.Write("{0} {1} -> {2} ({3}): ", component, fromInfo.VersionNameString, toInfo.VersionNameString, context);
                bool wasSuccessful = ReleaseUpdater.Create(values, catalog, fromInfo, toInfo, component, context).Update(workingDirectory);
                Console.WriteLine(wasSuccessful ? "succeeded" : "failed");
                // The first failing step ends the run; later steps are not attempted.
                if (!wasSuccessful)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Prints the manifest at the recorded version, then its obsolete files and folders.
        /// </summary>
        private static int Manifest(string[] args)
        {
            DeployableComponent component = Component(args);
            string recordedVersion = Values(args).GetComponentVersionNumber(component);
            ComponentManifest manifest = ComponentManifest.Build(Catalog(args), recordedVersion, component);
            // The manifest itself enumerates the paths of its files.
            Print("file", manifest);
            Print("obsolete file", manifest.ObsoleteFiles);
            Print("obsolete folder", manifest.ObsoleteDirectories);
            return 0;
        }

        private static int Backup(string[] args)
        {
            Directory.CreateDirectory(args[4]);
            // Overwrites any values file already in the set.
            File.Copy(args[1], Path.Combine(args[4], BackupSet.ValuesFileName), true);
            var options = new ComponentBackupOptions();
            if (args.Length == 6)
            {
                // The option is stored under the Server key whatever component was named;
                // Enum.Parse is case-sensitive and throws ArgumentException on an unknown name.
                options[DeployableComponent.Server] = (ServerBackupOption)Enum.Parse(typeof(ServerBackupOption), args[5]);
            }
            BackupRestore(args).Backup(options, Catalog(args));
            return 0;
        }

        private static int Restore(string[] args)
        {
            BackupRestore(args).Restore(Catalog(args));
            return 0;
        }

        private static int Uninstall(string[] args)
        {
            ComponentUninstaller.Create(Component(args), Values(args), Catalog(args)).Uninstall();
            return 0;
        }

        private static ComponentBackupRestore BackupRestore(string[] args)
        {
            // Constructing BackupSet reads the set's values file at once, so for a backup the copy
            // above must come first.
            var backupSet = new BackupSet(new DirectoryInfo(args[4]));
            return new ComponentBackupRestoreFactory().Create(Values(args), Component(args), backupSet);
        }

        private static DeploymentValues Values(string[] args)
        {
            return new DeploymentValues(new FileInfo(args[1]));
        }

        private static DeploymentCatalog Catalog(string[] args)
        {
            return new DeploymentCatalog(new DirectoryInfo(args[2]));
        }

        private static DeployableComponent Component(string[] args)
        {
            // Enum.Parse matches case-sensitively and throws ArgumentException for an unknown
            // name.
            return (DeployableComponent)Enum.Parse(typeof(DeployableComponent), args[3]);
        }

        private static void Print(string label, IEnumerable<string> paths)
        {
            foreach (string path in paths)
            {
                Console.WriteLine("{0}: {1}", label, path);
            }
        }
    }
}
