using CityWorksAPI.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorleRio;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Http;

namespace CityWorksAPI {
    /// <summary>
    /// The web application: registers the Web API route and holds the AMS server's token, the log
    /// and the calls to that server that the controllers share.
    /// </summary>
    public class WebApiApplication : System.Web.HttpApplication {
        public static MessLog messLog = new MessLog("CityWorksAPI.log");
        public static string Token;

        protected void Application_Start() {
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}"));
        }

        #region CheckAuthorization
        /// <summary>
        /// Signs in to the AMS server when no token is held yet; the sign-in's Status and Message
        /// go into res. Returns whether a token is held.
        /// </summary>
        public static bool CheckAuthorization(APIResponse res) {
            if (string.IsNullOrEmpty(Token)) {
                JObject login = new JObject();
                login["LoginName"] = ConfigurationManager.AppSettings["LoginName"];
                login["Password"] = ConfigurationManager.AppSettings["Password"];
                APIResponse resAuth = PerformGet("General/Authentication/Authenticate?data=" + HttpUtility.UrlEncode(login.ToString(Formatting.None)), false);
                res.Status = resAuth.Status;
                res.Message = resAuth.Message;
                if (resAuth.Status == 0) {
                    Token = (string)resAuth.Value["Token"];
                }
            }
            return !string.IsNullOrEmpty(Token);
        }
        #endregion

        #region BuildJSON
        /// <summary>
        /// One JSON object with each Name as a property holding its Value.
        /// </summary>
        public static string BuildJSON(NameValue[] data) {
            JObject obj = new JObject();
            foreach (NameValue nv in data) {
                obj[nv.Name] = nv.Value;
            }
            return obj.ToString(Formatting.None);
        }
        #endregion

        #region PerformGet
        /// <summary>
        /// GET of AMSUrl + URL; an unreachable server throws.
        /// </summary>
        public static APIResponse PerformGet(string URL, bool logReply) {
            using (WebClient client = new WebClient()) {
                client.Encoding = Encoding.UTF8;
                string reply = client.DownloadString(ConfigurationManager.AppSettings["AMSUrl"] + URL);
                if (logReply) {
                    messLog.Flush("PerformGet() Reply: {0}", reply);
                }
                return JsonConvert.DeserializeObject<APIResponse>(reply);
            }
        }
        #endregion
    }
}
