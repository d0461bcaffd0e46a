using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// information about an element like name, parent etc.
    /// </summary>
    public class ElementInfo
    {
        /// <summary>
        /// the id of the element
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// the name of the element
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// the parent information
        /// </summary>
        [JsonProperty("parent")]
        public ParentInfo Parent { get; set; }
    }
}
