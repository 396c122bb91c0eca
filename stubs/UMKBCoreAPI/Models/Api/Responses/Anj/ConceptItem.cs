// Stand-in for the knowledge-base client's found concept.
namespace UMKBCoreAPI.Models.Api.Responses.Anj
{
    public class ConceptItem
    {
        public ulong Id { get; set; }

        public ushort Lib { get; set; }

        public string Name { get; set; }
    }
}
