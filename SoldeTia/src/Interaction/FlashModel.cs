/*
 * One play-list entry: the file's name and path, how long to play it and whether it is an
 * executable, each stored with a change notification and written under the element name on its
 * property. The class has no [XmlRoot], so inside PlayerListModel its element is named by the
 * containing property, FlashList or PlayItem. With no constructor, the strings start null,
 * PlayTime 0 and IsExeFile false.
 */
using System;
using System.Xml.Serialization;

namespace SoldeTia.Interaction
{
    /// <summary>
    /// 播放项目模型
    /// </summary>
    [Serializable]
    public class FlashModel: ModelBase
    {
        /// <summary>
        /// 播放文件名称
        /// </summary>
        private string fileName;
        /// <summary>
        /// 播放文件的路径
        /// </summary>
        private string filePath;
        /// <summary>
        /// 播放时长
        /// </summary>
        private int playTime;

        /// <summary>
        /// 是否为可执行文件
        /// </summary>
        private bool isexefile;

        /// <summary>
        /// 播放文件名称
        /// </summary>
        [XmlElement(ElementName = "FileName")]
        public string FileName 
        {
            get { return fileName; }
            set 
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// 播放条目文件路径
        /// </summary>
        [XmlElement(ElementName = "FilePath")]
        public string FilePath 
        {
            get { return filePath; }
            set 
            {
                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// 播放时长
        /// </summary>
        [XmlElement(ElementName = "PlayTime")]
        public int PlayTime 
        {
            // No check against zero or negative values; any int is stored.
            get { return playTime; }
            set 
            {
                playTime = value;
                OnPropertyChanged("PlayTime");
            }
        }

        /// <summary>
        /// 是否为可执行文件
        /// </summary>
        [XmlElement(ElementName = "IsExeFile")]
        public bool IsExeFile 
        {
            // XmlSerializer writes only the public property, under IsExeFile, never the private
            // isexefile field.
            get { return isexefile; }
            set 
            {
                isexefile = value;
                OnPropertyChanged("IsExeFile");
            }
        }
    }
}
