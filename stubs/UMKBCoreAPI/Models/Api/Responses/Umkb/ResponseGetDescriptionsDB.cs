// Stand-in for the knowledge-base client's descriptions answer.
using System.Collections.Generic;
using UMKBCoreAPI.Models.DataBase;

namespace UMKBCoreAPI.Models.Api.Responses.Umkb
{
    public class ResponseGetDescriptionsDB
    {
        public Alert Alert { get; set; } = Alert.GetCode200("", false, 0);

        /// <summary>
        /// One group of description fields per requested long id, in the order of the ids.
        /// </summary>
        public List<List<FieldsDescriptions>> Result { get; set; }
    }
}
