/*
 * Maintains an editable table of sensor rows, each with a start and end lux and a colour
 * temperature index, plus a separate edit buffer. Adding copies the buffer into a new row after
 * validation, deleting removes the selected row and reselects a neighbour, and choosing a row
 * copies it into the buffer. After each add or delete the table is rebuilt ordered by start lux
 * and renumbered from 1. One constructor wraps an existing collection; the other starts empty and
 * makes adding depend on the selection in an auto-light view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.Light;
using ObnoVan.Utilities;

namespace ObnoVan.Light
{
    public class SensorViewModel : ViewModelBase
    {
        //列表字段
        private ObservableCollection<CSensorModel> m_listSensorModel;
        /// <summary>
        /// Edit buffer; only copies of it enter the list. The collection constructor leaves it
        /// null, so adding does nothing until CurSensorModel is set.
        /// </summary>
        private CSensorModel m_cCurSensorModel;
        //选择索引
        private int m_nSelectIndex;
        /// <summary>
        /// Null when built from the collection constructor, which skips the auto-light selection
        /// check in ExecuteAddSensorSet.
        /// </summary>
        [XmlIgnore]
        private AutoLightViewModel m_vmAutoLight;
        public ObservableCollection<CSensorModel> ListSensorModel
        {
            get { return m_listSensorModel; }
            set
            {
                m_listSensorModel = value;
                OnPropertyChanged("ListSensorModel");
            }
        }
        public CSensorModel CurSensorModel
        {
            get { return m_cCurSensorModel; }
            set
            {
                m_cCurSensorModel = value;
                OnPropertyChanged("CurSensorModel");
            }
        }
        public int SelectIndex
        {
            get { return m_nSelectIndex; }
            set
            {
                m_nSelectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }
        //展开的构造函数
        public SensorViewModel(ObservableCollection<CSensorModel> modelList)
        {
            // The collection is kept by reference, so adds, deletes and re-sorts change the
            // caller's collection.
            m_listSensorModel = modelList;
            AddSensorSet = new RelayCommand(ExecuteAddSensorSet);
            DeleteSensorSet = new RelayCommand(ExecuteDeleteSensorSet); ;
            ChangeSelectIndex = new RelayCommand(ExecuteChangeSelectIndex);
        }
        public SensorViewModel(AutoLightViewModel vmAutoLight)
        {
            m_vmAutoLight = vmAutoLight;
            m_listSensorModel = new ObservableCollection<CSensorModel>();
            m_cCurSensorModel = new CSensorModel();
            AddSensorSet = new RelayCommand(ExecuteAddSensorSet);
            DeleteSensorSet = new RelayCommand(ExecuteDeleteSensorSet); ;
            ChangeSelectIndex = new RelayCommand(ExecuteChangeSelectIndex);
        }
        //添加传感器的触发器
        [XmlIgnore]
        public RelayCommand AddSensorSet
        {
            get;
            private set;
        }
        //执行添加数组的方法
        private void ExecuteAddSensorSet()
        {
            // Adding is refused when the linked auto-light list is empty or has no valid selected
            // row, such as SelectIndex -1 or equal to its Count.
            if (m_vmAutoLight != null && (m_vmAutoLight.ListAutoLightModel == null || m_vmAutoLight.ListAutoLightModel.Count == 0 || m_vmAutoLight.SelectIndex == -1 || m_vmAutoLight.SelectIndex >= m_vmAutoLight.ListAutoLightModel.Count))
            {
                return;
            }
            if (m_cCurSensorModel == null)
            {
                return;
            }
            if (ListSensorModel == null)
            {
                return;
            }
            // Caps the table at 20 rows; a further add returns silently.
            if (ListSensorModel.Count >= 20)
            {
                return;
            }
            // Equal start and end lux pass; only a reversed range is rejected with a tip.
            if (m_cCurSensorModel.EndLux < m_cCurSensorModel.StartLux)
            {
                string strMsg = "结束照度需大于或等于起始照度!";
                strMsg = MainViewModel.GetTextValue("LuxGreater");
                Messenger.Default.Send<object>(strMsg, "Message_Tip");
                return;
            }
            //不能包含相同的开始照度
            bool bIncludeSame = false;
            // Start lux serves as the row key, since SensorDataSort matches rows by it.
            for (int i = 0; i < ListSensorModel.Count; i++)
            {
                if (m_cCurSensorModel.StartLux == ListSensorModel[i].StartLux)
                {
                    bIncludeSame = true;
                    break;
                }
            }
            if (bIncludeSame)
            {
                string strMsg = "已存在同样的起始照度!";
                strMsg = MainViewModel.GetTextValue("LuxSame");
                Messenger.Default.Send<object>(strMsg, "Message_Tip");
                return;
            }
            CSensorModel newModel = new CSensorModel();
            newModel.CopyData(m_cCurSensorModel);
            // Provisional number; the sort renumbers every row. Example: rows at 100 and 500 lux
            // plus a new 300 end as 100, 300, 500 numbered 1, 2, 3.
            newModel.No = ListSensorModel.Count + 1;
            // ColorTem is used as an index, so it must lie within ColorTemArray.
            newModel.StrColorTem = new CLightMethod().ColorTemArray[newModel.ColorTem];
            ListSensorModel.Add(newModel);
            SensorDataSort();
        }
        //删除传感器的触发器
        [XmlIgnore]
        public RelayCommand DeleteSensorSet
        {
            get;
            private set;
        }
        //执行删除数组的方法
        private void ExecuteDeleteSensorSet()
        {
            try
            {
                if (m_nSelectIndex == -1)
                {
                    return;
                }
                if (m_nSelectIndex >= m_listSensorModel.Count)
                {
                    return;
                }
                int nSelectedIndex = m_nSelectIndex;

                // The selection is cleared before the row is removed and the table rebuilt.
                SelectIndex = -1;
                //从列表中移除
                ListSensorModel.RemoveAt(nSelectedIndex);
                SensorDataSort();
                //将当前数组选中
                int nNewIndex = nSelectedIndex - 1;
                if (ListSensorModel.Count == 0)
                {
                    SelectIndex = -1;
                }
                else
                {
                    if (nNewIndex == -1)
                    {
                        SelectIndex = 0;
                    }
                    else
                    {
                        SelectIndex = nNewIndex;
                    }
                }
            }
            catch
            {
                // Any exception during deletion ends here, after this console line.
                System.Console.WriteLine("ExecuteDeleteSensorSet--exception!");
            }
        }
        //从列表中选择
        [XmlIgnore]
        public RelayCommand ChangeSelectIndex
        {
            get;
            private set;
        }
        //执行显示数组数据到当前表中
        private void ExecuteChangeSelectIndex()
        {
            if (m_nSelectIndex == -1)
            {
                return;
            }
            if (m_nSelectIndex >= ListSensorModel.Count)
            {
                return;
            }
            // The selected row's data goes into a fresh object, so the buffer is a separate
            // instance from the list entry.
            CSensorModel newModel = new CSensorModel();
            newModel.CopyData(ListSensorModel[m_nSelectIndex]);
            CurSensorModel = newModel;
        }

        #region 数据排序
        //传感器排序(按照开始照度升序)
        private bool SensorDataSort()
        {
            // Snapshots each row before the collection is cleared, since the rebuild reads only
            // from the snapshot.
            List<CSensorModel> listOldSensor = new List<CSensorModel>();
            List<long> listStartLux = new List<long>();
            for (int i = 0; i < ListSensorModel.Count; i++)
            {
                listOldSensor.Add(new CSensorModel(ListSensorModel[i]));
                listStartLux.Add(ListSensorModel[i].StartLux);
            }
            // Rows are rebuilt in the order SelectSort leaves listStartLux; each value takes the
            // first snapshot row with that start lux, so two rows sharing one would yield the
            // first twice.
            Utilities.CGlobalFunction.SelectSort(listStartLux);
            ListSensorModel.Clear();
            for (int i = 0; i < listStartLux.Count; i++)
            {
                for (int j = 0; j < listOldSensor.Count; j++)
                {
                    if (listStartLux[i] == listOldSensor[j].StartLux)
                    {
                        CSensorModel newModel = new CSensorModel(listOldSensor[j]);
                        newModel.No = i + 1;
                        ListSensorModel.Add(newModel);
                        break;
                    }
                }
            }
            // Always true; neither caller reads it.
            return true;
        }
        #endregion 
    }
}
