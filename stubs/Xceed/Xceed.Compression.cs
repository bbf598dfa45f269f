// Stand-in for Xceed.Compression (part of the licensed Xceed Zip for .NET, not served): the
// compression levels and the Licenser that ObtaLin's XCeedPack sets. Written from its callers.
namespace Xceed.Compression
{
    /// <summary>
    /// Compression levels an archive can use by default.
    /// </summary>
    public enum CompressionLevel
    {
        None,
        Lowest,
        Normal,
        Highest
    }

    /// <summary>
    /// Holds the licence key set for the compression component. No key is valid for this
    /// stand-in: see <see cref="Xceed.FileSystem.Licenser"/>.
    /// </summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}
