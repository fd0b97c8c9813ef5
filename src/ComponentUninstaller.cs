/*
 * Base for per-component uninstallers. Create uses reflection to find the subclass named
 * Uninstallers.{component}Uninstaller and builds it from the deployment values and catalog.
 * Uninstall runs that subclass's UninstallCore and then removes the component from the locally
 * deployed list.
 */
using System;
using System.Linq;
using System.Security.Principal;
using TrackIt.Utility.Common.Logging;  // for the Log class
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;

    public abstract class ComponentUninstaller
    {
        #region Constants

        private const string ComponentUninstallerClassNamePattern = "TrackIt.Deployment.Component.Uninstallers.{0}Uninstaller";

        #endregion Constants


        #region Variables

        private DeploymentValues _deploymentValues;
        private DeployableComponent _deployableComponent;
        private DeploymentCatalog _deploymentCatalog;

        #endregion Variables


        #region Abstract methods

        /// <summary>
        /// Does the component-specific removal work. Uninstall records the removal only after this
        /// method returns.
        /// </summary>
        public abstract void UninstallCore();

        #endregion Abstract methods


        #region Properties

        /// <summary>
        /// Options related to the current deployment operation.
        /// </summary>
        public DeploymentValues DeploymentValues
        {
            get { return _deploymentValues; }
        }

        /// <summary>
        /// Gets the DeployableComponent this instance is known to manage.
        /// </summary>
        public DeployableComponent DeployableComponent
        {
            get { return _deployableComponent; }
        }


        /// <summary>
        /// The contents of the file system location from which the software is to be deployed.
        /// </summary>
        public DeploymentCatalog DeploymentCatalog
        {
            get { return _deploymentCatalog; }
        }

        #endregion Properties


        #region Constructors

        public ComponentUninstaller(DeploymentValues deploymentValues, DeployableComponent deployableComponent, DeploymentCatalog deploymentCatalog)
        {
            _deploymentValues = deploymentValues;
            _deployableComponent = deployableComponent;
            _deploymentCatalog = deploymentCatalog;
        }

        #endregion Constructors


        #region Factory methods

        public static ComponentUninstaller Create(DeployableComponent deployableComponent, DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog)
        {
            // Unlike ComponentBackupRestoreFactory, there is no base-class fallback here. The
            // subclass has to exist in the calling assembly and have a public constructor taking
            // the deployment values and catalog, in that order, supplying its own component to the
            // base.
            string className = String.Format(ComponentUninstallerClassNamePattern, deployableComponent.ToString());
            Type type = Type.GetType(className);

            var componentUninstaller = (ComponentUninstaller)Activator.CreateInstance(type, new Object[] { deploymentValues, deploymentCatalog });

            return componentUninstaller;
        }

        #endregion Factory methods


        #region Uninstall methods

        public void Uninstall()
        {
            UninstallCore();
            // Skipped if UninstallCore throws, so a failed uninstall leaves the component listed
            // as deployed.
            DeploymentValues.RemoveFromLocallyDeployedComponents(DeployableComponent);
        }

        #endregion Uninstall methods
    }
}
