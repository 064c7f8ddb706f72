/*
 * Backs the detail dialog for one main controller. The constructor builds everything at once:
 * address and type index from the MainInfomationModel, one "port:width*height" line per output
 * port that carries boxes, and the serial number read over the device link. SendDisplayType later
 * writes the distributor type back as a parameter page. Each device access opens its own
 * CGaldefenSystem and closes it afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using ObnoVan.LedConnect;

namespace ObnoVan.MainDevice
{
    /// <summary>
    /// 主控详情对话框（MainDeviceDetailView）的视图模型：序列号（主控信息页0x10000000第2～7字节）、地址、
    /// 各输出口带载的屏幕、分配器类型。原代码中没有分配器类型的页地址，这里定为：
    ///   0x10000D00 主控参数页：[0] 分配器类型（1 T4、2 GTM、3 T41）
    /// </summary>
    public class MainDeviceDetailViewModel : ViewModelBase
    {
        public const uint m_uMcuParamPage = 0x10000D00;
        private string m_strSerialNumber = string.Empty;
        private string m_strIp;
        private ObservableCollection<string> m_listChildScreen = new ObservableCollection<string>();
        private int m_nDisplayCombinationType;
        /// <summary>
        /// Keys 0 to 2 line up with DisTypeIndex values, and the combo box binds to this list.
        /// </summary>
        private List<KeyValuePair<int, string>> m_listDisplayCombinationType = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(0, "T4"), new KeyValuePair<int, string>(1, "GTM"), new KeyValuePair<int, string>(2, "T41"),
        };

        public MainDeviceDetailViewModel(MainInfomationModel main, CLedConnectData data)
        {
            // SerialPortName holds either a serial port name or, for network devices, the device
            // IP, so it is shown as the address.
            m_strIp = main.SerialPortName;
            m_nDisplayCombinationType = main.DisTypeIndex;
            CCalLedConnect cal = new CCalLedConnect();
            for (int i = 0; i < data.MainPortData.Length; i++)
            {
                // Ports without boxes are skipped, but the label keeps the port's 1-based number:
                // boxes only on ports 1 and 3 give "1:…" and "3:…".
                if (data.MainPortData[i].ListShapes.Count == 0) continue;
                Size size = cal.GetMainPortLoadSize(data.MainPortData[i]);
                m_listChildScreen.Add((i + 1) + ":" + size.Width + "*" + size.Height);
            }

            CGaldefenSystem galdefen = new CGaldefenSystem();
            byte[] byInfo = new byte[256];
            // Short-circuit order: the page is read only if the controller is marked connected and
            // the port opens. Otherwise the serial number stays empty.
            if (main.ConnectedNormal && galdefen.OpenSerial(main.SerialPortName, main.MainType)
                && galdefen.ReadMainPage(0x10000000, byInfo, 256))
            {
                // Six bytes starting at offset 2 (bytes 2 to 7 of the info page) are decoded as
                // ASCII.
                m_strSerialNumber = Encoding.ASCII.GetString(byInfo, 2, 6);
            }
            // Close is called on every path, including when OpenSerial was never attempted.
            galdefen.CloseSerial();
        }

        public string SerialNumber
        {
            get { return m_strSerialNumber; }
        }

        public string Ip
        {
            get { return m_strIp; }
        }

        /// <summary>
        /// 有箱体的输出口："口号:带载宽*高"
        /// </summary>
        public ObservableCollection<string> ChildScreenDeatils
        {
            get { return m_listChildScreen; }
        }

        /// <summary>
        /// 分配器类型序号（DisTypeIndex，类型 = 序号 + 1）
        /// </summary>
        public int DisplayCombinationType
        {
            get { return m_nDisplayCombinationType; }
            set
            {
                m_nDisplayCombinationType = value;
                OnPropertyChanged("DisplayCombinationType");
            }
        }

        public List<KeyValuePair<int, string>> DisplayCombinationTypeEnumList
        {
            get { return m_listDisplayCombinationType; }
        }

        /// <summary>
        /// 把主控的分配器类型写到主控参数页
        /// </summary>
        public bool SendDisplayType(MainInfomationModel main)
        {
            CGaldefenSystem galdefen = new CGaldefenSystem();
            byte[] byPage = new byte[256];
            // Only byte 0 is set. The whole 256-byte page is written, so every other byte of the
            // page goes to the device as zero.
            byPage[0] = main.DistributorType;
            // Nothing is written unless the controller is marked connected and the port opens; the
            // result is false in either case.
            bool bRet = main.ConnectedNormal && galdefen.OpenSerial(main.SerialPortName, main.MainType)
                && galdefen.WriteMainPage(m_uMcuParamPage, byPage, 256);
            galdefen.CloseSerial();
            return bRet;
        }
    }
}
