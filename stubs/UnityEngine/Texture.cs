// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity 4): pixel buffers with no GPU; Texture2D reads and writes real PNG files.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int w;
		internal int h;
		internal Color32[] pixels;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }

		internal Color32[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != w * h) pixels = new Color32[Math.Max(0, w * h)];
				return pixels;
			}
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The mipmap argument is ignored and no mip levels are kept. Pixels are stored as Color32
		/// whatever the format, so formats such as Alpha8 or RGB24 keep all four channels here,
		/// unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
		}

		public void SetPixel(int x, int y, Color c)
		{
			// Coordinates outside the texture are dropped here; Unity clamps or repeats them
			// according to the texture's wrap mode.
			if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = c;
		}
		public void SetPixels(Color[] colors)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
		}
		/// <summary>
		/// The body is empty because SetPixel and SetPixels already write the buffer that reads
		/// use; Unity uploads the pixels to the GPU here.
		/// </summary>
		public void Apply() { }

		// Copies a block of the active RenderTexture (a blank screen if none) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture src = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color32 c = new Color32(0, 0, 0, 255);
					if (src != null && sx >= 0 && sy >= 0 && sx < src.w && sy < src.h) c = src.Pixels[sy * src.w + sx];
					SetPixel(destX + i, destY + j, c);
				}
		}

		// Reads a PNG: its size always; its pixels when it is 8-bit grey/RGB/RGBA, not interlaced.
		public bool LoadImage(byte[] data)
		{
			int pw, ph;
			Color32[] px;
			// Only PNG is read, so JPEG data, which Unity also accepts, returns false and leaves
			// the texture unchanged.
			if (!Png.Decode(data, out pw, out ph, out px)) return false;
			w = pw;
			h = ph;
			pixels = px;
			return true;
		}

		public byte[] EncodeToPNG() { return Png.Encode(w, h, Pixels); }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		internal RenderTexture() : this(2, 2, 0) { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
		}
	}

	// A minimal PNG reader/writer (zlib through System.IO.Compression). Pixel rows are bottom-up as in Unity.
	static class Png
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		static uint Crc(byte[] type, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in type) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void WriteBE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			WriteBE(s, (uint)data.Length);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			WriteBE(s, Crc(t, data));
		}

		public static byte[] Encode(int w, int h, Color32[] px)
		{
			MemoryStream ms = new MemoryStream();
			ms.Write(Signature, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)w);
			WriteBE(ihdr, (uint)h);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(ms, "IHDR", ihdr.ToArray());
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color32 c = px[y * w + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			Chunk(ms, "IDAT", raw.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

		public static bool Decode(byte[] d, out int w, out int h, out Color32[] px)
		{
			w = h = 0;
			px = null;
			if (d == null || d.Length < 33) return false;
			for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;
			w = BE(d, 16);
			h = BE(d, 20);
			int depth = d[24], type = d[25], interlace = d[28];
			px = new Color32[w * h];
			int ch = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || ch == 0 || interlace != 0) return true;
			MemoryStream idat = new MemoryStream();
			for (int o = 8; o + 8 <= d.Length;)
			{
				int len = BE(d, o);
				string t = System.Text.Encoding.ASCII.GetString(d, o + 4, 4);
				if (t == "IDAT") idat.Write(d, o + 8, len);
				o += 12 + len;
			}
			byte[] data;
			try
			{
				MemoryStream outp = new MemoryStream();
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(outp);
				data = outp.ToArray();
			}
			catch (InvalidDataException) { return true; }
			int stride = w * ch;
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int y = 0; y < h; y++)
			{
				int o = y * (stride + 1);
				if (o + stride + 1 > data.Length) break;
				int f = data[o];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					int x = data[o + 1 + i];
					switch (f)
					{
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) / 2; break;
						case 4:
							int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
							x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
							break;
					}
					cur[i] = (byte)x;
				}
				int row = h - 1 - y;
				for (int i = 0; i < w; i++)
				{
					int k = i * ch;
					Color32 col;
					if (ch == 1) col = new Color32(cur[k], cur[k], cur[k], 255);
					else if (ch == 2) col = new Color32(cur[k], cur[k], cur[k], cur[k + 1]);
					else if (ch == 3) col = new Color32(cur[k], cur[k + 1], cur[k + 2], 255);
					else col = new Color32(cur[k], cur[k + 1], cur[k + 2], cur[k + 3]);
					px[row * w + i] = col;
				}
				byte[] tmp = prev; prev = cur; cur = tmp;
			}
			return true;
		}
	}
}
