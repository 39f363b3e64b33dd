/*
 * Compresses one file into a password-protected zip archive, or extracts an archive, using
 * SharpZipLib. Callers set the properties first. m_strFilePath is a folder prefix joined by plain
 * concatenation, m_strFileName names the file to compress, m_strWriteFileName names the archive
 * that ZipFile creates, and m_strReadFileName names the archive that UnZipFile opens.
 * m_strWritePassword is used in both directions. Extraction writes entries under the same folder
 * and skips any entry that resolves outside it.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using UnityEngine;

public class CZipFile
{
	private bool m_bIsEncryption;

	private string m_strSource;

	private string m_strUnZipFileName;

	private string m_strPassword;

	private string m_strZipFileName;

	private string m_strZipFilePath;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ZipFile()
	{
		try
		{
			// Any exception while zipping is caught below and not passed on to the caller.
			using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(this.m_strZipFilePath + this.m_strSource)))
			{
				zipOutputStream.Password = this.m_strPassword;
				// Level 9 is SharpZipLib's highest compression setting.
				zipOutputStream.SetLevel(9);
				byte[] array = new byte[4096];
				// The entry keeps only the file name, dropping any folders in m_strFileName.
				ZipEntry zipEntry = new ZipEntry(Path.GetFileName(this.m_strZipFilePath + this.m_strZipFileName));
				zipEntry.DateTime = DateTime.Now;
				zipOutputStream.PutNextEntry(zipEntry);
				using (FileStream fileStream = File.OpenRead(this.m_strZipFilePath + this.m_strZipFileName))
				{
					for (;;)
					{
						int num = fileStream.Read(array, 0, array.Length);
						zipOutputStream.Write(array, 0, num);
						if (num <= 0)
						{
							break;
						}
					}
				}
				// Finish writes the closing directory records, without which the archive cannot be
				// read.
				zipOutputStream.Finish();
				zipOutputStream.Close();
			}
		}
		catch (Exception)
		{
		}
	}

	public void UnZipFile()
	{
		using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(this.m_strZipFilePath + this.m_strUnZipFileName)))
		{
			zipInputStream.Password = this.m_strPassword;
			ZipEntry nextEntry;
			while ((nextEntry = zipInputStream.GetNextEntry()) != null)
			{
				// Entries such as ../x that would land outside m_strFilePath are skipped.
				if (!this.IsInsideExtractFolder(nextEntry.Name))
				{
					continue;
				}
				string directoryName = Path.GetDirectoryName(nextEntry.Name);
				string fileName = Path.GetFileName(nextEntry.Name);
				if (directoryName.Length > 0)
				{
					Directory.CreateDirectory(this.m_strZipFilePath + directoryName);
				}
				// An empty file name marks a folder entry, so only its directory is created.
				if (fileName != string.Empty)
				{
					using (FileStream fileStream = File.Create(this.m_strZipFilePath + nextEntry.Name))
					{
						int num = 2048;
						byte[] array = new byte[2048];
						for (;;)
						{
							num = zipInputStream.Read(array, 0, array.Length);
							if (num <= 0)
							{
								break;
							}
							fileStream.Write(array, 0, num);
						}
						fileStream.Close();
					}
				}
			}
		}
	}

	private bool IsInsideExtractFolder(string entryName)
	{
		// A dummy file name makes GetDirectoryName return the folder itself: /data/out/ becomes
		// /data/out/_, which yields /data/out, and then a separator is added.
		string root = Path.GetDirectoryName(Path.GetFullPath(this.m_strZipFilePath + "_"));
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			root += Path.DirectorySeparatorChar;
		}
		string target = Path.GetFullPath(this.m_strZipFilePath + entryName);
		// The trailing separator stops /data/outside from matching /data/out, and the ordinal
		// comparison is case-sensitive.
		return target.StartsWith(root, StringComparison.Ordinal);
	}

	public bool m_bIsUseEncryption
	{
		get
		{
			return this.m_bIsEncryption;
		}
		set
		{
			this.m_bIsEncryption = value;
		}
	}

	public string m_strReadFileName
	{
		get
		{
			return this.m_strUnZipFileName;
		}
		set
		{
			this.m_strUnZipFileName = value;
		}
	}

	public string m_strWriteFileName
	{
		get
		{
			return this.m_strSource;
		}
		set
		{
			this.m_strSource = value;
		}
	}

	public string m_strWritePassword
	{
		get
		{
			return this.m_strPassword;
		}
		set
		{
			this.m_strPassword = value;
		}
	}

	public string m_strFileName
	{
		get
		{
			return this.m_strZipFileName;
		}
		set
		{
			this.m_strZipFileName = value;
		}
	}

	public string m_strFilePath
	{
		get
		{
			return this.m_strZipFilePath;
		}
		set
		{
			this.m_strZipFilePath = value;
		}
	}
}
