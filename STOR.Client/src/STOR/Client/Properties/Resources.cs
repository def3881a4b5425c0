using System.Drawing;

namespace STOR.Client.Properties
{
    /// <summary>
    /// The client's images. The pictures themselves are not in the sources: each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Delete => new Bitmap(16, 16);

        internal static Bitmap reload2 => new Bitmap(16, 16);

        internal static Bitmap ok => new Bitmap(16, 16);
    }
}
