// Stand-in for the knowledge-base client's description field.
namespace UMKBCoreAPI.Models.DataBase
{
    /// <summary>
    /// One description field, such as "patient", of the concept MasterId in library Lib.
    /// </summary>
    public class FieldsDescriptions
    {
        public ulong MasterId { get; set; }

        public ushort Lib { get; set; }

        public string Field { get; set; }

        public string Text { get; set; }
    }
}
