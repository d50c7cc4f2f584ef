// Stand-in for Android's Android.Graphics.Color: the named colours and channels beyond the basics.
namespace Android.Graphics
{
	public partial struct Color
	{
		public static Color Magenta => new Color(unchecked((int)0xFFFF00FF));

		public byte A => (byte)((uint)ToArgb() >> 24);
		public byte R => (byte)(ToArgb() >> 16);
		public byte G => (byte)(ToArgb() >> 8);
		public byte B => (byte)ToArgb();
	}
}
