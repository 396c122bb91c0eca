/*
 * Result sent back to the caller: a status alert, the echoed locale, and a map from lowercase code
 * to title and patient text. Texts starts empty rather than null.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;
using SMDescriptions.Models.Shared;

namespace SMDescriptions.Models.Responses
{
    public class ResponseDescriptionsByCodes
    {
        public Alert Alert { get; set; } = Alert.GetCode200("", false, 0);

        [JsonPropertyName("active_language")]
        public string ActiveLanguage { get; set; } = "ru";

        [JsonPropertyName("texts")]
        public Dictionary<string, TextItem> Texts { get; set; } = new Dictionary<string, TextItem>();
    }
}
