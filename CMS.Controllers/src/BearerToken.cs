/*
 * Holds the bearer token that QCServerHelper reads from the server's JSON token reply. IsValid
 * decides whether the stored token can be reused or a new login is needed.
 */
using System;
using Newtonsoft.Json;

namespace CMS.Controllers
{
    /// <summary>
    /// Claass for Bearer-Token.
    /// </summary>
    public class BearerToken
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; } = string.Empty;

        [JsonProperty("token_type")]
        public string TokenType { get; set; } = string.Empty;

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; } = int.MinValue;

        [JsonProperty("userName")]
        public string UserName { get; set; } = string.Empty;

        [JsonProperty(".issued")]
        public DateTime Issued { get; set; } = DateTime.MinValue;

        [JsonProperty(".expires")]
        public DateTime Expires { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Valid only with a non-blank access token and an expiry later than local time; the
        /// DateTime.MinValue default for Expires makes a reply without ".expires" invalid.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(AccessToken) && (Expires > DateTime.Now);
    }

}
