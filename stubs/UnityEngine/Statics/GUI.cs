// Stands in for UnityEngine.GUI (immediate-mode drawing in OnGUI): the colour is kept, nothing is drawn.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}
