// Plain stand-in for FreeImage's .NET wrapper (FreeImageAPI; the native FreeImage library is not
// served): written from 006's caller, which loads a JPEG 2000 page with LoadEx and hands it on
// through GetBitmap. It decodes only what System.Drawing decodes; it has no JPEG 2000 codec, so
// for a .jp2 file LoadEx gives a null handle and GetBitmap refuses it, as for any unreadable file.
using System;
using System.Drawing;

namespace FreeImageAPI
{
    /// <summary>Handle to a loaded image; IsNull when loading failed.</summary>
    public struct FIBITMAP
    {
        internal Bitmap Image;

        public static readonly FIBITMAP Zero = new FIBITMAP();

        public bool IsNull => Image == null;
    }

    public static class FreeImage
    {
        /// <summary>Loads the image file; a file that cannot be decoded gives FIBITMAP.Zero.</summary>
        public static FIBITMAP LoadEx(string filename)
        {
            try
            {
                using (var loaded = Image.FromFile(filename))
                {
                    return new FIBITMAP { Image = new Bitmap(loaded) };
                }
            }
            catch (Exception e) when (e is OutOfMemoryException || e is ArgumentException || e is System.IO.FileNotFoundException)
            {
                // System.Drawing reports an undecodable file as OutOfMemoryException.
                return FIBITMAP.Zero;
            }
        }

        /// <summary>A copy of the loaded image as a Bitmap.</summary>
        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            if (dib.IsNull)
                throw new ArgumentNullException(nameof(dib));
            return new Bitmap(dib.Image);
        }
    }
}
