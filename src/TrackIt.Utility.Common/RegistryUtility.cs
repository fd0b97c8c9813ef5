// PLACEHOLDER: to be replaced by the real implementation (issue 3).
using System;
using Microsoft.Win32;
namespace TrackIt.Utility.Common
{
    public static class RegistryUtility
    {
        public static void CopyRegistrySecurity(RegistryKey source, RegistryKey destination) { throw new NotImplementedException(); }
    }
}
