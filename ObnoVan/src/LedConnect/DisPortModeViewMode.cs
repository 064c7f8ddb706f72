/*
 * Keeps the list of distributor port modes for a view, the index of the chosen one, and an
 * editable copy of it in SelectDisMode. Adding checks the copy's name and total size through
 * CCalculate, fills default order arrays and appends a fresh copy. Deleting removes the chosen
 * entry but never the last one, and DeleteEnable tracks whether more than one mode exists.
 * Selecting an item reloads the copy and resets each entry's check flag and icon. Messages to the
 * view go through Messenger.Default: warnings under "AddDisPortMode" and a DisPortOrderViewModel
 * under "DisPortOrderDlg", whose confirm writes the edited mode back into this list.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeTia.LedConnect;
using GalaSoft.MvvmLight.Messaging;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ObnoVan.LedConnect
{
    public class DisPortModeViewMode : ViewModelBase
    {
        #region 变量定义
        /// <summary>
        /// Elements pass into SelectDisMode and other view models through the CDistributorPortModel
        /// copy constructor, not by reference.
        /// </summary>
        private ObservableCollection<CDistributorPortModel> m_listDisPortMode;
        /// <summary>
        /// Edits here reach ListDisPortMode only when ExecuteAddDisPortMode appends a new copy.
        /// Selecting another item replaces this object and drops unsaved edits.
        /// </summary>
        private CDistributorPortModel m_cSelectDisMode;
        /// <summary>
        /// -1 means nothing is selected; valid values run from 0 to Count - 1, and
        /// ExecuteSelectItemChanged ignores anything else.
        /// </summary>
        private int m_nSelectModeIndex;
        private int m_nDisPortNum;
        private bool m_bDeleteEnable;
        /// <summary>
        /// A value of 2 makes ExecuteAddDisPortMode check the size with JudgeModeGtm; any other
        /// value uses JudgeMode.
        /// </summary>
        private int m_nDisType;
        #endregion

        #region 构造函数
        public DisPortModeViewMode()
        {
            m_listDisPortMode = new ObservableCollection<CDistributorPortModel>(); 
            // Starts with nothing selected and a blank editable mode; DeleteEnable keeps its
            // default false while the list is empty.
            m_nSelectModeIndex = -1;
            SelectDisMode = new CDistributorPortModel();
            m_nDisPortNum = 8;
            m_nDisType = 0;

            DisPortOrderDlg = new RelayCommand(ExecuteDisPortOrderDlg);
            SelectItemChanged = new RelayCommand(ExecuteSelectItemChanged);
            AddDisPortMode = new RelayCommand(ExecuteAddDisPortMode);
            DeletePortMode = new RelayCommand(ExecuteDeletePortMode);
        }
        /// <summary>
        /// Builds an independent copy of vm: each mode goes through the copy constructor, and the
        /// last entry with IsChecked set becomes the selection. SelectModeIndex is not preset here,
        /// so it starts at 0 and entry 0 is chosen when nothing is checked. With an empty list the
        /// index stays 0 and SelectDisMode becomes a new blank mode.
        /// </summary>
        public DisPortModeViewMode(DisPortModeViewMode vm)
        {
            this.ListDisPortMode = new ObservableCollection<CDistributorPortModel>();
            for (int i = 0; i < vm.ListDisPortMode.Count; i++)
            {
                this.ListDisPortMode.Add(new CDistributorPortModel(vm.ListDisPortMode[i]));
                if (vm.m_listDisPortMode[i].IsChecked)
                {
                    this.SelectModeIndex = i;
                }
            }
            if (this.ListDisPortMode != null && this.SelectModeIndex >= 0 && this.SelectModeIndex < this.ListDisPortMode.Count)
            {
                this.SelectDisMode = new CDistributorPortModel(this.ListDisPortMode[this.SelectModeIndex]);
            }
            else
            {
                this.SelectDisMode = new CDistributorPortModel();
            }
            this.DisPortNum = vm.DisPortNum;
            if (this.ListDisPortMode.Count > 1)
            {
                this.DeleteEnable = true;
            }
            else
            {
                this.DeleteEnable = false;
            }

            // Copied through the field, so no DisType change notification is raised.
            this.m_nDisType = vm.m_nDisType;

            // The commands are created anew so they are bound to this instance's methods.
            DisPortOrderDlg = new RelayCommand(ExecuteDisPortOrderDlg);
            SelectItemChanged = new RelayCommand(ExecuteSelectItemChanged);
            AddDisPortMode = new RelayCommand(ExecuteAddDisPortMode);
            DeletePortMode = new RelayCommand(ExecuteDeletePortMode);
        }
        #endregion

        #region 属性定义
        public ObservableCollection<CDistributorPortModel> ListDisPortMode
        {
            get { return m_listDisPortMode; }
            set { m_listDisPortMode = value; OnPropertyChanged("ListDisPortMode"); }
        }
        public CDistributorPortModel SelectDisMode
        {
            get { return m_cSelectDisMode; }
            set { m_cSelectDisMode = value; OnPropertyChanged("SelectDisMode"); }
        }
        public int SelectModeIndex
        {
            get { return m_nSelectModeIndex; }
            set { m_nSelectModeIndex = value; OnPropertyChanged("SelectModeIndex"); }
        }
        public int DisPortNum
        {
            get { return m_nDisPortNum; }
            set { m_nDisPortNum = value; OnPropertyChanged("DisPortNum"); }
        }
        public bool DeleteEnable
        {
            get { return m_bDeleteEnable; }
            set { m_bDeleteEnable = value; OnPropertyChanged("DeleteEnable"); }
        }
        public int DisType
        {
            get { return m_nDisType; }
            set { m_nDisType = value; OnPropertyChanged("DisType"); }
        }
        /// <summary>
        /// XmlIgnore keeps the commands out of XmlSerializer output; both constructors recreate
        /// them.
        /// </summary>
        [XmlIgnore]
        public RelayCommand DisPortOrderDlg { get; private set; }
        [XmlIgnore]
        public RelayCommand SelectItemChanged { get; private set; }
        [XmlIgnore]
        public RelayCommand AddDisPortMode { get; private set; }
        [XmlIgnore]
        public RelayCommand DeletePortMode { get; private set; }
        #endregion

        #region 方法定义
        /// <summary>
        /// Hands the order dialog SelectDisMode and this view model; the dialog works on its own
        /// copy and, on confirm, replaces ListDisPortMode[SelectModeIndex].
        /// </summary>
        private void ExecuteDisPortOrderDlg()
        {
            DisPortOrderViewModel vm = new DisPortOrderViewModel(this.SelectDisMode, this);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(vm, "DisPortOrderDlg");
        }

        /// <summary>
        /// Acts on the SelectModeIndex already set by binding and does nothing when it is out of
        /// range. SelectDisMode becomes a new copy of the chosen entry, discarding unsaved edits.
        /// Every entry's IsChecked and icon glyph are reset so exactly one entry is checked.
        /// </summary>
        private void ExecuteSelectItemChanged()
        {
            if (m_nSelectModeIndex >= 0 && m_nSelectModeIndex < m_listDisPortMode.Count)
            {
                SelectDisMode = new CDistributorPortModel(m_listDisPortMode[m_nSelectModeIndex]);
                for (int i = 0; i < m_listDisPortMode.Count; i++)
                {
                    if (i == m_nSelectModeIndex)
                    {
                        m_listDisPortMode[i].IsChecked = true;
                        m_listDisPortMode[i].IsCheckIcon = "\xE62A";
                    }
                    else
                    {
                        m_listDisPortMode[i].IsChecked = false;
                        m_listDisPortMode[i].IsCheckIcon = "\xe68B";
                    }
                }
            }
        }

        /// <summary>
        /// Validation runs in this order: blank name, duplicate name, then size fit. Each failure
        /// sends a localized text under "AddDisPortMode" and adds nothing.
        /// </summary>
        private void ExecuteAddDisPortMode()
        {
            bool bSwap = false;
            try
            {
                // A name made only of spaces counts as empty. A null ModeName throws, and the
                // empty catch below ends the add silently.
                if (SelectDisMode.ModeName.Trim().Equals(""))
                {
                    var temp = MainViewModel.GetTextValue("ParComplete");
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(temp, "AddDisPortMode");
                    return;
                }
                string strModeName = SelectDisMode.ModeName.Trim();
                // The trimmed new name is compared case-sensitively with the stored names as they
                // are.
                for (int i = 0; i < ListDisPortMode.Count; i++)
                {
                    if (strModeName.Equals(ListDisPortMode[i].ModeName))
                    {
                        var temp = MainViewModel.GetTextValue("NameRepeat");
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(temp, "AddDisPortMode");
                        return;
                    }
                }

                CCalculate cal = new CCalculate();
                // Rotation 1 or 3 swaps width and height on the edited copy so the size checks see
                // the rotated shape: SizeX 128 and SizeY 64 are checked as 64 by 128.
                if (SelectDisMode.Rotation == 1 || SelectDisMode.Rotation == 3)
                {
                    bSwap = true;
                    int temp = SelectDisMode.SizeX;
                    SelectDisMode.SizeX = SelectDisMode.SizeY;
                    SelectDisMode.SizeY = temp;
                }
                cal.DisModeDIV(SelectDisMode.SizeX);

                Size size, disPortSize;
                // Total area is unit size times unit count: 64 by 128 units with NumX 4 and NumY 2
                // give 256 by 256.
                disPortSize = new Size(SelectDisMode.SizeX * SelectDisMode.NumX, SelectDisMode.SizeY * SelectDisMode.NumY);
                bool ret = false;
                if (DisType == 2)
                {
                    ret = cal.JudgeModeGtm(disPortSize, out size);
                }
                else
                {
                    ret = cal.JudgeMode(disPortSize, out size);
                }

                if (!ret)
                {
                    var temp = MainViewModel.GetTextValue("PortOver");
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(temp, "AddDisPortMode");
                    return;
                }

                // Default order for n = NumX * NumY units: physical addresses 0 to n-1 in data
                // order, and every unit gets the mode's rotation. IndexOrder is set to n, the next
                // address the order dialog hands out when a blank cell is clicked.
                List<int> phyList = new List<int>();
                for (int i = 0; i < SelectDisMode.NumX * SelectDisMode.NumY; i++)
                {
                    phyList.Add(i);
                }
                SelectDisMode.DisPortOrder.PhyAddress = phyList.ToArray();
                // CellPoint gives each data index its grid cell, X the column and Y the row. The
                // order dialog uses it to draw and to map clicked cells back to indices.
                SelectDisMode.DisPortOrder.CellPoint = cal.ConnectMode2AddressArray(SelectDisMode.NumX, SelectDisMode.NumY, SelectDisMode.Order);
                SelectDisMode.DisPortOrder.ViewAddress = cal.GetViewAddress(new Point(SelectDisMode.NumX, SelectDisMode.NumY), SelectDisMode.Order, new Point(SelectDisMode.SizeX, SelectDisMode.SizeY));

                List<byte> rotList = new List<byte>();
                for (int i = 0; i < SelectDisMode.NumX * SelectDisMode.NumY; i++)
                {
                    rotList.Add((byte)SelectDisMode.Rotation);
                }
                SelectDisMode.DisPortOrder.Rotation = rotList.ToArray();
                SelectDisMode.DisPortOrder.IndexOrder = rotList.Count;

                // The stored copy is taken before the finally block restores the sizes, so for
                // rotation 1 or 3 it keeps the swapped width and height. Only the new entry's
                // IsChecked is set here, and the index moves to it.
                CDistributorPortModel tempModel = new CDistributorPortModel(SelectDisMode);
                tempModel.IsChecked = true;
                ListDisPortMode.Add(tempModel);
                SelectModeIndex = ListDisPortMode.Count - 1;
                if (ListDisPortMode.Count > 1)
                {
                    DeleteEnable = true;
                }
                else
                {
                    DeleteEnable = false;
                }

            }
            catch
            { }
            finally
            {
                //编辑中的尺寸还原，再次添加时不会又被交换
                if (bSwap)
                {
                    // This also runs on the size-check early return, which happens after the swap.
                    int temp = SelectDisMode.SizeX;
                    SelectDisMode.SizeX = SelectDisMode.SizeY;
                    SelectDisMode.SizeY = temp;
                }
            }
        }

        /// <summary>
        /// Refuses to delete when one or no mode is left. The index is saved, cleared to -1 before
        /// RemoveAt, then set to 0. After deleting one of three modes, two remain, DeleteEnable
        /// stays true and the first remaining mode is selected. With no selection (-1), RemoveAt
        /// throws and the empty catch leaves the list as is.
        /// </summary>
        private void ExecuteDeletePortMode()
        {
            try
            {
                if (ListDisPortMode.Count <= 1)
                {
                    return;
                }
                int index = m_nSelectModeIndex;
                SelectModeIndex = -1;
                ListDisPortMode.RemoveAt(index);
                if (ListDisPortMode.Count <= 1)
                {
                    DeleteEnable = false;
                }
                else
                {
                    DeleteEnable = true;
                }
                SelectModeIndex = 0;
            }
            catch
            { }
        }
        #endregion
    }
}
