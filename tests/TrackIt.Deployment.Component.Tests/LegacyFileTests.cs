/*
 * Exercises two file-rewriting update commands against files written into a throwaway TestFolder.
 * SetDdfEntryCommand puts a key line into an INI-style .ddf section, and
 * FixTranslatTxtEntryCommand edits one row of a tab-separated translation table. Each test writes
 * the input file, runs Execute with a null first argument and the folder root as working
 * directory, then compares the whole file text. Any change to untouched lines, to line endings or
 * to where a line is inserted therefore fails the test.
 */
using System.Text;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ThurstonToCarina;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using TrackIt.Utility.Common;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class LegacyFileTests
    {
        private const string DdfFile = @"Track-It! Server\trackit.ddf";
        private const string TranslatFile = @"Track-It! Server\translat.txt";
        private const string Key = "Note: The results of this audit will not be available for viewing until a technician performs an audit merge.";

        /// <summary>
        /// Three cases, traced from the data. A TASKS section without STATUS gets the line after
        /// its last entry and before the blank line. An existing lowercase status entry is replaced
        /// in place under the upper-case name given. A file with no TASKS section gets one appended
        /// after the last non-blank line. Each output keeps the input's line ending, and the two
        /// null arguments come out as empty fields, giving STATUS=DDFIndex,False,,,0.
        /// </summary>
        [Theory]
        [InlineData("[TASKS]\r\nID=DDFIndex,True,,1,\r\n\r\n[USERS]\r\nNAME=,False,x,,\r\n",
                    "[TASKS]\r\nID=DDFIndex,True,,1,\r\nSTATUS=DDFIndex,False,,,0\r\n\r\n[USERS]\r\nNAME=,False,x,,\r\n")]
        [InlineData("[TASKS]\nID=DDFIndex,True,,1,\nstatus=,True,open,,\n[USERS]\nNAME=,False,x,,",
                    "[TASKS]\nID=DDFIndex,True,,1,\nSTATUS=DDFIndex,False,,,0\n[USERS]\nNAME=,False,x,,")]
        [InlineData("[USERS]\nNAME=,False,x,,\n\n",
                    "[USERS]\nNAME=,False,x,,\n[TASKS]\nSTATUS=DDFIndex,False,,,0\n\n")]
        public void SetDdfEntryAddsOrReplacesTasksStatus(string before, string after)
        {
            using (var folder = new TestFolder())
            {
                folder.Write(DdfFile, before);
                var command = new SetDdfEntryCommand(DeployableComponent.Server, UpdateExecutionContext.PrepareUpdate,
                    DdfFile, "TASKS", "STATUS", DDFType.DDFIndex, false, null, null, 0);

                Assert.True(command.Execute(null, ReleaseUpdateContext.Update, folder.Root));
                Assert.Equal(after, folder.Read(DdfFile));
            }
        }

        /// <summary>
        /// Only the de-DE cell of the row whose first column equals Key is touched. Quotes wrapping
        /// the whole value are removed, but quotes around just part of it stay. The Other row and
        /// the fr-FR cell keep their quotes.
        /// </summary>
        [Theory]
        [InlineData("\"Hinweis: Überprüfung\"", "Hinweis: Überprüfung")]
        [InlineData("Hinweis: \"Überprüfung\"", "Hinweis: \"Überprüfung\"")]
        public void FixTranslatTxtEntryStripsQuotesAroundWholeGermanValue(string germanBefore, string germanAfter)
        {
            using (var folder = new TestFolder())
            {
                const string table = "English\tde-DE\tfr-FR\r\nOther\t\"Andere\"\t\"Autre\"\r\n{0}\t{1}\t\"Remarque\"\r\n";
                // UTF-16 with a byte order mark: the rewritten file must keep that encoding.
                folder.Write(TranslatFile, string.Format(table, Key, germanBefore), Encoding.Unicode);

                Assert.True(new FixTranslatTxtEntryCommand().Execute(null, ReleaseUpdateContext.Update, folder.Root));
                Assert.Equal(string.Format(table, Key, germanAfter), folder.Read(TranslatFile));
            }
        }

        /// <summary>
        /// Execute still returns true when the Key row is absent, and the text must come back
        /// unchanged.
        /// </summary>
        [Fact]
        public void FixTranslatTxtEntryLeavesFileWithoutKeyUnchanged()
        {
            using (var folder = new TestFolder())
            {
                const string table = "English\tde-DE\nOther\t\"Andere\"\n";
                folder.Write(TranslatFile, table);

                Assert.True(new FixTranslatTxtEntryCommand().Execute(null, ReleaseUpdateContext.Update, folder.Root));
                Assert.Equal(table, folder.Read(TranslatFile));
            }
        }
    }
}
