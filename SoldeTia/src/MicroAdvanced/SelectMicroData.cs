/*
 * Carries a device, main port, distributor index and port, an all flag and a list of area numbers;
 * the list starts empty and non-null.
 */
using System.Collections.Generic;

namespace SoldeTia.MicroAdvanced
{
    public class SelectMicroData
    {
        public bool m_isAllMicro { get; set; }
        public int m_nDeviceIndex { get; set; }
        public int m_nMainPort;
        public int m_nDisIndex;
        public int m_nDisPort;
        public List<int> m_listMicroIndex;
        
        public SelectMicroData()
        {
            m_listMicroIndex = new List<int>();
        }
    }
}
