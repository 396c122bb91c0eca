// Stand-in for the knowledge-base client's descriptions part.
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Umkb;

namespace UMKBCoreAPI.Interfaces
{
    public interface IUmkbInterface
    {
        /// <summary>
        /// Answers one group of description fields per long id (id * 10000 + lib), in the order of the ids.
        /// </summary>
        ResponseGetDescriptionsDB GetDescriptionsDB(RequestKeyLibIds request);
    }
}
