/*
 * Tests the commands that edit XML configuration files by running them against a small sample
 * document. Each test writes that document into a fresh TestFolder, runs one or more commands
 * through Execute with the Update context and the folder root, and then reloads the file from
 * disk. It checks the result with XPath queries or an exact text comparison. Commands take the
 * same relative file path that Select and folder.Read use, and the tests also assert the boolean
 * that Execute returns.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class XmlCommandTests
    {
        private const string ConfigFile = @"Track-It! Services\ConfigurationData\Test.xml";
        /// <summary>
        /// XPath of the Mail section, which most tests extend with a child step such as /server or
        /// /query.
        /// </summary>
        private const string Mail = "/configuration/rampComponent/section[@name='Mail']";
        /// <summary>
        /// The exact text matters: one test compares the whole file after an edit, so commands must
        /// keep the comment, indentation and blank line. It also holds the only comment in the
        /// document, so deleting it leaves no comments at all.
        /// </summary>
        private const string Config =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<configuration>\n" +
            "  <rampComponent>\n" +
            "    <section name=\"Mail\">\n" +
            "      <!-- Mail settings -->\n" +
            "      <server port=\"25\" />\n" +
            "      <query>vTable$Open where status = 'Open' group by</query>\n" +
            "    </section>\n" +
            "\n" +
            "    <section name=\"Other\" />\n" +
            "  </rampComponent>\n" +
            "</configuration>";

        /// <summary>
        /// Each test gets its own folder with an unedited copy of Config and disposes it through
        /// using.
        /// </summary>
        private static TestFolder NewFolder()
        {
            var folder = new TestFolder();
            folder.Write(ConfigFile, Config);
            return folder;
        }

        private static bool Run(TestFolder folder, ComponentUpdateCommand command)
        {
            // The first argument is passed as null, and every command in these tests runs in the
            // Update context.
            return command.Execute(null, ReleaseUpdateContext.Update, folder.Root);
        }

        private static XmlNodeList Select(TestFolder folder, string xPath, string file = ConfigFile)
        {
            var document = new XmlDocument();
            // Reads the file from disk on each call, so assertions see what the command wrote and
            // not a document it still holds in memory.
            document.Load(folder.PathOf(file));
            return document.SelectNodes(xPath);
        }

        [Fact]
        public void UpdateAttributeSetsTheValueOnlyAndFailsOnAMissingPath()
        {
            using (var folder = NewFolder())
            {
                Assert.True(Run(folder, new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/server/@port", "587")));
                // The full-text comparison shows that only the attribute value changed and the
                // rest of the formatting stayed byte for byte the same.
                Assert.Equal(Config.Replace("\"25\"", "\"587\""), folder.Read(ConfigFile));

                // A path that matches nothing makes Execute return false, and the next assertion
                // shows the file is left as it was.
                Assert.False(Run(folder, new UpdateAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/client/@port", "1")));
                Assert.Equal(Config.Replace("\"25\"", "\"587\""), folder.Read(ConfigFile));
            }
        }

        [Fact]
        public void AppendChildRunTwiceAddsTheChildOnce()
        {
            using (var folder = NewFolder())
            {
                // Running the same command twice must still leave exactly one timeout element, and
                // the second run must still report success.
                var command = new AppendChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail, Mail + "/timeout", "<timeout unit=\"s\">30</timeout>");
                Assert.True(Run(folder, command));
                Assert.True(Run(folder, command));
                Assert.Equal("30", Select(folder, Mail + "/timeout[@unit='s']").Cast<XmlNode>().Single().InnerText);
            }
        }

        /// <summary>
        /// Section's first element child is server, since the comment is not matched by *. So
        /// Before puts marker at *[1], After puts it at *[2], and AsChild puts it inside server.
        /// </summary>
        [Theory]
        [InlineData(XmlUtility.InsertPositonType.AsChild, "/server/marker")]
        [InlineData(XmlUtility.InsertPositonType.Before, "/*[1][self::marker]")]
        [InlineData(XmlUtility.InsertPositonType.After, "/*[2][self::marker]")]
        public void InsertChildPlacesTheFragmentAtItsPosition(XmlUtility.InsertPositonType position, string expectedPath)
        {
            using (var folder = NewFolder())
            {
                Assert.True(Run(folder, new InsertChildCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail, Mail + "//marker", Mail + "/server", "<marker />", position)));
                Assert.Equal(1, Select(folder, Mail + expectedPath).Count);
            }
        }

        [Fact]
        public void DeleteNodeRemovesTheNode()
        {
            using (var folder = NewFolder())
            {
                Assert.True(Run(folder, new DeleteNodeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/server")));
                Assert.Equal(0, Select(folder, Mail + "/server").Count);
                // Only the matched node is removed, and its sibling query remains.
                Assert.Equal(1, Select(folder, Mail + "/query").Count);
            }
        }

        [Fact]
        public void CreateCommentInsertsACommentAndDeleteCommentRemovesItByTrimmedText()
        {
            using (var folder = NewFolder())
            {
                Assert.True(Run(folder, new CreateCommentCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/query", "Query note")));
                // The new comment must sit immediately before query, with no other element between
                // them.
                Assert.Equal(1, Select(folder, Mail + "/comment()[.='Query note']/following-sibling::*[1][self::query]").Count);

                // The stored text of the original comment has spaces around "Mail settings", so
                // this call matches it only after trimming.
                Assert.True(Run(folder, new DeleteCommentCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, "Query note")));
                Assert.True(Run(folder, new DeleteCommentCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, "Mail settings")));
                // A repeated delete still returns true when no matching comment is left.
                Assert.True(Run(folder, new DeleteCommentCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, "Mail settings")));
                Assert.Equal(0, Select(folder, "//comment()").Count);
            }
        }

        [Fact]
        public void RenameElementRenamesTheElementAndSkipsARunAfterTheRename()
        {
            using (var folder = NewFolder())
            {
                var command = new RenameElementCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/server", "smtpServer");
                Assert.True(Run(folder, command));
                Assert.Equal(1, Select(folder, Mail + "/smtpServer[@port='25']").Count);
                Assert.Equal(0, Select(folder, Mail + "/server").Count);

                // A second run after the rename reports success, although no server element
                // remains to match.
                Assert.True(Run(folder, command));
            }
        }

        [Fact]
        public void MoveNodeMovesTheNodeToTheOtherFile()
        {
            using (var folder = NewFolder())
            {
                const string otherFile = @"Track-It! Services\ConfigurationData\Other.xml";
                folder.Write(otherFile, "<configuration><rampComponent><section name=\"Target\" /></rampComponent></configuration>");
                // The node is taken from Test.xml and placed under the Target section of
                // Other.xml, and both files are saved.
                Assert.True(Run(folder, new MoveNodeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/server", otherFile, "/configuration/rampComponent/section[@name='Target']")));
                Assert.Equal(0, Select(folder, Mail + "/server").Count);
                // The moved element keeps its port attribute in the destination file.
                Assert.Equal(1, Select(folder, "/configuration/rampComponent/section[@name='Target']/server[@port='25']", otherFile).Count);
            }
        }

        [Fact]
        public void ElementTextCommandsReplacePartOrAllOfTheText()
        {
            using (var folder = NewFolder())
            {
                // The search text is in upper case while the stored query is mixed case, so a
                // match relies on the IgnoreCase option.
                Assert.True(Run(folder, new ReplaceInElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/query", "VTABLE$OPEN WHERE STATUS = 'OPEN' GROUP BY", "vTable$Open group by", RegexOptions.IgnoreCase)));
                Assert.Equal("vTable$Open group by", Select(folder, Mail + "/query")[0].InnerText);

                // Replaces the whole text of the element, unlike the partial replacement above.
                Assert.True(Run(folder, new UpdateElementTextCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/query", "select 1")));
                Assert.Equal("select 1", Select(folder, Mail + "/query")[0].InnerText);
            }
        }

        [Fact]
        public void AppendChildElementAndAddAttributeAddTheirNodes()
        {
            using (var folder = NewFolder())
            {
                Assert.True(Run(folder, new AppendChildElementCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail, "retries", "3")));
                Assert.True(Run(folder, new AddAttributeCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate, ConfigFile, Mail + "/server", "secure", "true")));
                // The new element must be the last child of Mail and hold the text 3.
                Assert.Equal(1, Select(folder, Mail + "/*[last()][self::retries][.='3']").Count);
                // Adding secure keeps the existing port attribute on the same element.
                Assert.Equal(1, Select(folder, Mail + "/server[@port='25'][@secure='true']").Count);
            }
        }
    }
}
