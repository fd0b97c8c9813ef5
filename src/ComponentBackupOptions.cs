using System;
using System.Collections.Generic;

namespace TrackIt.Deployment.Component
{
    using TrackIt.Deployment.Common;

    /// <summary>
    /// The backup options desired for a DeployableComponent.
    /// </summary>
    public class ComponentBackupOptions: Dictionary<DeployableComponent, Enum>
    {
    }
}
