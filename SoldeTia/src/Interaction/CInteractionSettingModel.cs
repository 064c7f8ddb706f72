/*
 * Settings for one interactive box: where its display area starts on the large screen, the box
 * size, the sensor group ID and the response mode, each stored with a change notification. The
 * constructor also lays out sixteen sensor cells as a 4 by 4 grid over the box, numbering the
 * cells column by column, and creates four sensor areas. The grid is computed once from the
 * default 80 by 80 box, and setting BoxWidth or BoxHeight later does not resize the cells.
 */
using System.Drawing;

namespace SoldeTia.Interaction
{
    public class CInteractionSettingModel : ModelBase
    {
        private int m_nLedStartX;
        private int m_nLedStartY;
        private int m_nBoxWidth;
        private int m_nBoxHeight;
        private int m_nGroupIndex;
        private int m_nRespondMode;

        /// <summary>
        /// 显示区域在大屏上的横坐标（LedStartX）取值范围：0-1920
        /// </summary>
        public int LedStartX
        {
            get { return m_nLedStartX; }
            set
            {
                // The documented ranges are not enforced here or in the other setters; any int is
                // stored.
                m_nLedStartX = value;
                OnPropertyChanged("LedStartX");
            }
        }

        /// <summary>
        /// 显示区域在大屏上的纵坐标（LedStartY）取值范围：0-1080
        /// </summary>
        public int LedStartY
        {
            get { return m_nLedStartY; }
            set
            {
                m_nLedStartY = value;
                OnPropertyChanged("LedStartY");
            }
        }

        /// <summary>
        /// 盒子的宽 取值范围：10-400
        /// </summary>
        public int BoxWidth
        {
            get { return m_nBoxWidth; }
            set
            {
                m_nBoxWidth = value;
                OnPropertyChanged("BoxWidth"); 
            }
        }

        /// <summary>
        /// 盒子的高 取值范围：10-400
        /// </summary>
        public int BoxHeight
        {
            get { return m_nBoxHeight; }
            set
            {
                m_nBoxHeight = value;
                OnPropertyChanged("BoxHeight");
            }
        }

        /// <summary>
        /// 传感器ID 0-9
        /// </summary>
        public int GroupIndex
        {
            get { return m_nGroupIndex; }
            set
            {
                m_nGroupIndex = value;
                OnPropertyChanged("GroupIndex"); 
            }
        }

        /// <summary>
        /// 0光敏  1距离
        /// </summary>
        public int RespondMode
        {
            get { return m_nRespondMode; }
            set 
            {
                m_nRespondMode = value;
                OnPropertyChanged("RespondMode");
            }
        }

        /// <summary>
        /// Both arrays are filled in the constructor; a cell's array slot is its row-major grid
        /// position, which differs from its nIndex.
        /// </summary>
        public CSensorLocation[] m_cSensorLocation { get; set; }
        public CSensorArea[] m_cSensorArea { get; set; }

        public CInteractionSettingModel()
        {
            m_nGroupIndex = 0;

            m_nBoxWidth = 80;
            m_nBoxHeight = 80;

            // Fixed sizes: 16 cells for a 4 by 4 grid and 4 areas.
            m_cSensorLocation = new CSensorLocation[16];
            m_cSensorArea = new CSensorArea[4];

            // Maps grid position pos = i*4+j (row i, column j) to j*4+i, a column-major number:
            // row 0 column 1 (pos 1) gets 4, and row 1 column 0 (pos 4) gets 1.
            int[] index = new int[16] { 0, 4, 8, 12, 1, 5, 9, 13, 2, 6, 10, 14, 3, 7, 11, 15 };
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    int pos = i * 4 + j;
                    m_cSensorLocation[pos] = new CSensorLocation();
                    // Each cell is a quarter of the box in each direction, using integer division;
                    // with the 80 by 80 default, the cell at row 2, column 3 starts at (60, 40)
                    // and is 20 by 20. A width not divisible by 4 would leave the remainder
                    // uncovered on the right.
                    m_cSensorLocation[pos].m_ptStart = new Point(m_nBoxWidth / 4 * j, m_nBoxHeight / 4 * i);
                    m_cSensorLocation[pos].m_szSize = new Size(m_nBoxWidth / 4, m_nBoxHeight / 4);

                    m_cSensorLocation[pos].nIndex = index[pos];
                }
            }

            // Areas are numbered 0 to 3 in array order and all start at the origin; unlike the
            // cells, they have no size.
            int[] indexarea = new int[4] { 0, 1, 2, 3 };
            for (int i = 0; i < 4; i++)
            {
                m_cSensorArea[i] = new CSensorArea();
                m_cSensorArea[i].nArea = indexarea[i];
                m_cSensorArea[i].m_ptStart = new Point(0, 0);
            }
            
        }
    }

    public class CSensorLocation
    {
        public Point m_ptStart { get; set; }
        /// <summary>
        /// A public field rather than a property: because Size is a struct, code can change
        /// m_szSize.Width in place, while m_ptStart, a property, must be reassigned as a whole
        /// Point.
        /// </summary>
        public Size m_szSize;
        public int nIndex { get; set; }
    }
    public class CSensorArea
    {
        public Point m_ptStart { get; set; }
        public int nArea { get; set; }
    }
}
