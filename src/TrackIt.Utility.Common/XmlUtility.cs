// PLACEHOLDER: to be replaced by the real implementation (issue 4).
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
namespace TrackIt.Utility.Common
{
    public static class XmlUtility
    {
        public enum InsertPositonType { AsChild, Before, After }
        public static void AppendChild(FileInfo file, string xPathToParent, string child) { throw new NotImplementedException(); }
        public static void AppendChildElement(FileInfo file, string xPathToParent, string elementName, string elementValue) { throw new NotImplementedException(); }
        public static void CreateAttribute(FileInfo file, string xPathToTargetNode, string name, string value) { throw new NotImplementedException(); }
        public static void DeleteComment(FileInfo file, string commentInnerText) { throw new NotImplementedException(); }
        public static void DeleteNode(FileInfo file, string xPath) { throw new NotImplementedException(); }
        public static void InsertChild(FileInfo file, string xPathToInsertPosition, string child, InsertPositonType insertPositonType) { throw new NotImplementedException(); }
        public static bool IsDefined(FileInfo file, string xPath) { throw new NotImplementedException(); }
        public static void MoveNode(FileInfo sourceFile, string sourceXPath, FileInfo destinationFile, string destinationXPath) { throw new NotImplementedException(); }
        public static string ReadAttribute(FileInfo file, string xPath) { throw new NotImplementedException(); }
        public static string ReadElementText(FileInfo file, string xPath) { throw new NotImplementedException(); }
        public static void ReplaceInElementText(FileInfo file, string xPath, string oldValue, string newValue, RegexOptions options) { throw new NotImplementedException(); }
        public static XPathNavigator SelectSingleNode(XmlDocument document, string xPath) { throw new NotImplementedException(); }
        public static bool TryGetComment(XmlDocument document, string xPathToParent, string commentText, out XmlComment comment) { throw new NotImplementedException(); }
        public static void UpdateAttribute(FileInfo file, string xPathToAttribute, string newValue) { throw new NotImplementedException(); }
        public static void UpdateAttributes(FileInfo file, string xPathToAttributes, string newValue) { throw new NotImplementedException(); }
        public static void UpdateElementText(FileInfo file, string xPath, string newValue) { throw new NotImplementedException(); }
    }
}
