// PLACEHOLDER: to be replaced by the real implementation (issue 3).
using System;
using System.Collections.Generic;
using System.IO;
namespace TrackIt.Utility.Common
{
    public static class PropertiesFile
    {
        public static IDictionary<string, string> Read(FileInfo file) { throw new NotImplementedException(); }
    }
}
