using System.Collections.Generic;

namespace TrackIt.Deployment.Common
{
    /// <summary>
    /// Releases in install order.
    /// </summary>
    public class ProductVersionInfoSequence : LinkedList<ProductVersionInfo>
    {
    }
}
