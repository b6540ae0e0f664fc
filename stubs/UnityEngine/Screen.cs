// Stand-in for UnityEngine's Screen (Unity 4 API): a fixed-size screen.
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
	}
}
