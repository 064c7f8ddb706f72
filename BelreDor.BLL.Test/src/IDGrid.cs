/*
 * Defines grid settings: EGrid gives each bar kind its own bit, and SGrid carries two colors, an
 * offset, a scale width, a speed and a kind, none of them checked.
 */
using System.Drawing;

namespace BelreDor.BLL.Test
{
    /// <summary>
    /// Each value is a distinct bit, so kinds combine with |; HorizontalBar | VerticalBar gives 3,
    /// which has no name and prints as 3 because the enum lacks [Flags].
    /// </summary>
    internal enum EGrid
    {
        HorizontalBar = 1,

        VerticalBar = 2,

        LeftDiagonalBar = 4,

        RightDiagonalBar = 8
    }

    public struct SGrid
    {
        private Color _fontColor;

        public Color FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; }
        }

        private Color _blackColor;

        public Color BlackColor
        {
            get { return _blackColor; }
            set { _blackColor = value; }
        }

        private int _offset;

        public int Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        private int _scaleWidth;

        public int ScaleWidth
        {
            get { return _scaleWidth; }
            set { _scaleWidth = value; }
        }

        private EGrid _gridType;

        /// <summary>
        /// Internal while SGrid is public, so code outside this assembly cannot read or set it; a
        /// default SGrid holds 0 here, which names no member.
        /// </summary>
        internal EGrid GridType
        {
            get { return _gridType; }
            set { _gridType = value; }
        }

        private int _speed;

        public int Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
    }
}
