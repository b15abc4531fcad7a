/*
 * End-to-end tests of the file transfer agent: each test starts a real agent, reads what it
 * published from the file named by the application id under the temp bonjour folder, and plays the
 * Xsquare side with a local JobNotificationService server that queues every notification it
 * receives. Client URLs are read from that published record, so every client call depends on it
 * being there. The test class is also a licence manager that always reports a valid licence. xUnit
 * builds a fresh instance, temp folder and server for each test and disposes them afterwards.
 */
using Fta.Core;
using Fta.JobProcessors;
using Fta.ServiceProtocol;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Xunit;

namespace Fta.Tests
{
    public class FileTransferAgentTests : ILicenseManager, IDisposable
    {
        /// <summary>
        /// Listens on a free port under the JobNotificationService path, with the invariant culture
        /// on its request threads; the authority of its base address (host and port) is what the
        /// tests register as Xsquare host, matching the URL NotificationSender builds from a host.
        /// </summary>
        private readonly Server<JobNotificationService> _xsquare = Server<JobNotificationService>.CreateServer(new JobNotificationService(), CultureInfo.InvariantCulture);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _sessionId = Guid.NewGuid().ToString();
        private readonly string _applicationId = Guid.NewGuid().ToString();
        private readonly string _xsquareHost;
        /// <summary>
        /// Set by the agent's callback with the last request it received, so the first test can
        /// check that a SubmitJob call reached it.
        /// </summary>
        private Message _jobMessage;

        public FileTransferAgentTests()
        {
            // Sources go in the in subfolder, and jobs copy into the folder itself, so the copy of
            // clip.mxf lands beside the source, not over it.
            Directory.CreateDirectory(Path.Combine(_folder, "in"));
            _xsquare.Start();
            _xsquareHost = _xsquare.BaseAddresses.First().Authority;
        }

        public bool LicenseValidity()
        {
            return true;
        }

        public void Dispose()
        {
            _xsquare.Stop();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SubmittedJobIsTransferredAndNotifiedToTheXsquareThatBonjourShowsTheAgentTo()
        {
            var source = CreateSource(100000);
            var agent = StartAgent(this);
            Assert.Equal("True", Published("license"));

            SetXsquareHost(_sessionId, _xsquareHost);
            Assert.Equal(_xsquareHost, Published("xsquareHost"));
            SubmitJob(source);

            Assert.Equal(JobState.Completed, LastNotification().State);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(_folder, "clip.mxf")));
            Assert.EndsWith("SubmitJob", _jobMessage.Headers.Action);
            agent.Stop();
            // Stopping the agent must remove its published record.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "bonjour", _applicationId)));
        }

        [Fact]
        public void JobsAreRefusedWithoutRegisteredXsquareOrValidLicense()
        {
            var agent = StartAgent(this);
            Assert.ThrowsAny<FaultException>(() => SetXsquareHost("another session", _xsquareHost));
            Assert.Contains("disabled", Assert.ThrowsAny<FaultException>(() => SubmitJob(_folder)).Message);
            // An empty host name counts as no host, so jobs stay disabled.
            SetXsquareHost(_sessionId, "");
            Assert.Contains("disabled", Assert.ThrowsAny<FaultException>(() => SubmitJob(_folder)).Message);
            agent.Stop();

            // Both managers must report an invalid licence: the published flag reads False, and
            // the fault names the licence even though a host is registered.
            foreach (var license in new ILicenseManager[] { new FtaLicenseManager(), new NoLicenseManager() })
            {
                agent = StartAgent(license);
                SetXsquareHost(_sessionId, _xsquareHost);
                Assert.Equal("False", Published("license"));
                Assert.Contains("license", Assert.ThrowsAny<FaultException>(() => SubmitJob(_folder)).Message);
                agent.Stop();
            }
        }

        [Fact]
        public void MissingSourceFailsAndStopCancelsRunningTransfer()
        {
            var agent = StartAgent(this);
            SetXsquareHost(_sessionId, _xsquareHost);
            SubmitJob(Path.Combine(_folder, "missing.mxf"));
            var failed = LastNotification();
            Assert.Equal(JobState.Failed, failed.State);
            Assert.Contains("missing.mxf", failed.Error);

            SubmitJob(CreateSource(2000000));
            // The first notification carries progress 0 from the job start, so this waits for a
            // real chunk. For example, 65536 of 2,000,000 bytes gives 3 percent, so the transfer
            // is underway when the agent stops.
            while (NextNotification().Progress == 0)
            {
            }
            agent.Stop();

            Assert.Equal(JobState.Cancelled, LastNotification().State);
            // The partial copy shows that the transfer was interrupted and did not finish.
            Assert.True(new FileInfo(Path.Combine(_folder, "clip.mxf")).Length < 2000000);
        }

        private FileTransferAgent StartAgent(ILicenseManager license)
        {
            var agent = new FileTransferAgent(_sessionId, _applicationId, new JobProcessorFactory(), license, (sender, message) => _jobMessage = message);
            agent.Start();
            return agent;
        }

        private string CreateSource(int length)
        {
            var source = Path.Combine(_folder, "in", "clip.mxf");
            File.WriteAllBytes(source, new byte[length]);
            return source;
        }

        private string Published(string key)
        {
            // Returns the value of the single key=value line, so license=True gives True; Single
            // throws if the key is missing or repeated.
            return File.ReadAllLines(Path.Combine(Path.GetTempPath(), "bonjour", _applicationId)).Single(line => line.StartsWith(key + "=")).Substring(key.Length + 1);
        }

        private void SetXsquareHost(string sessionId, string hostName)
        {
            Client<IFtaConfigService>("configUrl").SetXsquareHost(sessionId, hostName);
        }

        private void SubmitJob(string source)
        {
            Client<IFtaJobService>("jobUrl").SubmitJob(new TransferJob { JobId = Path.GetFileName(source), Source = source, Destination = _folder });
        }

        private T Client<T>(string urlKey)
        {
            return ChannelFactory<T>.CreateChannel(new BasicHttpBinding(), new EndpointAddress(Published(urlKey)));
        }

        private JobNotification NextNotification()
        {
            // Waits up to 10 seconds and fails the test if no notification arrives.
            Assert.True(_xsquare.Service.Notifications.TryTake(out var notification, 10000));
            return notification;
        }

        private JobNotification LastNotification()
        {
            JobNotification notification;
            // Skips Running notifications and returns the first one with a final state.
            while ((notification = NextNotification()).State == JobState.Running)
            {
            }
            return notification;
        }
    }
}
