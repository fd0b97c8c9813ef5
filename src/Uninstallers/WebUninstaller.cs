using System;
using System.IO;
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Deployment.Component.Uninstallers
{
    /// <summary>
    /// Provides the web uninstaller component.
    /// </summary>
    public class WebUninstaller : ComponentUninstaller
    {
        /// <summary>
        /// Initializes a new instance of the WebUninstaller class.
        /// </summary>
        /// <param name="deploymentValues">DeploymentValues object that contains
        /// the current deployment values.</param>
        /// <param name="deploymentCatalog">DeploymentCatalog object that
        /// identifies the collection of files to uninstall.</param>
        public WebUninstaller(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog)
            : base(deploymentValues, DeployableComponent.Web, deploymentCatalog)
        {
        }

        /// <summary>
        /// Clears the web configuration values from the TrackItCfg file.
        /// </summary>
        public override void UninstallCore()
        {
            // A missing config file is only logged as a warning, so the uninstall still goes
            // ahead.
            if (DeploymentValues.TrackItCfgFile.Exists)
            {
                INIWrapper iniWrapper = new INIWrapper(DeploymentValues.TrackItCfgFile.FullName);

                // The web values are written as empty strings, not deleted, so the keys stay in
                // the file with no value.
                iniWrapper.WriteINIValueWithException("WebAddon",
                    "WebServerName",
                    String.Empty);

                iniWrapper.WriteINIValueWithException("WebAddon",
                    "WebServerURL",
                    String.Empty);

                iniWrapper.WriteINIValueWithException("ApplicationConfiguration",
                    "WebInstallUrl",
                    String.Empty);
            }
            else
            {
                String warningMessage = "File not found. Web values were not removed from this file: " + DeploymentValues.TrackItCfgFile;
                Log.Warn(warningMessage);
            }
        }
    }
}
