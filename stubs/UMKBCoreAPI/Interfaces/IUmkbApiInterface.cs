// Stand-in for the knowledge-base client interface: only the members SMDescriptions calls.
namespace UMKBCoreAPI.Interfaces
{
    /// <summary>
    /// Client of the knowledge base, split into its concept search and its descriptions parts.
    /// </summary>
    public interface IUmkbApiInterface
    {
        IAnjInterface Anj { get; }

        IUmkbInterface Umkb { get; }
    }
}
