/*
 * Holds bindable metadata for an upgrade file package: firmware, hardware and software info texts,
 * the author, the file name without extension, a creation time text and the file path, plus a list
 * of state messages. Each setter stores the value and notifies under its property name.
 */
using System;
using System.Collections.ObjectModel;

namespace SoldeTia.UpgradeFile
{
    public class CFilePackageModel : ModelBase
    {
        /// <summary>
        /// Created in the constructor, so this is non-null on a new instance. Adding items notifies
        /// through the collection itself; replacing the collection notifies through the setter.
        /// </summary>
        ObservableCollection<string> m_listState;
        public ObservableCollection<string> ListState
        {
            get { return m_listState; }
            set { 
                m_listState = value;
                OnPropertyChanged("ListState");
            }
        }

        private string m_strFirmwareInfo;

        public string FirmwareInfo
        {
            get { return m_strFirmwareInfo; }
            set { 
                m_strFirmwareInfo = value;
                OnPropertyChanged("FirmwareInfo");
            }
        }

        private string m_strHardwareInfo;
        public string HardwareInfo
        {
            get { return m_strHardwareInfo; }
            set { 
                m_strHardwareInfo = value;
                OnPropertyChanged("HardwareInfo");
            }
        }

        private string m_strSoftwareInfo;
        public string SoftwareInfo
        {
            get { return m_strSoftwareInfo; }
            set { 
                m_strSoftwareInfo = value;
                OnPropertyChanged("SoftwareInfo");
            }
        }
        private string m_strAuthor;
        public string Author
        {
            get { return m_strAuthor; }
            set { 
                m_strAuthor = value;
                OnPropertyChanged("Author");
            }
        }

        private string m_strFileNameWithoutExtension;

        public string FileNameWithoutExtension
        {
            get { return m_strFileNameWithoutExtension; }
            set { 
                m_strFileNameWithoutExtension = value;
                OnPropertyChanged("FileNameWithoutExtension");
            }
        }

        /// <summary>
        /// Kept as a string rather than a DateTime, so its format is whatever the caller writes; it
        /// starts empty.
        /// </summary>
        private String m_strFileCreateTime;

        public String FileCreateTime
        {
            get { return m_strFileCreateTime; }
            set { 
                m_strFileCreateTime = value;
                OnPropertyChanged("FileCreateTime");
            }
        }

        private string m_strFilePath;

        public string FilePath
        {
            get { return m_strFilePath; }
            set { 
                m_strFilePath = value;
                OnPropertyChanged("FilePath");
            }
        }


        /// <summary>
        /// Defaults are written to the fields without notifications: "v1.0.0" for hardware and
        /// software, "Author" for the author, and empty strings for time, path and firmware.
        /// FileNameWithoutExtension is not set and stays null.
        /// </summary>
        public CFilePackageModel()
        {
            m_listState = new ObservableCollection<string>();
            m_strHardwareInfo = "v1.0.0";
            m_strSoftwareInfo = "v1.0.0";
            m_strAuthor = "Author";
            m_strFileCreateTime = "";
            m_strFilePath = "";
            m_strFirmwareInfo = "";
        }
    }
}
