// Stand-in for the knowledge-base client's request by long ids.
using System.Collections.Generic;
using UMKBCoreAPI.Models.Enums;

namespace UMKBCoreAPI.Models.Api.Requests.Umkb
{
    public class RequestKeyLibIds
    {
        public string Locale { get; set; }

        /// <summary>
        /// Each is a concept id and its library packed as id * 10000 + lib.
        /// </summary>
        public List<ulong> LongIds { get; set; }

        public ResponseTypeID ResponseTypeID { get; set; }
    }
}
