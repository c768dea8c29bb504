// Stands in for Syncfusion.Drawing (Syncfusion's portable Color and Font): the colours and fonts the report styles set.
namespace Syncfusion.Drawing
{
    public struct Color
    {
        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 128, 0);
    }

    public class Font
    {
        public Font(string familyName, float emSize)
        {
            Name = familyName;
            Size = emSize;
        }

        public string Name { get; }
        public float Size { get; }
    }
}
