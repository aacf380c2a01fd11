// Stand-in for the phone's Java class ow.sdk.system.UnitySystemAdapter: saving an image copies the file into the "Gallery" folder of the data folder.
using System.IO;
using UnityEngine;

namespace ow.sdk.system
{
	public static class UnitySystemAdapter
	{
		public static string GalleryPath { get { return Path.Combine(Application.persistentDataPath, "Gallery"); } }

		// True when the image file was there and has been copied.
		public static bool sysSaveImage(string img)
		{
			if (string.IsNullOrEmpty(img) || !File.Exists(img)) return false;
			Directory.CreateDirectory(GalleryPath);
			File.Copy(img, Path.Combine(GalleryPath, Path.GetFileName(img)), true);
			return true;
		}
	}
}
