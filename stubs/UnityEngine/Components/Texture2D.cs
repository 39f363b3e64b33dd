// Stands in for UnityEngine.Texture2D: a pixel grid of a width and height; LoadImage reads the size of a PNG or JPEG.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] m_aPixel;

		// The blank placeholder Resources hands out for a texture file that is not there.
		private Texture2D() : this(1, 1)
		{
		}

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		// Takes the image's size; the pixels are not decoded. False for data that is neither PNG nor JPEG.
		public bool LoadImage(byte[] data)
		{
			if (data == null)
			{
				return false;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				// Walks the JPEG segments to the frame header (SOF0 to SOF15, not DHT, JPG or DAC).
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte bMarker = data[i + 1];
					if (bMarker >= 0xC0 && bMarker <= 0xCF && bMarker != 0xC4 && bMarker != 0xC8 && bMarker != 0xCC)
					{
						Resize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
						return true;
					}
					i += 2 + BigEndian(data, i + 2, 2);
				}
			}
			return false;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int iRow = 0; iRow < blockHeight; iRow++)
			{
				for (int iCol = 0; iCol < blockWidth; iCol++)
				{
					m_aPixel[(y + iRow) * width + x + iCol] = colors[iRow * blockWidth + iCol];
				}
			}
		}

		// Uploads to the GPU in Unity; nothing to do headless.
		public void Apply()
		{
		}

		private void Resize(int iWidth, int iHeight)
		{
			width = iWidth;
			height = iHeight;
			m_aPixel = new Color[iWidth * iHeight];
		}

		private static int BigEndian(byte[] data, int iOffset, int iCount)
		{
			int iValue = 0;
			for (int i = 0; i < iCount; i++)
			{
				iValue = (iValue << 8) | data[iOffset + i];
			}
			return iValue;
		}
	}
}
