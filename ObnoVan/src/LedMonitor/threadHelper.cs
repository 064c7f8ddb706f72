/*
 * Struct grouping an id, a serial string, a MainType and an AutoResetEvent.
 */
using System.Threading;
using SoldeTia.MainDevice;

namespace ObnoVan.LedMonitor
{
    struct threadHelper
    {
        public int nId;
        public string strSerial;
        public MainType mainType;
        public AutoResetEvent hander;
    }
}
