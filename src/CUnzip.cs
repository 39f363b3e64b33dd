using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Opens the first file of a zip archive and copies streams.
/// </summary>
public static class CUnzip
{
	/// <summary>
	/// Returns the first entry of the archive, uncompressed, in a memory stream at position 0.
	/// </summary>
	public static Stream UnzipFile(Stream stream)
	{
		MemoryStream output = new MemoryStream();
		using (ZipInputStream zip = new ZipInputStream(stream))
		{
			if (zip.GetNextEntry() != null)
			{
				CopyStream(zip, output);
			}
		}
		output.Seek(0, SeekOrigin.Begin);
		return output;
	}

	public static void CopyStream(Stream input, Stream output)
	{
		byte[] buffer = new byte[4096];
		int iRead;
		while ((iRead = input.Read(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, iRead);
		}
	}
}
