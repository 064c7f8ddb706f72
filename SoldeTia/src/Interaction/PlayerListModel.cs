/*
 * Root of the player configuration file, written as PlayerConfig: the list of play items, the
 * current item, the player's layout and readings, an operation flag and a playing flag. Each
 * property stores its value and calls OnPropertyChanged. Nothing is created up front, so
 * FlashList, PlayItem and PlayerInfo stay null until set or read from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SoldeTia.Interaction
{
    /// <summary>
    /// 播放列表模型
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "PlayerConfig")]
    public class PlayerListModel : ModelBase
    {
        private int operationFlag;
        private FlashModel playItem;
        private PlayerModel playerInfo;
        private List<FlashModel> flashList;
        private bool isPlaying;

        /// <summary>
        /// 播放项目列表
        /// </summary>
        [XmlElement(ElementName = "FlashList")]
        public List<FlashModel> FlashList
        {
            // With [XmlElement] on the list, each FlashModel is written as its own FlashList
            // element with no wrapper; adding items to the list raises no notification, only
            // replacing it does.
            get { return flashList; }
            set
            {
                flashList = value;
                OnPropertyChanged("FlashList");
            }
        }


        /// <summary>
        /// 播放项
        /// </summary>
        [XmlElement(ElementName = "PlayItem")]
        public FlashModel PlayItem
        {
            // PlayItem is serialized as its own element and is not tied to FlashList, so after
            // reading a file it is a separate object even if its values match a list entry.
            get { return playItem; }
            set
            {
                playItem = value;
                OnPropertyChanged("PlayItem");
            }
        }

        /// <summary>
        /// 播放器模型
        /// </summary>
        [XmlElement(ElementName = "PlayerInfo")]
        public PlayerModel PlayerInfo
        {
            get { return playerInfo; }
            set
            {
                playerInfo = value;
                OnPropertyChanged("PlayerInfo");
            }
        }

        /// <summary>
        /// 是否当前处于播放
        /// </summary>
        [XmlElement(ElementName = "OperationFlag")]
        public int OperationFlag
        {
            get { return operationFlag; }
            set
            {
                operationFlag = value;
                OnPropertyChanged("OperationFlag");
            }
        }

        [XmlElement(ElementName = "IsPlaying")]
        public bool IsPlaying
        {
            // Separate from OperationFlag: IsPlaying is a bool, OperationFlag an int, and neither
            // setter touches the other.
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                OnPropertyChanged("IsPlaying");
            }
        }
    }
}
