namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// A deployable part of the product. The names are used to build class names and backup
    /// folder names.
    /// </summary>
    public enum DeployableComponent
    {
        Server,
        Console,
        Web,
        WebAddOn,
        WebEngine,
        ServiceManagement,
        TiApplication,
        TrackItTechnicianWeb,
        Main,
        DatabaseWork,
        ComponentsPackage
    }
}
