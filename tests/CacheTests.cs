/*
 * Checks Cache against an in-memory knowledge base, FakeUmkb. A counter of search calls shows
 * whether a repeated request was served from the cache. Settable alerts make either knowledge-base
 * call fail. The tests expect only codes whose descriptions include a "patient" field to be
 * cached, and a failing call to produce an error answer with no texts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMDescriptions.Methods;
using SMDescriptions.Models.Requests;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Anj;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCoreAPI.Models.DataBase;
using Xunit;

namespace SMDescriptions.Tests
{
    /// <summary>
    /// The rules of Cache; the cache is static, so each test asks in a language of its own.
    /// </summary>
    public class CacheTests
    {
        [Fact]
        public async Task CachesOnlyCodesWithAPatientText()
        {
            var withPatient = new FakeUmkb();
            var cache = new Cache(withPatient);
            var request = new RequestDescriptionsByCodes { Codes = new List<string> { "A1" }, ActiveLanguage = "test-cached" };
            await cache.GetDescriptionsForPatient(request);
            var again = await cache.GetDescriptionsForPatient(request);
            // Two requests led to one search, so the second was answered from the cache.
            Assert.Equal(1, withPatient.Searches);
            // The key is the code lower-cased. The text traces the fake's numbering: text 0
            // becomes concept 1 of library 71, which is long id 1 * 10000 + 71 = 10071.
            Assert.Equal("Patient text of 10071", again.Texts["a1"].Text);

            // With only a "doctor" field there is no patient text. Both requests below are
            // expected to reach the search, and the entry still answers with a title and an empty
            // text.
            var withoutPatient = new FakeUmkb { Field = "doctor" };
            cache = new Cache(withoutPatient);
            // This is a new language, so the entry cached in the first half cannot answer it.
            request.ActiveLanguage = "test-not-cached";
            await cache.GetDescriptionsForPatient(request);
            again = await cache.GetDescriptionsForPatient(request);
            Assert.Equal(2, withoutPatient.Searches);
            Assert.Equal("A1", again.Texts["a1"].Title);
            Assert.Equal("", again.Texts["a1"].Text);
        }

        /// <summary>
        /// Each case fails a different call. The expected message is the fake's message prefixed
        /// with "Core." and the name of the failing method.
        /// </summary>
        [Theory]
        [InlineData(true, "Core.SearchConceptList: down")]
        [InlineData(false, "Core.GetDescriptionsDB: down")]
        public async Task ReturnsAKnowledgeBaseErrorPrefixedAndWithoutTexts(bool searchFails, string message)
        {
            var down = new Alert { Code = "503", Level = "error", Message = "down" };
            var umkb = searchFails ? new FakeUmkb { SearchAlert = down } : new FakeUmkb { DescriptionsAlert = down };
            // Building the language from the message gives the two cases distinct languages.
            var request = new RequestDescriptionsByCodes { Codes = new List<string> { "A1" }, ActiveLanguage = "test-" + message };

            var response = await new Cache(umkb).GetDescriptionsForPatient(request);

            Assert.Equal("503", response.Alert.Code);
            Assert.Equal(message, response.Alert.Message);
            // An error is expected to drop all texts, even when the search itself succeeded.
            Assert.Empty(response.Texts);
        }

        /// <summary>
        /// Finds every text as concept i + 1 of library 71, named by the text, with one description
        /// field named Field.
        /// </summary>
        private class FakeUmkb : IUmkbApiInterface, IAnjInterface, IUmkbInterface
        {
            /// <summary>
            /// This counts calls to SearchConceptList; it rises only when Cache reaches the
            /// knowledge base.
            /// </summary>
            public int Searches { get; private set; }

            public string Field { get; set; } = "patient";

            /// <summary>
            /// Setting this to a non-200 alert makes the search answer as failed.
            /// </summary>
            public Alert SearchAlert { get; set; } = Alert.GetCode200("", false, 0);

            public Alert DescriptionsAlert { get; set; } = Alert.GetCode200("", false, 0);

            public IAnjInterface Anj => this;

            public IUmkbInterface Umkb => this;

            public ResponseSearchConceptList SearchConceptList(RequestSearchConceptList request)
            {
                Searches++;
                return new ResponseSearchConceptList
                {
                    Alert = SearchAlert,
                    Result = request.Texts.Select((text, i) => new List<ConceptItem> { new ConceptItem { Id = (ulong)i + 1, Lib = 71, Name = text } }).ToList()
                };
            }

            public ResponseGetDescriptionsDB GetDescriptionsDB(RequestKeyLibIds request)
            {
                return new ResponseGetDescriptionsDB
                {
                    Alert = DescriptionsAlert,
                    Result = request.LongIds.Select(id => new List<FieldsDescriptions> { new FieldsDescriptions { MasterId = id / 10000, Lib = (ushort)(id % 10000), Field = Field, Text = "Patient text of " + id } }).ToList()
                };
            }
        }
    }
}
