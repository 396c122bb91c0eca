// Stand-in for the knowledge-base client and its server: answers from a small knowledge base
// read from a JSON file (umkb.json beside it) instead of calling the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Anj;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCoreAPI.Models.DataBase;

namespace UMKBCoreAPI
{
    /// <summary>
    /// Both parts of the client over one list of concepts, each with a code, a name per locale and
    /// description fields per locale.
    /// </summary>
    public class UmkbApiStub : IUmkbApiInterface, IAnjInterface, IUmkbInterface
    {
        private readonly List<Concept> _concepts;

        public UmkbApiStub(string dataFile)
        {
            _concepts = JsonSerializer.Deserialize<List<Concept>>(File.ReadAllText(dataFile));
        }

        public IAnjInterface Anj => this;

        public IUmkbInterface Umkb => this;

        /// <summary>
        /// For each text, the concepts of the requested libraries whose code or name equals it
        /// ignoring case, named in the request's locale.
        /// </summary>
        public ResponseSearchConceptList SearchConceptList(RequestSearchConceptList request)
        {
            return new ResponseSearchConceptList
            {
                Result = request.Texts.Select(text => _concepts
                    .Where(c => request.Libs.Contains(c.Lib))
                    .Where(c => string.Equals(c.Code, text, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Names.GetValueOrDefault(request.Locale), text, StringComparison.OrdinalIgnoreCase))
                    .Select(c => new ConceptItem { Id = c.Id, Lib = c.Lib, Name = c.Names.GetValueOrDefault(request.Locale) })
                    .ToList()).ToList()
            };
        }

        /// <summary>
        /// For each long id, the description fields of that concept in the request's locale; an
        /// unknown id gets an empty group.
        /// </summary>
        public ResponseGetDescriptionsDB GetDescriptionsDB(RequestKeyLibIds request)
        {
            return new ResponseGetDescriptionsDB
            {
                Result = request.LongIds.Select(longId => _concepts
                    .Where(c => c.Id == longId / 10000 && c.Lib == longId % 10000 && c.Descriptions.ContainsKey(request.Locale))
                    .SelectMany(c => c.Descriptions[request.Locale].Select(d => new FieldsDescriptions { MasterId = c.Id, Lib = c.Lib, Field = d.Key, Text = d.Value }))
                    .ToList()).ToList()
            };
        }

        private class Concept
        {
            public ulong Id { get; set; }

            public ushort Lib { get; set; }

            public string Code { get; set; }

            public Dictionary<string, string> Names { get; set; }

            public Dictionary<string, Dictionary<string, string>> Descriptions { get; set; }
        }
    }
}
