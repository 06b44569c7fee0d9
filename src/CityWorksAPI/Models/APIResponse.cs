using Newtonsoft.Json.Linq;

namespace CityWorksAPI.Models {
    /// <summary>
    /// Reply of the AMS server: Status 0 is success, Value holds the call's result.
    /// </summary>
    public class APIResponse {
        public int Status { get; set; }
        public string Message { get; set; }
        public JToken Value { get; set; }
    }
}
