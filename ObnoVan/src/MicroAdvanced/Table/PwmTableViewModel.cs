/*
 * Builds a 256-row PWM table for display from the raw bytes of a CMicroAdvancedData object, and
 * rebuilds it on request. The constructor and the recalculate command both go through
 * InitParameter, which replaces the whole bound collection instead of editing rows.
 */
namespace ObnoVan.MicroAdvanced.Table
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using SoldeTia.MicroAdvanced;
    using SoldeTia.MicroAdvanced.Table;
    using ObnoVan.Commands;

    public class PwmTableViewModel : ViewModelBase
    {
        private ObservableCollection<CPwmTableModel> m_listPwmTableModel;
        private CMicroAdvancedData m_cMicroAdvancedData;

        public ObservableCollection<CPwmTableModel> ListPwmTableModel
        {
            get { return m_listPwmTableModel; }
            set
            {
                m_listPwmTableModel = value;
                OnPropertyChanged("ListPwmTableModel");
            }
        }

        public PwmTableViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvancedData = data;
            InitParameter();
        }

        public void InitParameter()
        {
            List<CPwmTableModel> list = new List<CPwmTableModel>();
            // Each row i takes its low byte from 2*i and its high byte from 2*i+1, so the table
            // must hold at least 512 bytes; e.g. bytes 0x34 and 0x12 give 0x1234 = 4660.
            for (int i = 0; i < 256; i++)
            {
                CPwmTableModel model = new CPwmTableModel();
                model.NO = i;
                int pwm = m_cMicroAdvancedData.m_byPWMTable[2 * i] + 256 * m_cMicroAdvancedData.m_byPWMTable[2 * i + 1];
                model.PwmValue = pwm;
                list.Add(model);
            }
            // Assigning through the property raises the change notification, so a bound view picks
            // up the new rows.
            ListPwmTableModel = new ObservableCollection<CPwmTableModel>(list);
        }

        public ICommand RecalculateCmd
        {
            get
            {
                return new DelegateCommand<object>(delegate(object param)
                {
                    try
                    {
                        // The data object's tables are regenerated before the rows are re-read, so
                        // the view shows the new values; any exception is only written to the
                        // console and the old rows stay.
                        m_cMicroAdvancedData.GenTables();
                        InitParameter();
                    }
                    catch
                    {
                        Console.WriteLine("RecalculateCmd-->Exception!");
                    }
                });
            }
        }
    }
}
