using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// contains the publish information for a given rest element
    /// </summary>
    public class PublishContent
    {
        /// <summary>
        /// indicates whether the token is password enabled or not
        /// </summary>
        [JsonProperty("passwordEnabled")]
        public bool PasswordEnabled { get; set; }

        /// <summary>
        /// the password
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// the expration date in millisecons since the unix epoch
        /// </summary>
        [JsonProperty("expirationDate")]
        public long? ExpirationDate { get; set; }

        /// <summary>
        /// the url to the shared link
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
