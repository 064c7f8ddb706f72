/*
 * Bindable row describing one network device: a name, a MainType, an IP address string and a
 * selection flag. Each setter stores the value and then raises the change for that property name.
 */
namespace SoldeTia.MainDevice
{
    public class CAddDeviceNetModel : ModelBase
    {
        private string m_strDeviceName;

        public string DeviceName
        {
            get { return m_strDeviceName; }
            set
            {
                m_strDeviceName = value;
                this.OnPropertyChanged("DeviceName");
            }
        }

        private MainType m_DeviceType;

        public MainType DeviceType
        {
            get { return m_DeviceType; }
            set
            {
                m_DeviceType = value;
                this.OnPropertyChanged("DeviceType");
            }
        }

        private bool m_isSelected;

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }
        
        private string m_strDeviceIp;

        public string DeviceIp
        {
            get { return m_strDeviceIp; }
            set
            {
                m_strDeviceIp = value;
                this.OnPropertyChanged("DeviceIp");
            }
        }

        public CAddDeviceNetModel()
        {

        }

        /// <summary>
        /// Copies the four backing fields directly, so building the copy raises no notifications.
        /// Later assignments to either object's properties change only that object.
        /// </summary>
        public CAddDeviceNetModel(CAddDeviceNetModel model)
        {
            m_strDeviceName = model.m_strDeviceName;
            m_isSelected = model.m_isSelected;
            m_strDeviceIp = model.m_strDeviceIp;
            m_DeviceType = model.m_DeviceType;
        }
    }
}
