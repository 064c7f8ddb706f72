/*
 * Packs a rectangle's location and size into a nested Content object next to two fixed code
 * fields, all exposed as public fields.
 */
using System.Drawing;

namespace SoldeTia.LedConnect
{
    public class CLedSize
    {
        public Content content;
        public int cmd_code = 0x5A;
        public int opr_code = 0x04; 
        /// <summary>
        /// The four coordinates are copied once at construction, so later changes elsewhere do not
        /// reach content.
        /// </summary>
        public CLedSize(Point location, Size size)
        {
            content = new Content();
            content.x = location.X;
            content.y  = location.Y;
            content.w = size.Width;
            content.h = size.Height;
        }
        public class Content
        {
            public int x;
            public int y;
            public int w;
            public int h;
            public Content()
            {

            }
        }
    }
}
