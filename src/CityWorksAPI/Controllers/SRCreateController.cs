/*
 * Creates a service request by turning posted name/value pairs into JSON and sending it, with the
 * session token, as a GET to the AMS ServiceRequest create endpoint. The reply is then wrapped in
 * an SRResponse. Authorization is checked before any input is read.
 */
using CityWorksAPI.Models;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace CityWorksAPI.Controllers {
    public class SRCreateController : ApiController {
        #region CreateSR
        [HttpPost]
        public SRResponse CreateSR([FromBody] NameValue[] data) {

            SRResponse apiRes = new SRResponse();

            // Status starts at -1 and is overwritten on every return path below.
            apiRes.Status = -1;
            apiRes.Message = string.Empty;

            try {
                APIResponse resAuth = new APIResponse();
                if (!WebApiApplication.CheckAuthorization(resAuth)) {
                    apiRes.Status = resAuth.Status;
                    apiRes.Message = resAuth.Message;
                    return apiRes;
                }


                // A missing or unbindable body yields -4, which keeps it apart from the -3 used
                // for exceptions.
                if (data == null) {
                    apiRes.Status = -4;
                    apiRes.Message = "CreateSR() [FromBody] data is null";
                    return apiRes;
                }
                string dataJS = WebApiApplication.BuildJSON(data);

                WebApiApplication.messLog.Flush("CreateSR() [FromBody] Json: {0}", dataJS);

                string URL = string.Format("AMS/ServiceRequest/create?&data={0}&token={1}", HttpUtility.UrlEncode(dataJS), WebApiApplication.Token);


                resAuth = WebApiApplication.PerformGet(URL, true);

                apiRes.Status = resAuth.Status;
                apiRes.Message = resAuth.Message;
                // Only a zero status carries a result. In that case the reply's Value is converted
                // into the single ServiceRequest of the array.
                if (resAuth.Status == 0) {
                    apiRes.ServiceRequests = new ServiceRequest[1];
                    apiRes.ServiceRequests[0] = resAuth.Value.ToObject<ServiceRequest>();
                }

            } catch (Exception excp) {
                WebApiApplication.messLog.Flush("ServiceRequest CreateSR() Excp: {0}", excp.Message);
                apiRes.Status = -3;
                apiRes.Message = excp.Message;
            }

            return apiRes;
        }
        #endregion
    }
}
