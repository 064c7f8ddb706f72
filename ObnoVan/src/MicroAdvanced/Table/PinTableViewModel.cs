/*
 * Shows the shared pin array as one row per 2-bit field and can reset the rows to a default. The
 * constructor unpacks every byte of m_byPinNCArray into four rows whose PinValue is the field in
 * binary text. The parent view model's OK and pin send later pack the rows back the same way.
 * DefaultPinCmd replaces the collection with 2048 rows of "1" and does not touch the data object.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SoldeTia.MicroAdvanced;
using SoldeTia.MicroAdvanced.Table;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced.Table
{
    public class PinTableViewModel : ViewModelBase
    {
        ObservableCollection<CPinTableModel> m_listPinTableModel;

        CMicroAdvancedData m_cMicroAdvancedData;

        public ObservableCollection<CPinTableModel> ListPinTableModel
        {
            get
            {
                return m_listPinTableModel;
            }

            set
            {
                m_listPinTableModel = value;
                OnPropertyChanged("ListPinTableModel");
            }
        }

        public PinTableViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvancedData = data;
            InitParameter();
        }

        void InitParameter()
        {
            // Four fields per byte, most significant first: 0x87 unpacks to 2, 0, 1, 3. The row
            // count is four times the array length, while the packing side needs at least 2048
            // rows.
            byte[] newPinStatus = new byte[m_cMicroAdvancedData.m_byPinNCArray.Length * 4];
            for (int i = 0; i < m_cMicroAdvancedData.m_byPinNCArray.Length; i++)
            {
                newPinStatus[i * 4] = (byte)((m_cMicroAdvancedData.m_byPinNCArray[i] >> 6) & 0x03);
                newPinStatus[i * 4 + 1] = (byte)((m_cMicroAdvancedData.m_byPinNCArray[i] >> 4) & 0x03);
                newPinStatus[i * 4 + 2] = (byte)((m_cMicroAdvancedData.m_byPinNCArray[i] >> 2) & 0x03);
                newPinStatus[i * 4 + 3] = (byte)(m_cMicroAdvancedData.m_byPinNCArray[i] & 0x03);
            }
            List<CPinTableModel> tmpList = new List<CPinTableModel>();
            for (int i = 0; i < newPinStatus.Length; i++)
            {
                CPinTableModel tmp = new CPinTableModel();
                tmp.NO = i;
                // Binary text without padding: 0 is "0", 2 is "10", 3 is "11". The parent parses
                // it back in base 2.
                tmp.PinValue = Convert.ToString(newPinStatus[i], 2);
                tmpList.Add(tmp);
            }
            ListPinTableModel = new ObservableCollection<CPinTableModel>(tmpList);
        }

        public System.Windows.Input.ICommand DefaultPinCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                    {
                        try
                        {

                            // 2048 rows of 1 pack to 512 bytes of 0x55 on OK or send. Setting the
                            // property replaces every row; the data object changes only when the
                            // parent packs the rows.
                            byte[] defaultPinStatus = new byte[2048];
                            for (int i = 0; i < 2048; i++)
                            {
                                defaultPinStatus[i] = 1;
                            }

                            List<CPinTableModel> tmpList = new List<CPinTableModel>();


                            for (int i = 0; i < defaultPinStatus.Length; i++)
                            {
                                CPinTableModel tmp = new CPinTableModel();
                                tmp.NO = i;
                                tmp.PinValue = Convert.ToString(defaultPinStatus[i], 2);
                                tmpList.Add(tmp);
                            }
                            ListPinTableModel = new ObservableCollection<CPinTableModel>(tmpList);
                        }
                        catch
                        {
                            Console.WriteLine("DefaultPinCmd-->Exception!");
                        }
                    });
            }
        }
    }
}
