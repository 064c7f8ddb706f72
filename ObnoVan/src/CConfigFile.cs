/*
 * Groups configuration state in public fields and properties: distributor ports, products,
 * main-device info, and monitor, light, LED connection, gamma and detect settings, plus boot,
 * network and timing options. Only three members get defaults in the constructor, and every
 * collection and model reference starts null.
 */
using SoldeTia;
using SoldeTia.Gamma;
using SoldeTia.Light;
using SoldeTia.LedConnect;
using SoldeTia.LedMonitor;
using SoldeTia.MainDevice;
using System;
using System.Collections.ObjectModel;

namespace ObnoVan
{
    public class CConfigFile
    {
        public CConfigFile()
        {
            // The defaults are at most 8 distributor ports and a free time of 11.
            m_nDisMaxPortNum = 8;
            m_FreeTime = 11;
            // The EDID defaults to the text "1024 * 768", because the d format prints each integer
            // as plain digits.
            m_EDID = string.Format("{0:d} * {1:d}",  1024, 768);
        }
        
        public ObservableCollection<CDistributorPortModel> m_listDisPortModelAll;
        public int m_nDisMaxPortNum;
        public ObservableCollection<CDistributorPortModel> m_listDisPortSelected;
        public ObservableCollection<CProductModel> m_listProductModelAll;
        public ObservableCollection<CProductModel> m_listProductSelected;
        public ObservableCollection<MainInfomationModel> m_listMainInfo;
        public int m_nSelectMainIndex { get; set; }
        public CMonitorSetModel m_cMonitorSet { get; set; }
        public CLightModel m_cLightModel { get; set; }
        public ObservableCollection<CLedConnectData> m_cLedConnectData;
        public CGammaModel m_cGammaModel;
        public DetectSetModel m_detectSetModel { get; set; }
        public SoftVersion SoftVersion;
        public Boolean m_isBootUp { get; set; }
        public Boolean m_InteractionBootStart { get; set; }
        public bool m_isNetwork { get; set; }
        public int m_FreeTime { get; set; }
        public string m_EDID { get; set; }
    }
}
