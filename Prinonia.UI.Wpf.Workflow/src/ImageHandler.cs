/*
 * Opens an image file by its absolute path as a WPF bitmap decoder with default creation and
 * caching options.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Prinonia.UI.Wpf.Workflow
{
	public static class ImageHandler
	{
		internal static BitmapDecoder LoadTiffTOBitMap(FileInfo pathToImage)
		{
			return BitmapDecoder.Create(new Uri(pathToImage.FullName, UriKind.Absolute),
				BitmapCreateOptions.None, BitmapCacheOption.Default);
		}

	}
}
