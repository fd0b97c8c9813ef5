using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace TrackIt.Utility.Common
{
    /// <summary>
    /// Edits XML files: each file method loads the file keeping its white space, selects a node
    /// with the XPath, makes its change and saves the file. An XPath that selects nothing throws.
    /// </summary>
    public static class XmlUtility
    {
        public enum InsertPositonType { AsChild, Before, After }

        /// <summary>
        /// Appends the XML fragment as the last child of the selected node.
        /// </summary>
        public static void AppendChild(FileInfo file, string xPathToParent, string child)
        {
            Edit(file, xPathToParent, parent => parent.AppendChild(CreateFragment(parent.OwnerDocument, child)));
        }

        public static void AppendChildElement(FileInfo file, string xPathToParent, string elementName, string elementValue)
        {
            Edit(file, xPathToParent, parent => parent.AppendChild(parent.OwnerDocument.CreateElement(elementName)).InnerText = elementValue);
        }

        public static void CreateAttribute(FileInfo file, string xPathToTargetNode, string name, string value)
        {
            Edit(file, xPathToTargetNode, node => ((XmlElement)node).SetAttribute(name, value));
        }

        /// <summary>
        /// Removes every comment of the file whose trimmed text is the given text; when there is
        /// none the file is left untouched.
        /// </summary>
        public static void DeleteComment(FileInfo file, string commentInnerText)
        {
            XmlDocument document = Load(file);
            XmlComment[] comments = document.SelectNodes("//comment()").Cast<XmlComment>().Where(comment => HasText(comment, commentInnerText)).ToArray();
            if (comments.Length == 0)
            {
                return;
            }
            foreach (XmlComment comment in comments)
            {
                comment.ParentNode.RemoveChild(comment);
            }
            document.Save(file.FullName);
        }

        public static void DeleteNode(FileInfo file, string xPath)
        {
            Edit(file, xPath, node => node.ParentNode.RemoveChild(node));
        }

        /// <summary>
        /// Inserts the XML fragment as the last child of the selected node, or as its previous or
        /// next sibling.
        /// </summary>
        public static void InsertChild(FileInfo file, string xPathToInsertPosition, string child, InsertPositonType insertPositonType)
        {
            Edit(file, xPathToInsertPosition, position =>
            {
                XmlDocumentFragment fragment = CreateFragment(position.OwnerDocument, child);
                switch (insertPositonType)
                {
                    case InsertPositonType.Before:
                        position.ParentNode.InsertBefore(fragment, position);
                        break;
                    case InsertPositonType.After:
                        position.ParentNode.InsertAfter(fragment, position);
                        break;
                    default:
                        position.AppendChild(fragment);
                        break;
                }
            });
        }

        public static bool IsDefined(FileInfo file, string xPath)
        {
            return Load(file).SelectSingleNode(xPath) != null;
        }

        /// <summary>
        /// Moves the selected source node to the end of the selected destination node; the two
        /// files may be the same.
        /// </summary>
        public static void MoveNode(FileInfo sourceFile, string sourceXPath, FileInfo destinationFile, string destinationXPath)
        {
            XmlDocument sourceDocument = Load(sourceFile);
            XmlDocument destinationDocument = string.Equals(sourceFile.FullName, destinationFile.FullName, StringComparison.OrdinalIgnoreCase) ? sourceDocument : Load(destinationFile);
            XmlNode node = SelectNode(sourceDocument, sourceXPath);
            SelectNode(destinationDocument, destinationXPath).AppendChild(destinationDocument.ImportNode(node, true));
            node.ParentNode.RemoveChild(node);
            sourceDocument.Save(sourceFile.FullName);
            destinationDocument.Save(destinationFile.FullName);
        }

        /// <summary>
        /// The value of the selected attribute, or the text of the selected element.
        /// </summary>
        public static string ReadAttribute(FileInfo file, string xPath)
        {
            return SelectNode(Load(file), xPath).InnerText;
        }

        public static string ReadElementText(FileInfo file, string xPath)
        {
            return SelectNode(Load(file), xPath).InnerText;
        }

        /// <summary>
        /// Replaces the literal old value by the new value in the text of the selected element.
        /// </summary>
        public static void ReplaceInElementText(FileInfo file, string xPath, string oldValue, string newValue, RegexOptions options)
        {
            Edit(file, xPath, node => node.InnerText = Regex.Replace(node.InnerText, Regex.Escape(oldValue), newValue.Replace("$", "$$"), options));
        }

        public static XPathNavigator SelectSingleNode(XmlDocument document, string xPath)
        {
            return SelectNode(document, xPath).CreateNavigator();
        }

        /// <summary>
        /// Finds, among the children of the selected node, the comment whose trimmed text is the
        /// given text.
        /// </summary>
        public static bool TryGetComment(XmlDocument document, string xPathToParent, string commentText, out XmlComment comment)
        {
            comment = SelectNode(document, xPathToParent).ChildNodes.OfType<XmlComment>().FirstOrDefault(child => HasText(child, commentText));
            return comment != null;
        }

        public static void UpdateAttribute(FileInfo file, string xPathToAttribute, string newValue)
        {
            Edit(file, xPathToAttribute, attribute => attribute.Value = newValue);
        }

        /// <summary>
        /// Sets every attribute the XPath (e.g. a union "a | b") selects; selecting none is no
        /// error, as the callers' paths leave out the attributes that already hold the value.
        /// </summary>
        public static void UpdateAttributes(FileInfo file, string xPathToAttributes, string newValue)
        {
            XmlDocument document = Load(file);
            foreach (XmlNode attribute in document.SelectNodes(xPathToAttributes))
            {
                attribute.Value = newValue;
            }
            document.Save(file.FullName);
        }

        public static void UpdateElementText(FileInfo file, string xPath, string newValue)
        {
            Edit(file, xPath, node => node.InnerText = newValue);
        }

        private static XmlDocument Load(FileInfo file)
        {
            XmlDocument document = new XmlDocument { PreserveWhitespace = true };
            document.Load(file.FullName);
            return document;
        }

        private static XmlNode SelectNode(XmlNode node, string xPath)
        {
            XmlNode selected = node.SelectSingleNode(xPath);
            if (selected == null)
            {
                throw new InvalidOperationException(string.Format("The XPath {0} selects no node.", xPath));
            }
            return selected;
        }

        private static void Edit(FileInfo file, string xPath, Action<XmlNode> edit)
        {
            XmlDocument document = Load(file);
            edit(SelectNode(document, xPath));
            document.Save(file.FullName);
        }

        private static XmlDocumentFragment CreateFragment(XmlDocument document, string xml)
        {
            XmlDocumentFragment fragment = document.CreateDocumentFragment();
            fragment.InnerXml = xml;
            return fragment;
        }

        private static bool HasText(XmlComment comment, string text)
        {
            return comment.Value.Trim() == text.Trim();
        }
    }
}
