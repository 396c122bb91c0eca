/*
 * Holds one concept's title and patient text, both empty strings by default. Setting Title
 * capitalizes its first character using the current culture, e.g. "fever" becomes "Fever"; null or
 * empty becomes an empty string.
 */
using System.Text.Json.Serialization;

namespace SMDescriptions.Models.Shared
{
    public class TextItem
    {
        private string _title = string.Empty;

        [JsonPropertyName("title")]
        public string Title
        {
            get => _title;
            set => _title = ToUpperFirstLetter(value);
        }

        [JsonPropertyName("text")]
        public string Text { get; set; } = string.Empty;

        public static string ToUpperFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            var letters = source.ToCharArray();
            letters[0] = char.ToUpper(letters[0]);
            return new string(letters);
        }
    }
}
