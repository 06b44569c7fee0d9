namespace CityWorksAPI.Models {
    /// <summary>
    /// Answer of CreateSR: Status 0 with the created request, else the failure's status.
    /// </summary>
    public class SRResponse {
        public int Status { get; set; }
        public string Message { get; set; }
        public ServiceRequest[] ServiceRequests { get; set; }
    }
}
