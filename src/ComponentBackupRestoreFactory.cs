/*
 * Chooses the ComponentBackupRestore for a component by looking up, through reflection, a subclass
 * named after it, and falls back to the base class when none is found.
 */
using System;


namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;
    using TrackIt.Utility.Common.Logging; // Log class

    public class ComponentBackupRestoreFactory
    {
        #region Constants

        private const string ClassNamePattern = "TrackIt.Deployment.Component.BackupRestores.{0}BackupRestore";

        #endregion Constants 


        #region Create methods

        /// <summary>
        /// Create a ComponentBackupRestore for the given DeployableComponent.
        /// </summary>
        public ComponentBackupRestore Create(DeploymentValues deploymentValues, DeployableComponent deployableComponent, BackupSet backupSet)
        {
            // The enum formats as its member name, so the lookup is for
            // BackupRestores.{name}BackupRestore in this namespace. Type.GetType without an
            // assembly name searches only the calling assembly and the core library.
            string className = String.Format(ClassNamePattern, deployableComponent);

            Log.Info("Attempting to load type={0}", className);
            Type type = Type.GetType(className);

            ComponentBackupRestore componentBackupRestore = null;
            if (type == null)
            {
                Log.Info("Specific subclass does not exist. Creating base class object.");
                componentBackupRestore = new ComponentBackupRestore(deploymentValues, deployableComponent, backupSet);
            }
            else
            {
                Log.Info("Creating specific sub-class type={0}", className);
                // The subclass is built with only the deployment values and the backup set, in
                // that order. It therefore needs a public constructor of exactly that shape and
                // has to supply its own component to the base.
                componentBackupRestore = (ComponentBackupRestore)Activator.CreateInstance(type, new Object[] { deploymentValues, backupSet });
            }

            return componentBackupRestore;
        }

        #endregion Create methods
    }
}
