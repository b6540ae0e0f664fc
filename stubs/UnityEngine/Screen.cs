// Stand-in for UnityEngine's Screen (Unity 4 API): a fixed-size screen the host can resize.
namespace UnityEngine
{
	public static class Screen
	{
		static int widthValue = 1280;
		static int heightValue = 720;

		public static int width
		{
			get { return widthValue; }
		}

		public static int height
		{
			get { return heightValue; }
		}

		public static bool lockCursor;

		// Unity's call; the host uses it to set width and height (fullscreen is ignored).
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			widthValue = width;
			heightValue = height;
		}
	}
}
