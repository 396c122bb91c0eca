/*
 * Posts to the running program and reads the JSON answer. The answer comes from the knowledge-base
 * file shipped with it. The tests check the keys, titles and texts per language, duplicate and
 * unknown codes, and an empty request.
 */
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using SMDescriptions.Models.Responses;
using Xunit;

namespace SMDescriptions.Tests
{
    /// <summary>
    /// The job through the program as it starts, over the shipped knowledge-base file.
    /// </summary>
    public class DescriptionsEndpointTests : IClassFixture<WebApplicationFactory<Program>>
    {
        /// <summary>
        /// This is one factory shared by the class's tests, so every client talks to the same
        /// in-process program.
        /// </summary>
        private readonly WebApplicationFactory<Program> _factory;

        public DescriptionsEndpointTests(WebApplicationFactory<Program> factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task PostAnswersEachCodeUnderItsLowerCasedKeyInTheRequestedLanguage()
        {
            var client = _factory.CreateClient();
            // "I10" and "i10" are the same code in different case. "X99" is not in the file. The
            // last entry is a concept's English name rather than its code.
            var codes = new List<string> { "I10", "i10", "J06.9", "X99", "Essential Hypertension" };

            var en = await (await client.PostAsJsonAsync("/api/descriptions", new { codes, active_language = "en" })).Content.ReadFromJsonAsync<ResponseDescriptionsByCodes>();
            var ru = await (await client.PostAsJsonAsync("/api/descriptions", new { codes, active_language = "ru" })).Content.ReadFromJsonAsync<ResponseDescriptionsByCodes>();

            Assert.Equal("200", en.Alert.Code);
            // The duplicate collapses into one lower-cased key, and the remaining keys keep the
            // order of the codes.
            Assert.Equal(new[] { "i10", "j06.9", "x99", "essential hypertension" }, en.Texts.Keys);
            Assert.Equal("Essential hypertension", en.Texts["i10"].Title);
            Assert.Equal("Blood pressure that stays high without another disease causing it.", en.Texts["i10"].Text);
            Assert.Equal("Acute upper respiratory infection", en.Texts["j06.9"].Title);
            // An unknown code still gets a key, with an empty text.
            Assert.Equal("", en.Texts["x99"].Text);
            // Searching by name finds the same concept as its code.
            Assert.Equal(en.Texts["i10"].Text, en.Texts["essential hypertension"].Text);
            Assert.Equal("Эссенциальная гипертензия", ru.Texts["i10"].Title);
            Assert.Equal("Стойко повышенное артериальное давление без другой болезни-причины.", ru.Texts["i10"].Text);
        }

        [Fact]
        public async Task PostWithNoCodesAnswersNoTexts()
        {
            // No language is sent, and an empty list is still expected to succeed.
            var response = await _factory.CreateClient().PostAsJsonAsync("/api/descriptions", new { codes = new string[0] });
            var body = await response.Content.ReadFromJsonAsync<ResponseDescriptionsByCodes>();

            Assert.Equal("200", body.Alert.Code);
            Assert.Empty(body.Texts);
        }
    }
}
