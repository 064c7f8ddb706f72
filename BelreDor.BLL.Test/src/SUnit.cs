/*
 * Holds unit drawing settings as a plain struct: two colors, the counts CNum and RNum, and a width
 * and height, none of them checked.
 */
using System.Drawing;

namespace BelreDor.BLL.Test
{
    /// <summary>
    /// Each assignment copies all six fields, so a change to a copy taken from IUnitTest.Data stays
    /// unseen until it is assigned back.
    /// </summary>
    internal struct SUnit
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

        /// <summary>
        /// Zero or negative counts are kept as given.
        /// </summary>
        private int _cNum;

        public int CNum
        {
            get { return _cNum; }
            set { _cNum = value; }
        }

        private int _rNum;

        public int RNum
        {
            get { return _rNum; }
            set { _rNum = value; }
        }

        private int _width;

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        private int _height;

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }
}
