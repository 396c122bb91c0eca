// Stand-in for the knowledge-base client's concept search answer.
using System.Collections.Generic;

namespace UMKBCoreAPI.Models.Api.Responses.Anj
{
    public class ResponseSearchConceptList
    {
        public Alert Alert { get; set; } = Alert.GetCode200("", false, 0);

        /// <summary>
        /// One list per requested text, in the order of the texts.
        /// </summary>
        public List<List<ConceptItem>> Result { get; set; }
    }
}
