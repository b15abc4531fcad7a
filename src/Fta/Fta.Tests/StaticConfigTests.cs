/*
 * Checks that two StaticConfig instances built with the same names give the same application id,
 * then deletes the Fta.Tests folder under common application data.
 */
using System;
using System.IO;
using Xunit;

namespace Fta.Tests
{
    public class StaticConfigTests
    {
        [Fact]
        public void ApplicationIdIsKeptFromOneStartToTheNext()
        {
            var first = new StaticConfig<FtaConfig>("FileTransferAgent", "Fta.Tests").Config.ApplicationId;

            Assert.Equal(first, new StaticConfig<FtaConfig>("FileTransferAgent", "Fta.Tests").Config.ApplicationId);
            Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fta.Tests"), true);
        }
    }
}
