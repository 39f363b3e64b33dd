// Stands in for UnityEngine.Texture: an image asset of a width and height.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}
}
