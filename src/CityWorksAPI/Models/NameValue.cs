namespace CityWorksAPI.Models {
    /// <summary>
    /// One posted field of a service request.
    /// </summary>
    public class NameValue {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
