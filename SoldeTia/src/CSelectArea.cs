/*
 * Bindable rectangle made of a start point and a size, whose start setters keep the far edge
 * within 4096 on each axis.
 */
namespace SoldeTia
{
    namespace LedConnect
    {
        public class CSelectArea : ModelBase
        {
            private int m_nStartX;
            public int StartX
            {
                get { return m_nStartX; }
                // Clamps against the current Width: with Width 100, setting 4050 stores 3996.
                // Width must be set before StartX, because changing Width later does not clamp
                // again. Only the upper bound is checked.
                set {
                    if (value + m_nWidth > 4096)
                    {
                        m_nStartX = 4096 - m_nWidth;
                    }
                    else
                    {
                        m_nStartX = value;
                    }
                    OnPropertyChanged("StartX"); 
                }
            }

            private int m_nStartY;
            public int StartY
            {
                get { return m_nStartY; }
                set {
                    // Same clamp on Y, measured against the current Height.
                    if (value + m_nHeight > 4096)
                    {
                        m_nStartY = 4096 - m_nHeight;
                    }
                    else
                    {
                        m_nStartY = value;
                    }
                    OnPropertyChanged("StartY"); 
                }
            }

            private int m_nWidth;
            public int Width { get { return m_nWidth; } set { m_nWidth = value; OnPropertyChanged("Width"); } }

            private int m_nHeight;
            public int Height { get { return m_nHeight; } set { m_nHeight = value; OnPropertyChanged("Height"); } }

            public CSelectArea()
            {

            }

            /// <summary>
            /// The constructors write the fields directly, so their values skip the clamp and raise
            /// no notifications.
            /// </summary>
            public CSelectArea(int nx, int ny, int nw, int nh)
            {
                m_nStartX = nx;
                m_nStartY = ny;
                m_nWidth = nw;
                m_nHeight = nh;
            }

            public CSelectArea(CSelectArea area)
            {
                m_nStartX = area.m_nStartX;
                m_nStartY = area.m_nStartY;
                m_nWidth = area.m_nWidth;
                m_nHeight = area.m_nHeight;
            }

        }
    }
}
