/*
 * Defines two plain value types with no validation: SGray pairs an EColor with an int level, and
 * SForm bundles a location, a size and a color.
 */
using System.Drawing;

namespace BelreDor.BLL.Test
{
    internal enum EColor
    {
        Red,

        Green,

        Blue,

        White
    }

    /// <summary>
    /// default(SGray) has Color Red, the zero member, and Value 0.
    /// </summary>
    internal struct SGray
    {
        private EColor _Color;

        public EColor Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        /// <summary>
        /// Any int is stored as given, negative included.
        /// </summary>
        private int _Value;

        public int Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    /// <summary>
    /// default(SForm) holds an empty point, an empty size and Color.Empty.
    /// </summary>
    internal struct SForm
    {
        private Point _Location;

        public Point Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        private Size _Size;

        public Size Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        private Color _Color;

        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
    }
}
