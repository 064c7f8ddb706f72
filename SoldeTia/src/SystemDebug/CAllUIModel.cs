/*
 * Holds the bindable state of the register debug pages in three parallel groups: a base register
 * group, a memory register group (suffix 2) and a batch read/write group (suffix 3). Each group
 * has its own list of RegModel rows, an address string, a length, a file name and select flags.
 * The second and third groups add port, distributor, flash and erase choices. RegModel carries
 * four independent select/number/value triples per row. All setters store the value and call
 * OnPropertyChanged with their own property name; nothing here parses, validates or links the
 * groups.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.SystemDebug
{
    /// <summary>
    /// Only the constructor sets defaults. Fields it does not touch keep C# defaults, so the three
    /// row lists start null, indices start at 0 and flags start false.
    /// </summary>
    public class CAllUIModel : ModelBase
    {
        #region Register
        /// <summary>
        /// Rows of the base register group; this is null until a caller assigns a collection, so
        /// binding to or enumerating it before then sees null.
        /// </summary>
        private ObservableCollection<RegModel> m_listBaseRegModel;
        public ObservableCollection<RegModel> ListBaseRegModel
        {
            get { return m_listBaseRegModel; }
            set { 
                m_listBaseRegModel = value;
                OnPropertyChanged("ListBaseRegModel");
            }
        }


        /// <summary>
        /// The address is kept as text and starts as "00000000". The setter does not parse or check
        /// it, so any string can be stored.
        /// </summary>
        private string m_strOprAddr;

        public string OprAddr
        {
            get { return m_strOprAddr; }
            set { 
                m_strOprAddr = value;
                OnPropertyChanged("OprAddr");
            }
        }

        private string m_strFileName;

        public string FileName
        {
            get { return m_strFileName; }
            set { 
                m_strFileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Length for the same group, starting at 256. No range is enforced, so zero or negative
        /// values are stored as given.
        /// </summary>
        private int m_nOprLength;

        public int OprLength
        {
            get { return m_nOprLength; }
            set { 
                m_nOprLength = value;
                OnPropertyChanged("OprLength");
            }
        }

        /// <summary>
        /// AllSelect is a plain flag. Setting it does not change IsSelected on the rows in
        /// ListBaseRegModel, so any select-all behaviour must be applied to the rows by the caller.
        /// </summary>
        private bool m_bAllSelect;

        public bool AllSelect
        {
            get { return m_bAllSelect; }
            set { 
                m_bAllSelect = value;
                OnPropertyChanged("AllSelect");
            }
        }

        private bool m_bFileSelect;
        public bool FileSelect
        {
            get { return m_bFileSelect; }
            set { 
                m_bFileSelect = value;
                OnPropertyChanged("FileSelect");
            }
        }
        #endregion Register

        #region 内存Register
        /// <summary>
        /// Memory group rows; like the other two lists, this has no initializer and starts null.
        /// </summary>
        private ObservableCollection<RegModel> m_listBaseRegModel2;
        public ObservableCollection<RegModel> ListBaseRegModel2
        {
            get { return m_listBaseRegModel2; }
            set { 
                m_listBaseRegModel2 = value;
                OnPropertyChanged("ListBaseRegModel2");
            }
        }

        private int m_nMainPortIndex;
        public int MainPortIndex
        {
            get { return m_nMainPortIndex; }
            set { 
                m_nMainPortIndex = value;
                OnPropertyChanged("MainPortIndex");
            }
        }

        /// <summary>
        /// The distributor index is text starting as "00", while the port index beside it is an int
        /// starting at 0.
        /// </summary>
        private string m_strDistributorIndex;

        public string DistributorIndex
        {
            get { return m_strDistributorIndex; }
            set { 
                m_strDistributorIndex = value;
                OnPropertyChanged("DistributorIndex");
            }
        }

        private string m_strOprAddr2;
        public string OprAddr2
        {
            get { return m_strOprAddr2; }
            set { 
                m_strOprAddr2 = value;
                OnPropertyChanged("OprAddr2");
            }
        }

        private string m_strFileName2;
        public string FileName2
        {
            get { return m_strFileName2; }
            set { 
                m_strFileName2 = value;
                OnPropertyChanged("FileName2");
            }
        }
        private int m_nOprLength2;
        public int OprLength2
        {
            get { return m_nOprLength2; }
            set { 
                m_nOprLength2 = value;
                OnPropertyChanged("OprLength2");
            }
        }

        /// <summary>
        /// IsFlash and EraseIndex start as false and 0. They are stored independently, so one does
        /// not limit the other.
        /// </summary>
        private bool m_isFlash;

        public bool IsFlash
        {
            get { return m_isFlash; }
            set { 
                m_isFlash = value;
                OnPropertyChanged("IsFlash");
            }
        }

        private int m_nEraseIndex;

        public int EraseIndex
        {
            get { return m_nEraseIndex; }
            set { 
                m_nEraseIndex = value;
                OnPropertyChanged("EraseIndex");
            }
        }

        private bool m_bAllSelect2;

        public bool AllSelect2
        {
            get { return m_bAllSelect2; }
            set { 
                m_bAllSelect2 = value;
                OnPropertyChanged("AllSelect2");
            }
        }

        private bool m_bFileSelect2;

        public bool FileSelect2
        {
            get { return m_bFileSelect2; }
            set { 
                m_bFileSelect2 = value;
                OnPropertyChanged("FileSelect2");
            }
        }


        #endregion 内存Register

        #region 批量读写UI

        /// <summary>
        /// Batch group rows, kept apart from the other two lists.
        /// </summary>
        private ObservableCollection<RegModel> m_listBaseRegModel3;
        public ObservableCollection<RegModel> ListBaseRegModel3
        {
            get { return m_listBaseRegModel3; }
            set { 
                m_listBaseRegModel3 = value;
                OnPropertyChanged("ListBaseRegModel3");
            }
        }
        private int m_nMainPortIndex3;
        public int MainPortIndex3
        {
            get { return m_nMainPortIndex3; }
            set { 
                m_nMainPortIndex3 = value;
                OnPropertyChanged("MainPortIndex3");
            }
        }

        private string m_strOprAddr3;
        public string OprAddr3
        {
            get { return m_strOprAddr3; }
            set { 
                m_strOprAddr3 = value;
                OnPropertyChanged("OprAddr3");
            }
        }

        private string m_strFileName3;

        public string FileName3
        {
            get { return m_strFileName3; }
            set { 
                m_strFileName3 = value;
                OnPropertyChanged("FileName3");
            }
        }

        private int m_nOprLength3;

        public int OprLength3
        {
            get { return m_nOprLength3; }
            set { 
                m_nOprLength3 = value;
                OnPropertyChanged("OprLength3");
            }
        }

        /// <summary>
        /// This is a byte, so only 0 to 255 can be stored; the same holds for ScanTypeIndex.
        /// </summary>
        private byte m_byScanExtendIndex;

        public byte ScanExtendIndex
        {
            get { return m_byScanExtendIndex; }
            set { 
                m_byScanExtendIndex = value;
                OnPropertyChanged("ScanExtendIndex");
            }
        }

        private string m_strDistributorIndex3;

        public string DistributorIndex3
        {
            get { return m_strDistributorIndex3; }
            set { 
                m_strDistributorIndex3 = value;
                OnPropertyChanged("DistributorIndex3");
            }
        }

        private int m_nDistributorPortIndex;

        public int DistributorPortIndex
        {
            get { return m_nDistributorPortIndex; }
            set { 
                m_nDistributorPortIndex = value;
                OnPropertyChanged("DistributorPortIndex");
            }
        }

        private byte m_byScanTypeIndex;

        public byte ScanTypeIndex
        {
            get { return m_byScanTypeIndex; }
            set { 
                m_byScanTypeIndex = value;
                OnPropertyChanged("ScanTypeIndex");
            }
        }

        /// <summary>
        /// The scan index is text starting as "000", three characters wide as against the two of
        /// DistributorIndex3.
        /// </summary>
        private string m_strScanIndex;

        public string ScanIndex
        {
            get { return m_strScanIndex; }
            set { 
                m_strScanIndex = value;
                OnPropertyChanged("ScanIndex");
            }
        }

        private bool m_isFlash3;

        public bool IsFlash3
        {
            get { return m_isFlash3; }
            set { 
                m_isFlash3 = value;
                OnPropertyChanged("IsFlash3");
            }
        }

        private int m_nEraseIndex3;
        public int EraseIndex3
        {
            get { return m_nEraseIndex3; }
            set { 
                m_nEraseIndex3 = value;
                OnPropertyChanged("EraseIndex3");
            }
        }

        private bool m_bAllSelect3;

        public bool AllSelect3
        {
            get { return m_bAllSelect3; }
            set { 
                m_bAllSelect3 = value;
                OnPropertyChanged("AllSelect3");
            }
        }

        private bool m_bFileSelect3;

        public bool FileSelect3
        {
            get { return m_bFileSelect3; }
            set { 
                m_bFileSelect3 = value;
                OnPropertyChanged("FileSelect3");
            }
        }


        #endregion 批量读写UI


        /// <summary>
        /// The constructor writes fields directly, so no notifications are raised for these
        /// defaults. Each group gets address "00000000" and length 256, and the two groups with a
        /// distributor field get "00".
        /// </summary>
        public CAllUIModel()
        {
            m_strOprAddr = "00000000";
            m_nOprLength = 256;

            //内存
            m_strOprAddr2 = "00000000";
            m_strDistributorIndex = "00";
            m_nOprLength2 = 256;

            //批量读写UI
            m_strOprAddr3 = "00000000";
            m_strScanIndex = "000";
            m_strDistributorIndex3 = "00";
            m_nOprLength3 = 256;
        }
    }

    /// <summary>
    /// Register寄存器的Model
    /// </summary>
    public class RegModel : ModelBase
    {
        /// <summary>
        /// Row of a register table with four independent groups of select flag, register number and
        /// value, with suffixes none, 2, 3 and 4. No setter touches another group, and all strings
        /// start null.
        /// </summary>
        private bool m_isSelected;

        public bool IsSelected
        {
            get { return m_isSelected; }
            set {
                m_isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Number and value are stored as strings; no parsing or format check is done here.
        /// </summary>
        private string m_strRegNo;

        public string RegNo
        {
            get { return m_strRegNo; }
            set { 
                m_strRegNo = value;
                OnPropertyChanged("RegNo");
            }
        }

        private string m_strRegValue;

        public string RegValue
        {
            get { return m_strRegValue; }
            set { 
                m_strRegValue = value;
                OnPropertyChanged("RegValue");
            }
        }

        private bool m_isSelected2;
        public bool IsSelected2
        {
            get { return m_isSelected2; }
            set { 
                m_isSelected2 = value;
                OnPropertyChanged("IsSelected2");
            }
        }

        private string m_strRegNo2;

        public string RegNo2
        {
            get { return m_strRegNo2; }
            set { 
                m_strRegNo2 = value;
                OnPropertyChanged("RegNo2");
            }
        }

        private string m_strRegValue2;

        public string RegValue2
        {
            get { return m_strRegValue2; }
            set { 
                m_strRegValue2 = value;
                OnPropertyChanged("RegValue2");
            }
        }

        /// <summary>
        /// Third group of the row. Its fields start false and null like the others, since the class
        /// has no constructor.
        /// </summary>
        private bool m_isSelected3;



        public bool IsSelected3
        {
            get { return m_isSelected3; }
            set { 
                m_isSelected3 = value;
                OnPropertyChanged("IsSelected3");
            }
        }

        private string m_strRegNo3;

        public string RegNo3
        {
            get { return m_strRegNo3; }
            set { 
                m_strRegNo3 = value;
                OnPropertyChanged("RegNo3");
            }
        }

        private string m_strRegValue3;

        public string RegValue3
        {
            get { return m_strRegValue3; }
            set { 
                m_strRegValue3 = value;
                OnPropertyChanged("RegValue3");
            }
        }

        /// <summary>
        /// Fourth group of the row. CAllUIModel has three row lists, and nothing here ties a group
        /// to a particular list.
        /// </summary>
        private bool m_isSelected4;

        public bool IsSelected4
        {
            get { return m_isSelected4; }
            set { 
                m_isSelected4 = value;
                OnPropertyChanged("IsSelected4");
            }
        }

        private string m_strRegNo4;

        public string RegNo4
        {
            get { return m_strRegNo4; }
            set { 
                m_strRegNo4 = value;
                OnPropertyChanged("RegNo4");
            }
        }

        private string m_strRegValue4;

        public string RegValue4
        {
            get { return m_strRegValue4; }
            set { 
                m_strRegValue4 = value;
                OnPropertyChanged("RegValue4");
            }
        }

    }
}
