using System.IO;
using Xunit;
namespace TrackIt.Deployment.Component.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void BackslashPathsResolve()
        {
            using (var folder = new TestFolder())
            {
                folder.Write(@"a\b.txt", "x");
                Assert.True(File.Exists(Path.Combine(folder.Root.FullName, @"a\b.txt")));
            }
        }
    }
}
