// Stand-in for the namespace ICSharpCode.SharpZipLib.Checksums of SharpZipLib 0.x, which 1.x renamed Checksum.
// CZipFile.cs imports it and uses no type from it. A namespace reaches another assembly only through a type
// in it, hence the one empty internal class.
namespace ICSharpCode.SharpZipLib.Checksums
{
	internal static class CNamespace
	{
	}
}
