using TrackIt.Deployment.Common;

namespace TrackIt.Deployment.Component.ReleaseUpdaters.NotInstalledToThurston
{
    /// <summary>
    /// First step of a fresh install, from not installed to Thurston: configures the Mac audit
    /// file that the step deploys, then builds the Mac audit installer package from it.
    /// </summary>
    public class NotInstalledToThurstonUpdater : ReleaseUpdater
    {
        private const string MacAuditConfigurationFile = @"Track-It! Server\Audit\Mac\ITMA.conf";

        public NotInstalledToThurstonUpdater(DeploymentValues deploymentValues, DeploymentCatalog deploymentCatalog, ProductVersionInfo updateFromVersionInfo, ProductVersionInfo updateToVersionInfo, DeployableComponent deployableComponent, ReleaseUpdateContext releaseUpdateContext)
            : base(deploymentValues, deploymentCatalog, updateFromVersionInfo, updateToVersionInfo, deployableComponent, releaseUpdateContext)
        {
            ComponentUpdateCommands.Add(new ConfigureMacAuditCommand(DeployableComponent.Server, UpdateExecutionContext.CommitUpdate, MacAuditConfigurationFile));
            ComponentUpdateCommands.Add(new CreateMacAuditInstallerPackageCommand(DeployableComponent.Server, UpdateExecutionContext.CommitUpdate, MacAuditConfigurationFile));
        }
    }
}
