// PLACEHOLDER: to be replaced by the real implementation (issue 3).
using System;
using System.Collections.Specialized;
namespace TrackIt.Utility.Common
{
    public class INIWrapper
    {
        public string filename;
        public INIWrapper() { }
        public INIWrapper(string fileName) { throw new NotImplementedException(); }
        public string GetINIValue(string section, string key) { throw new NotImplementedException(); }
        public int GetINIIntegerValue(string section, string key, int defaultValue) { throw new NotImplementedException(); }
        public void WriteINIValue(string section, string key, string value) { throw new NotImplementedException(); }
        public void WriteINIValueWithException(string section, string key, string value) { throw new NotImplementedException(); }
        public void WriteINISectionWithException(string section, StringCollection items) { throw new NotImplementedException(); }
    }
}
