// PLACEHOLDER: to be replaced by the real implementation (issue 7).
using System;
using System.IO;
using TrackIt.Deployment.Common;
namespace TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina
{
    public class FixXmlCaseCommand : ComponentUpdateCommand
    {
        public FixXmlCaseCommand(DeployableComponent appliesToComponent, UpdateExecutionContext updateExecutionContext) : base(appliesToComponent, updateExecutionContext) { }
        public static void ExecuteTransform(DirectoryInfo root) { throw new NotImplementedException(); }
        protected override bool SkipExecution(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory) { return false; }
        protected override bool ExecuteCore(DeploymentValues deploymentValues, ReleaseUpdateContext releaseUpdateContext, DirectoryInfo executionDirectory) { throw new NotImplementedException(); }
        protected override void LogCommandParameters() { }
    }
}
