/*
 * Hosts the debug window's tab view models and keeps their settings between sessions. The
 * constructor loads a CAllUIModel from Config\debug.config under the application folder, or starts
 * a fresh one, and hands that one instance to the main, scan and distributor debug models. The
 * interaction model gets no saved state: it plays while tab index 3 is selected and stops
 * otherwise. On Closing the interaction model is stopped, each tab's current values are copied
 * back into the same CAllUIModel, and the model is saved as XML, so the next window opens where
 * this one ended.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using SoldeTia.SystemDebug;
using ObnoVan.Commands;
using ObnoVan.Utilities;

namespace ObnoVan.SystemDebug
{
    public class SystemDebugViewModel : ViewModelBase
    {
        private MainDebugViewModel m_vmMainDebug;
        private ScanDebugViewModel m_vmScanDebug;
        private DistributorDebugViewModel m_vmDistributor;
        private InteractionDebugViewModel m_vmInteraction;

        private MainViewModel m_vmMain;
        private CAllUIModel vmModel;

        public MainDebugViewModel MainDebugViewModel
        {
            get { return this.m_vmMainDebug; }
            set
            {
                this.m_vmMainDebug = value;
                OnPropertyChanged("MainDebugViewModel");
            }
        }
        public ScanDebugViewModel ScanDebugViewModel
        {
            get { return this.m_vmScanDebug; }
            set
            {
                this.m_vmScanDebug = value;
                OnPropertyChanged("ScanDebugViewModel");
            }
        }
        public DistributorDebugViewModel DistributorDebugViewModel
        {
            get { return this.m_vmDistributor; }
            set
            {
                this.m_vmDistributor = value;
                OnPropertyChanged("DistributorDebugViewModel");
            }
        }
        public InteractionDebugViewModel InteractionDebugViewModel
        {
            get { return m_vmInteraction; }
            set
            {
                m_vmInteraction = value;
                OnPropertyChanged("InteractionDebugViewModel");
            }
        }
        public ICommand SelectionChanged
        {
            get
            {
                // The parameter must be a boxed int tab index; anything else throws
                // InvalidCastException in ChangeCommand.
                return new Commands.DelegateCommand<object>((_index) =>
                {
                    ChangeCommand(_index);
                });
            }
        }
        public ICommand Closing
        {
            get
            {
                return new Commands.DelegateCommand<object>((_index) =>
                {
                    // Runs before SaveFile, so playback has stopped before the settings are
                    // written.
                    m_vmInteraction.Stop(null);
                    SaveFile();
                });
            }
        }
        private void ChangeCommand(Object _index)
        {
            int index = (int)_index;
            if (index == 3)
                m_vmInteraction.Play(null);
            else
                m_vmInteraction.Stop(null);
        }
        /// <summary>
        /// The same path is read at construction and written on close.
        /// </summary>
        private String debugSavePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\Config\debug.config";
        public SystemDebugViewModel(MainViewModel main)
        {
            if (File.Exists(debugSavePath))
            {
                vmModel = (CAllUIModel)CUtilities.LoadFromXml(debugSavePath, typeof(CAllUIModel)) ?? new CAllUIModel();
            }
            else
            {
                vmModel = new CAllUIModel();
            }
            m_vmMain = main;

            // All three models share the one vmModel instance that SaveFile later updates and
            // writes.
            m_vmMainDebug = new MainDebugViewModel(main, vmModel);
            m_vmScanDebug = new ScanDebugViewModel(main, vmModel);
            m_vmDistributor = new DistributorDebugViewModel(main, vmModel);

            m_vmInteraction = new InteractionDebugViewModel(main);
        }
        /// <summary>
        /// Suffixes pair fields with tabs: none for the main tab, 2 for the distributor tab, 3 for
        /// the scan tab. The unsuffixed MainPortIndex, DistributorIndex, IsFlash and EraseIndex
        /// belong to the distributor tab, while ScanExtendIndex, ScanIndex, ScanTypeIndex and
        /// DistributorPortIndex belong to the scan tab. Register tables are stored by reference.
        /// </summary>
        private void SaveFile()
        {
            vmModel.OprAddr = m_vmMainDebug.OprAddr;
            vmModel.OprLength = m_vmMainDebug.OprLength;
            vmModel.FileName = m_vmMainDebug.FileName;
            vmModel.AllSelect = m_vmMainDebug.AllSelect;
            vmModel.FileSelect = m_vmMainDebug.FileSelect;
            vmModel.ListBaseRegModel = m_vmMainDebug.ListBaseRegModel;

            vmModel.OprAddr2 = m_vmDistributor.OprAddr;
            vmModel.OprLength2 = m_vmDistributor.OprLength;
            vmModel.FileName2 = m_vmDistributor.FileName;
            vmModel.AllSelect2 = m_vmDistributor.AllSelect;
            vmModel.FileSelect2 = m_vmDistributor.FileSelect;
            vmModel.MainPortIndex = m_vmDistributor.MainPortIndex;
            vmModel.DistributorIndex = m_vmDistributor.DistributorIndex;
            vmModel.IsFlash = m_vmDistributor.IsFlash;
            vmModel.EraseIndex = m_vmDistributor.EraseIndex;
            vmModel.ListBaseRegModel2 = m_vmDistributor.ListBaseRegModel;

            vmModel.OprAddr3 = m_vmScanDebug.OprAddr;
            vmModel.ScanExtendIndex = m_vmScanDebug.ScanExtendIndex;
            vmModel.ScanIndex = m_vmScanDebug.ScanIndex;
            vmModel.DistributorIndex3 = m_vmScanDebug.DistributorIndex;
            vmModel.DistributorPortIndex = m_vmScanDebug.DistributorPortIndex;
            vmModel.ScanTypeIndex = m_vmScanDebug.ScanTypeIndex;
            vmModel.OprLength3 = m_vmScanDebug.OprLength;
            vmModel.FileName3 = m_vmScanDebug.FileName;
            vmModel.AllSelect3 = m_vmScanDebug.AllSelect;
            vmModel.FileSelect3 = m_vmScanDebug.FileSelect;
            vmModel.MainPortIndex3 = m_vmScanDebug.MainPortIndex;
            vmModel.IsFlash3 = m_vmScanDebug.IsFlash;
            vmModel.EraseIndex3 = m_vmScanDebug.EraseIndex;
            vmModel.ListBaseRegModel3 = m_vmScanDebug.ListBaseRegModel;
            CUtilities.SaveToXml(debugSavePath, vmModel);
        }
    }
}
