using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ApmServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ApmDataCollection.Tests
{
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            // Port 0 lets the OS pick a free port, and the probe is stopped at once so the server
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The default data id is kept, so the server accepts a post only when its X-Data-Id
            // header equals that default.
            Server = new ApmCollectionServer(port);
            Server.Start();
            // This is set for the whole process. Requests that honour it reach the server, which
            // checks only the method, the path and the data id header, not the host.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }

        public ApmCollectionServer Server { get; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("Registry and APM server")]
    public class RegistryAndServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("Registry and APM server")]
    public class ReportingTests
    {
        private readonly ApmCollectionServer _server;
        private readonly ApmDataCreator _creator = new ApmDataCreator("app-key", "session-1");
        private readonly IApmDataCollection _apm;

        public ReportingTests(ServerFixture fixture)
        {
            _server = fixture.Server;
            _apm = new ApmDataCollection(_creator, new ApmDataReporter(true));
        }

        /// <summary>
        /// NoInlining keeps Thrown as its own frame, so its name appears in the reported stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Exception Thrown()
        {
            try { throw new InvalidOperationException("broken"); } catch (InvalidOperationException e) { return e; }
        }

        private JObject Received(string category, string type3, int priority)
        {
            // The record may arrive after the report call has returned, so the test waits up to
            // ten seconds for it.
            Assert.True(_server.Records.TryTake(out var record, TimeSpan.FromSeconds(10)), "no record arrived");
            Assert.Equal((category, type3, priority), ((string)record["class"], (string)record["category3"], (int)record["priority"]));
            Assert.Equal(("app-key", "session-1", "windows"), ((string)record["appkey"], (string)record["sid"], (string)record["os_type"]));
            return record;
        }

        [Fact]
        public void ReportCrashDeliversACrashRecord()
        {
            _apm.ReportCrash(Thrown());

            Assert.Contains("ReportingTests.Thrown", (string)Received("unknown_exception", "crash", 1000)["stacktrace"]);
        }

        [Fact]
        public void ReportErrorDeliversAKnownError()
        {
            _apm.ReportError(Thrown(), "disk");

            Assert.Contains("ReportingTests.Thrown", (string)Received("known_error", "disk", 500)["stacktrace"]);
        }

        [Fact]
        public void ReportExceptionDeliversAnUnknownException()
        {
            _apm.ReportException(Thrown(), "parse");

            Assert.Contains("ReportingTests.Thrown", (string)Received("unknown_exception", "parse", 500)["stacktrace"]);
        }

        [Fact]
        public void ReportPerformanceDeliversTheValue()
        {
            _apm.ReportPerformance(new StartupTime(), 42.5, "launch", "op-7");

            var record = Received("performance", "launch", 100);
            Assert.Equal(("startup_time", 42.5, "op-7"), ((string)record["category5"], (double)record["value"], (string)record["operation_id"]));
        }

        [Fact]
        public async Task ReportDataAsyncIsTrueOnlyWhenTheServerAccepts()
        {
            var reporter = new ApmDataReporter(true);
            var data = _creator.CreatePerformanceData("startup_time", 1);
            Assert.True(await reporter.ReportDataAsync(data));
            // CreatePerformanceData without a type3 is expected to yield an empty category3.
            Received("performance", "", 100);

            // A record without an appkey makes the server answer 422 and store none of the posted
            // records, so the queue stays empty whether or not the reporter sends it.
            data.AppKey = null;
            Assert.False(await reporter.ReportDataAsync(data));
            Assert.Empty(_server.Records);
        }

        [Fact]
        public async Task ReportDataAsyncSendsNothingWhenUserExperienceIsDisabled()
        {
            UserExperience.Disable();
            try
            {
                Assert.False(await new ApmDataReporter(true).ReportDataAsync(_creator.CreatePerformanceData("startup_time", 1)));
            }
            finally
            {
                UserExperience.Restore();
            }
            // Waits a second after restoring, so that a late post would still be caught.
            Assert.False(_server.Records.TryTake(out _, TimeSpan.FromSeconds(1)));
        }

        private class StartupTime : IPerformanceType
        {
            public string ToCategoryString()
            {
                return "startup_time";
            }
        }
    }
}
