using System;
using System.Security.AccessControl;
using Microsoft.Win32;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Registry helpers.
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// Gives destination the access rules of source. Where registry keys carry no such rules
        /// (Mono), this is logged and nothing is copied.
        /// </summary>
        public static void CopyRegistrySecurity(RegistryKey source, RegistryKey destination)
        {
            try
            {
                RegistrySecurity security = new RegistrySecurity();
                security.SetSecurityDescriptorBinaryForm(source.GetAccessControl().GetSecurityDescriptorBinaryForm(), AccessControlSections.Access);
                destination.SetAccessControl(security);
            }
            catch (PlatformNotSupportedException e)
            {
                Log.Warn(e, "Registry security not copied from {0} to {1}", source, destination);
            }
        }
    }
}
