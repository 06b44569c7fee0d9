using CityWorksAPI;
using CityWorksAPI.Controllers;
using CityWorksAPI.Models;
using Stubs;
using System;
using System.Configuration;
using System.Threading;
using System.Web.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CityWorksAPI.Tests {
    public class SRCreateTests : IDisposable {
        private AmsServer server;

        // Outside a web host Mono's HttpUtility would read its encoder from the web configuration,
        // which then hides App.config's appSettings from ConfigurationManager.
        static SRCreateTests() {
            HttpEncoder.Current = new HttpEncoder();
        }

        private SRResponse Post(string Password, NameValue[] data) {
            // Clears the shared token so each test signs in again; a token left by an earlier test
            // came from a stopped server, and the new server would not know it.
            WebApiApplication.Token = null;
            // A null password starts no server, so the call finds nothing listening.
            if (Password != null) {
                server = new AmsServer(ConfigurationManager.AppSettings["AMSUrl"], "apiuser", Password);
                // Serve blocks in GetContext, and a background thread lets the test process end
                // even if Stop is never reached.
                new Thread(server.Serve) { IsBackground = true }.Start();
            }
            return new SRCreateController().CreateSR(data);
        }

        public void Dispose() {
            if (server != null) { server.Stop(); }
        }

        [Fact]
        public void CreateSR_AnswersCreatedRequest() {
            SRResponse res = Post("apipass", new[] {
                new NameValue { Name = "ProblemSid", Value = "5" },
                new NameValue { Name = "Description", Value = "Pothole & cracks = 2" } });
            Assert.Equal(0, res.Status);
            Assert.Single(res.ServiceRequests);
            // RequestId is 1 because each test starts a new server whose request list is empty.
            Assert.Equal(1, res.ServiceRequests[0].RequestId);
            Assert.Equal(5, res.ServiceRequests[0].ProblemSid);
            // The '&' and '=' come back intact only if the posted data was URL-encoded on its way
            // to the server.
            Assert.Equal("Pothole & cracks = 2", res.ServiceRequests[0].Description);
        }

        #region error paths
        [Fact]
        public void NullBody_AnswersMinus4() {
            SRResponse res = Post("apipass", null);
            Assert.Equal(-4, res.Status);
            // Sign-in succeeds here, so the null body is the failure the test expects CreateSR to
            // report.
            Assert.Equal("CreateSR() [FromBody] data is null", res.Message);
        }

        [Fact]
        public void SignInRefused_AnswersServerStatus_EvenForNullBody() {
            SRResponse res = Post("otherpass", null);
            // The refused sign-in's status 2 is answered even though the body is null, so sign-in
            // is checked before the body.
            Assert.Equal(2, res.Status);
            Assert.False(string.IsNullOrEmpty(res.Message));
            // A refused sign-in leaves no token held, and the next call will try to sign in again.
            Assert.Null(WebApiApplication.Token);
        }

        [Fact]
        public void NoServer_AnswersMinus3() {
            SRResponse res = Post(null, new[] { new NameValue { Name = "ProblemSid", Value = "5" } });
            // With nothing listening, the GET to the server throws, and the test expects -3 for
            // that failure.
            Assert.Equal(-3, res.Status);
        }

        [Fact]
        public void NoProblemSid_AnswersServerStatus1() {
            SRResponse res = Post("apipass", new[] { new NameValue { Name = "Description", Value = "Pothole" } });
            Assert.Equal(1, res.Status);
            Assert.Equal("ProblemSid is required", res.Message);
            Assert.Null(res.ServiceRequests);
        }
        #endregion
    }
}
