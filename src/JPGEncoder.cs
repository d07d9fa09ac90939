/*
 * Encodes a texture as JPEG: doEncoding packs its pixels into a top-down RGB byte buffer and
 * writes it through StbImageWriteSharp, then GetBytes returns the result, which is null before
 * encoding.
 */
using UnityEngine;
using System.IO;
using StbImageWriteSharp;

/// <summary>
/// JPEG-encodes a texture; the encoding itself is StbImageWriteSharp's.
/// </summary>
public class JPGEncoder
{
	private Texture2D m_Image;
	private int m_nQuality;
	private byte[] m_vBytes;

	public JPGEncoder(Texture2D image, float quality)
	{
		m_Image = image;
		// The quality is rounded and then clamped, so 0.4 gives 1 and 150 gives 100.
		m_nQuality = Mathf.Clamp(Mathf.RoundToInt(quality), 1, 100);
	}

	public void doEncoding()
	{
		int width = m_Image.width;
		int height = m_Image.height;
		Color[] pixels = m_Image.GetPixels();
		byte[] rgb = new byte[width * height * 3];
		// Texture rows run bottom to top, JPEG rows top to bottom.
		for(int y = 0; y < height; y++)
		{
			for(int x = 0; x < width; x++)
			{
				// With a height of 4, output row 0 reads texture row 3.
				Color c = pixels[(height - 1 - y) * width + x];
				int i = (y * width + x) * 3;
				// Alpha is dropped, and 0.5 becomes 127 because the byte cast truncates.
				rgb[i] = (byte)(Mathf.Clamp01(c.r) * 255);
				rgb[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
				rgb[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255);
			}
		}
		using (MemoryStream stream = new MemoryStream())
		{
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, m_nQuality);
			m_vBytes = stream.ToArray();
		}
	}

	public byte[] GetBytes()
	{
		return m_vBytes;
	}
}
