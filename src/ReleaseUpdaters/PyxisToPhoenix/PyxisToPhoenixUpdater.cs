/*
 * Updater for this release step that queues a single server command, which strips obsolete BOM
 * cache settings from the technician-client add-in configuration.
 */
using TrackIt.Deployment.Common;
using TrackIt.Utility.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.PyxisToPhoenix
{
    public class PyxisToPhoenixUpdater : ReleaseUpdater
    {
        public PyxisToPhoenixUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            // The command fixes its own component and stage, so it takes no arguments.
            ComponentUpdateCommands.Add(new RemoveAddinBOMCacheConfigurationCommand());
        }
    }
}
