// PLACEHOLDER: to be replaced by the real implementation (issue 5).
using System;
using System.IO;
namespace TrackIt.Utility.Common
{
    public class LegacyTranslatTXTAdapter
    {
        public LegacyTranslatTXTAdapter(Stream stream) { throw new NotImplementedException(); }
        public bool TryGetTranslation(string key, string language, out string translation) { throw new NotImplementedException(); }
        public void setTranslation(string key, string language, string translation) { throw new NotImplementedException(); }
        public void SaveStream(Stream stream) { throw new NotImplementedException(); }
    }
}
