// Stand-in for the knowledge-base client's concept search part.
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Responses.Anj;

namespace UMKBCoreAPI.Interfaces
{
    public interface IAnjInterface
    {
        /// <summary>
        /// Answers one list of concepts per requested text, in the order of the texts.
        /// </summary>
        ResponseSearchConceptList SearchConceptList(RequestSearchConceptList request);
    }
}
