// Stand-in for UnityEngine.Texture2D: a size holder, nothing is drawn.
namespace UnityEngine {
	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Takes the size from a PNG header; other data leaves the texture as it was.
		internal void ReadSize(byte[] data) {
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
		}
	}
}
