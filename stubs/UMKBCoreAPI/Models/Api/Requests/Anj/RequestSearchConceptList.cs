// Stand-in for the knowledge-base client's concept search request.
using System.Collections.Generic;

namespace UMKBCoreAPI.Models.Api.Requests.Anj
{
    /// <summary>
    /// Chain, Deep, Greedy, LetterSearch, Secondary and IsLocaleDefault tune a real search; the
    /// stand-in accepts them without effect.
    /// </summary>
    public class RequestSearchConceptList
    {
        public HashSet<ushort> Libs { get; set; }

        public List<string> Texts { get; set; }

        public int Chain { get; set; }

        public int Deep { get; set; }

        public int Greedy { get; set; }

        public int LetterSearch { get; set; }

        public int Secondary { get; set; }

        public string Locale { get; set; }

        public bool IsLocaleDefault { get; set; }
    }
}
