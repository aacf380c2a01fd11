// Stand-in for the 2D character-model library: keeps the loaded model's data, textures and matrix; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static bool Initialized { get; private set; }
		public static void init() { Initialized = true; }
		public static void dispose() { Initialized = false; }
	}

	public class Live2DModelUnity
	{
		public byte[] Moc { get; private set; }
		public int RenderMode { get; private set; }
		public Dictionary<int, Texture2D> Textures { get; } = new Dictionary<int, Texture2D>();
		public Matrix4x4 Matrix { get; private set; }
		public int Updates { get; private set; }
		// The model file is not parsed: its canvas is taken as the square 1000-unit one the scripts describe.
		public float CanvasWidth { get; set; } = 1000f;

		public static Live2DModelUnity loadModel(byte[] moc) { return new Live2DModelUnity { Moc = moc }; }

		public void setRenderMode(int mode) { RenderMode = mode; }
		public void setTexture(int no, Texture2D texture) { Textures[no] = texture; }
		public float getCanvasWidth() { return CanvasWidth; }
		public void setMatrix(Matrix4x4 matrix) { Matrix = matrix; }
		public void update() { Updates++; }
		public void draw() { }
	}
}
