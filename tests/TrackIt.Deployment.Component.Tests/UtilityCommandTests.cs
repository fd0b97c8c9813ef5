/*
 * Exercises the generic update commands one at a time against files in a TestFolder, plus the
 * directive-file walk and a registry move under HKEY_CURRENT_USER. The file commands are built for
 * the Server component in the PrepareUpdate stage. They run through Execute with the Update
 * context and the folder root as working directory. Results are compared as exact text or bytes,
 * so encoding, byte order marks and line endings are part of what is tested.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using TrackIt.Deployment.Common;
using TrackIt.Deployment.Component.ReleaseUpdaters.ZeusToHercules;
using TrackIt.Deployment.Component.UtilityUpdateCommands;
using Xunit;

namespace TrackIt.Deployment.Component.Tests
{
    public class UtilityCommandTests
    {
        private const DeployableComponent Component = DeployableComponent.Server;
        private const UpdateExecutionContext Prepare = UpdateExecutionContext.PrepareUpdate;

        [Fact]
        public void IniCommandsMatchNamesIgnoringCaseAndKeepOtherLines()
        {
            using (var folder = new TestFolder())
            {
                folder.Write("app.ini", "; comment café\r\n[General]\r\nName=old\r\nOther = kept\r\n\r\n[Web]\r\nUrl=http://x\r\nGone=1\r\n");

                // Section and key names match regardless of case, so general/NAME finds Name under
                // [General]. The key keeps its original spelling when the value changes to new.
                Assert.True(new UpdateIniValueCommand(Component, Prepare, "app.ini", "general", "NAME", "new").Execute(null, ReleaseUpdateContext.Update, folder.Root));
                // Adding a key that already exists, even spelled other, leaves Other = kept
                // untouched; the value ignored is never written.
                Assert.True(new AddIniValueCommand(Component, Prepare, "app.ini", "GENERAL", "other", "ignored").Execute(null, ReleaseUpdateContext.Update, folder.Root));
                // A new key in an existing section goes after its last entry and before the blank
                // line that separates sections.
                Assert.True(new AddIniValueCommand(Component, Prepare, "app.ini", "General", "Added", "1").Execute(null, ReleaseUpdateContext.Update, folder.Root));
                // A missing section is appended at the end of the file together with its key.
                Assert.True(new AddIniValueCommand(Component, Prepare, "app.ini", "New", "Key", "v").Execute(null, ReleaseUpdateContext.Update, folder.Root));
                // Writing a section replaces its whole body: Gone=1 disappears, Url changes and
                // Port is added. The header keeps its spelling, [Web].
                Assert.True(new WriteIniSectionCommand(Component, Prepare, "app.ini", "WEB", new StringCollection { "Url=http://y", "Port=80" }).Execute(null, ReleaseUpdateContext.Update, folder.Root));

                // Compared as raw bytes: the file must stay UTF-8 without a byte order mark and
                // keep the comment line with its accented character. It must also keep CRLF on
                // every line, including the added ones.
                Assert.Equal(Encoding.UTF8.GetBytes("; comment café\r\n[General]\r\nName=new\r\nOther = kept\r\nAdded=1\r\n\r\n[Web]\r\nUrl=http://y\r\nPort=80\r\n[New]\r\nKey=v\r\n"),
                    File.ReadAllBytes(folder.PathOf("app.ini")));
            }
        }

        [Fact]
        public void StringReplaceReplacesLiteralTextIgnoringCaseAndKeepsUtf16()
        {
            using (var folder = new TestFolder())
            {
                folder.Write(@"conf\a.xml", @"<p v='C:\OLD.DIR\a' w='C:\oldXdir' />", Encoding.Unicode);

                // The search text is literal, so its dot matches only a dot. C:\OLD.DIR matches
                // under IgnoreCase, but C:\oldXdir does not. $1 in the replacement is written as
                // plain text rather than as a group reference.
                Assert.True(new StringReplaceCommand(Component, Prepare, @"conf\a.xml", @"c:\old.dir", @"D:\new$1", RegexOptions.IgnoreCase)
                    .Execute(null, ReleaseUpdateContext.Update, folder.Root));

                byte[] bytes = File.ReadAllBytes(folder.PathOf(@"conf\a.xml"));
                // The UTF-16 little-endian byte order mark FF FE must still open the file.
                Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
                Assert.Equal(@"<p v='D:\new$1\a' w='C:\oldXdir' />", Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2));
            }
        }

        [Fact]
        public void PatternReplaceReplacesMatchesWithTheGivenOptionsAdded()
        {
            using (var folder = new TestFolder())
            {
                folder.Write(@"conf\a.cfg", "VERSION=7 version=8");

                // The regex is built without options, so VERSION=7 matches only because the
                // command adds IgnoreCase. Here $1 is a real group reference, giving 7.0 and 8.0.
                Assert.True(new PatternReplaceCommand(Component, Prepare, "conf", "*.cfg", SearchOption.TopDirectoryOnly, new Regex(@"version=(\d+)"), "version=$1.0", RegexOptions.IgnoreCase)
                    .Execute(null, ReleaseUpdateContext.Update, folder.Root));

                Assert.Equal("version=7.0 version=8.0", folder.Read(@"conf\a.cfg"));
            }
        }

        [Fact]
        public void RecurseRootRunsDirectivesAndKeepsAMoveWithoutDestination()
        {
            using (var folder = new TestFolder())
            {
                folder.Write(@"bin\Old.dll", "x");
                folder.Write(@"bin\Old.dll.DeleteFile", "");
                File.SetAttributes(folder.Write(@"obsolete\sub\ro.txt", "x").FullName, FileAttributes.ReadOnly);
                folder.Write(@"obsolete.DeleteDirectory", "");
                folder.Write(@"bin\Moved.dll", "moved");
                folder.Write(@"bin\Moved.dll.MoveFile", "# moved\nDestination = lib\\Moved.dll\n");
                folder.Dir("lib");
                folder.Write(@"bin\Stay.dll", "x");
                folder.Write(@"bin\Stay.dll.MoveFile", "# no destination\n");

                // Traced from the fixtures: a .DeleteFile marker removes the named file and
                // itself. A .DeleteDirectory marker removes the folder even with a read-only file
                // inside. A .MoveFile marker with a Destination line moves the file to root\lib
                // and is removed. A marker holding only a comment line leaves both the file and
                // the marker in place.
                ComponentDeploymentDirective.RecurseRoot(folder.Root);

                Assert.False(folder.Exists(@"bin\Old.dll"));
                Assert.False(folder.Exists(@"bin\Old.dll.DeleteFile"));
                Assert.False(folder.Exists("obsolete"));
                Assert.False(folder.Exists("obsolete.DeleteDirectory"));
                Assert.False(folder.Exists(@"bin\Moved.dll"));
                Assert.Equal("moved", folder.Read(@"lib\Moved.dll"));
                Assert.False(folder.Exists(@"bin\Moved.dll.MoveFile"));
                Assert.True(folder.Exists(@"bin\Stay.dll"));
                Assert.True(folder.Exists(@"bin\Stay.dll.MoveFile"));
            }
        }

        [Fact]
        public void MoveRegistryKeyMovesValuesWithTheirKindAndSubkeysAndCountsAMissingKeyAsDone()
        {
            // A unique key name under Software keeps runs apart, and the finally block removes it
            // whether or not the test passes.
            string name = @"Software\tidc-" + Guid.NewGuid().ToString("N");
            try
            {
                using (RegistryKey source = Registry.CurrentUser.CreateSubKey(name + @"\Old"))
                using (RegistryKey sub = source.CreateSubKey("Sub"))
                {
                    source.SetValue("Path", @"C:\x");
                    // ExpandString is set so the test can check that the move keeps the value kind
                    // and does not expand %HOME%.
                    source.SetValue("Home", @"%HOME%\x", RegistryValueKind.ExpandString);
                    sub.SetValue("Count", 3);
                }

                var command = new MoveTrackIt10RegistryKeyCommand(Component, UpdateExecutionContext.CommitUpdate, Registry.CurrentUser, name + @"\Old", Registry.CurrentUser, name + @"\New");
                Assert.True(command.Execute(null, ReleaseUpdateContext.Update, null));

                Assert.Null(Registry.CurrentUser.OpenSubKey(name + @"\Old"));
                using (RegistryKey destination = Registry.CurrentUser.OpenSubKey(name + @"\New"))
                using (RegistryKey sub = destination.OpenSubKey("Sub"))
                {
                    Assert.Equal(@"C:\x", destination.GetValue("Path"));
                    Assert.Equal(RegistryValueKind.ExpandString, destination.GetValueKind("Home"));
                    Assert.Equal(@"%HOME%\x", destination.GetValue("Home", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
                    Assert.Equal(3, sub.GetValue("Count"));
                }

                // The source key is gone now, and a second run must still report success.
                Assert.True(command.Execute(null, ReleaseUpdateContext.Update, null));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(name, false);
            }
        }
    }
}
