using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// information about an element like name, parent etc.
    /// </summary>
    public class ElementInfoPath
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
        /// the path of the element
        /// </summary>
        [JsonProperty("path")]
        public string Path { get; set; }
    }
}
