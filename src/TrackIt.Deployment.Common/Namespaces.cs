// Namespaces that some files import and from which nothing is used.
namespace TrackIt.Deployment.Common.ReleaseComponents { }
namespace TrackIt.Deployment.Interface { }
