using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// information about the parent of an element
    /// </summary>
    public class ParentInfo
    {
        /// <summary>
        /// gets or sets the id of the parent folder
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// gets or sets the name of the parent folder
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
