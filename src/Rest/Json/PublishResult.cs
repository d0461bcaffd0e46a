using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// indicates the result of a publish request
    /// </summary>
    public class PublishResult
    {
        /// <summary>
        /// gets or sets the id of the published element
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// gets or sets the shared link containig the url
        /// </summary>
        [JsonProperty("sharedLink")]
        public PublishContent SharedLink { get; set; }
    }
}
