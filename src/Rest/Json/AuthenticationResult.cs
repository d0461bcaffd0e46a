/*
 * Maps the token response's snake_case JSON fields onto properties for Newtonsoft deserialization.
 */
using Newtonsoft.Json;

namespace MeldaLin.Rest.Json
{
    /// <summary>
    /// information about the authentication process
    /// </summary>
    public class AuthenticationResult
    {
        /// <summary>
        /// RestService sends this as the Bearer authorization value.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Seconds; RestService subtracts 15, floored at zero, to set local expiry.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }
    }
}
