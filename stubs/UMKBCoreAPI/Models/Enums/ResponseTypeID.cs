// Stand-in for the knowledge-base client's answer shapes.
namespace UMKBCoreAPI.Models.Enums
{
    public enum ResponseTypeID
    {
        ShortList
    }
}
