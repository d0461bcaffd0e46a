using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// indicates the droppoint
    /// </summary>
    public class Droppoint
    {
        /// <summary>
        /// gets or sets the id of the droppoint
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// gets or sets the name of the droppoint
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// gets or sets the url of the droppoint
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// gets or sets the flag indicating whether a mail should be sent or not
        /// </summary>
        [JsonProperty("sendEmail")]
        public bool SendEmail { get; set; }
    }
}
