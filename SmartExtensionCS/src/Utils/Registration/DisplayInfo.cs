/*
 * Holds a display's id, size, color count, refresh rate, latency and tap and motion touch support,
 * all set once by the constructor.
 */
namespace SmartExtensionCS.Utils.Registration
{
    public class DisplayInfo
    {
        public long ID { get; protected set; }

        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public int Colors { get; protected set; }
        public int RefreshRate { get; protected set; }
        public int Latency { get; protected set; }
        public bool TapTouch { get; protected set; }
        public bool MotionTouch { get; protected set; }

        public DisplayInfo(long id, int width, int height, int colors, int refreshRate, int latency, bool tapTouch, bool motionTouch)
		{
			ID = id;
			Width = width;
			Height = height;
			Colors = colors;
			RefreshRate = refreshRate;
			Latency = latency;
			TapTouch = tapTouch;
			MotionTouch = motionTouch;
        }

        /// <summary>
        /// Both sides must match: a 128 by 110 display gives true for (128, 110) and false for
        /// (128, 128).
        /// </summary>
        public bool SizeEquals(int width, int height) { return Width == width && Height == height; }
		
    }
}
