// Stands in for UnityEngine.TextureFormat: the pixel format of a new Texture2D.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
	}
}
