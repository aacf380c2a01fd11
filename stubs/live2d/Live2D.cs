// Stand-in for the 2D character-model library: takes the model's data, textures and matrix; nothing is drawn.
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init() { }
		public static void dispose() { }
	}

	public class Live2DModelUnity
	{
		// The model file is not parsed: its canvas is taken as the square 1000-unit one the scripts describe.
		const float CanvasWidth = 1000f;

		public static Live2DModelUnity loadModel(byte[] moc) { return new Live2DModelUnity(); }

		public void setRenderMode(int mode) { }
		public void setTexture(int no, Texture2D texture) { }
		public float getCanvasWidth() { return CanvasWidth; }
		public void setMatrix(Matrix4x4 matrix) { }
		public void update() { }
		public void draw() { }
	}
}
