/*
 * Request body holding the codes to look up and the locale, which defaults to "ru" when
 * active_language is absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SMDescriptions.Models.Requests
{
    public class RequestDescriptionsByCodes
    {
        /// <summary>
        /// Коды понятий для конвертации
        /// </summary>
        [JsonPropertyName("codes")]
        public List<string> Codes { get; set; }

        [JsonPropertyName("active_language")]
        public string ActiveLanguage { get; set; } = "ru";
    }
}
