// Game server stand-in: the asset host's files (Info/…, ABVersion) from the data folder, and each bundle zipped from its AB/<bundle>/ folder.
using System.IO.Compression;

namespace GameServer;

public static class Assets
{
	public static void Map(WebApplication app, string data)
	{
		app.MapGet("/Info/{**file}", (string file) => Send(data, Path.Combine("Info", file)));
		app.MapGet("/ABVersion", () => Send(data, "ABVersion"));

		// Bundles exist only for the version that ABVersion names (its first cell).
		app.MapGet("/Version_{version}/android/{bundle}", (string version, string bundle) =>
		{
			string folder = Inside(Path.Combine(data, "AB"), bundle);
			string abVersion = File.Exists(Path.Combine(data, "ABVersion")) ? File.ReadLines(Path.Combine(data, "ABVersion")).FirstOrDefault()?.Split(',')[0].Trim() : null;
			if (folder == null || !Directory.Exists(folder) || version != abVersion) return Results.NotFound();
			var zipped = new MemoryStream();
			using (var zip = new ZipArchive(zipped, ZipArchiveMode.Create, true))
				foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Order())
					if (!Path.GetFileName(f).StartsWith("."))
						zip.CreateEntryFromFile(f, Path.GetRelativePath(folder, f).Replace('\\', '/'));
			return Results.File(zipped.ToArray(), "application/octet-stream", bundle);
		});
	}

	static IResult Send(string data, string relative)
	{
		string path = Inside(data, relative);
		return path != null && File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
	}

	/// <summary>The full path of a file under the data folder; null when the name would leave it.</summary>
	static string Inside(string data, string relative)
	{
		string root = Path.GetFullPath(data).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(Path.Combine(root, relative));
		return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
	}
}
