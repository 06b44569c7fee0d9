// Stand-in for the AMS server, which can't be had here: the two calls the program makes, kept in memory.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;

namespace Stubs {
    /// <summary>
    /// Answers General/Authentication/Authenticate and AMS/ServiceRequest/create with
    /// {"Status", "Message", "Value"} JSON.
    /// </summary>
    public class AmsServer {
        private HttpListener listener = new HttpListener();
        private string loginName;
        private string password;
        private HashSet<string> tokens = new HashSet<string>();
        private List<JObject> requests = new List<JObject>();

        public AmsServer(string Prefix, string LoginName, string Password) {
            loginName = LoginName;
            password = Password;
            listener.Prefixes.Add(Prefix);
            listener.Start();
        }

        /// <summary>
        /// Answers requests one at a time until Stop.
        /// </summary>
        public void Serve() {
            while (listener.IsListening) {
                HttpListenerContext ctx;
                try {
                    ctx = listener.GetContext();
                } catch {
                    return;
                }
                NameValueCollection query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
                JObject reply = Answer(ctx.Request.Url.AbsolutePath, query["data"], query["token"]);
                byte[] body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Stop() {
            listener.Close();
        }

        private JObject Answer(string path, string data, string token) {
            JObject value;
            try {
                value = JObject.Parse(data ?? "{}");
            } catch (JsonException excp) {
                return Reply(1, excp.Message, null);
            }
            if (path.EndsWith("/General/Authentication/Authenticate")) {
                if ((string)value["LoginName"] != loginName || (string)value["Password"] != password) {
                    return Reply(2, "Invalid login name or password", null);
                }
                string newToken = Guid.NewGuid().ToString("N");
                tokens.Add(newToken);
                return Reply(0, string.Empty, new JObject(new JProperty("Token", newToken)));
            }
            if (path.EndsWith("/AMS/ServiceRequest/create")) {
                if (token == null || !tokens.Contains(token)) {
                    return Reply(2, "Unknown token", null);
                }
                if (value["ProblemSid"] == null) {
                    return Reply(1, "ProblemSid is required", null);
                }
                requests.Add(value);
                value["RequestId"] = requests.Count;
                return Reply(0, string.Empty, value);
            }
            return Reply(1, "Unknown call " + path, null);
        }

        private static JObject Reply(int Status, string Message, JToken Value) {
            return new JObject(new JProperty("Status", Status), new JProperty("Message", Message), new JProperty("Value", Value));
        }

        /// <summary>
        /// Arguments: prefix, login name, password; the defaults match src/CityWorksAPI/Web.config.
        /// </summary>
        static void Main(string[] args) {
            AmsServer server = new AmsServer(args.Length > 0 ? args[0] : "http://127.0.0.1:8081/Services/",
                args.Length > 1 ? args[1] : "apiuser", args.Length > 2 ? args[2] : "apipass");
            Console.WriteLine("AMS stand-in listening");
            server.Serve();
        }
    }
}
