namespace CityWorksAPI.Models {
    /// <summary>
    /// A service request as the AMS server answers it.
    /// </summary>
    public class ServiceRequest {
        public int RequestId { get; set; }
        public int ProblemSid { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
    }
}
