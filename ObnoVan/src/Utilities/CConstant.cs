/*
 * Shared static settings for the application: version and network flags, image dimensions, UDP
 * ports and broadcast or listen addresses, erase-mode flags and a delay value. Members are static
 * or const and are read anywhere without an instance.
 */
using SoldeTia;

namespace ObnoVan.Utilities
{
    public static class CConstant
    {
        public static SoftVersion m_softVersion { get; set; }                     //软件版本信息
        public static bool m_isNetwork { get; set; }                              //是否联网
        /// <summary>
        /// WholeWidth works out to 3840.
        /// </summary>
        public static int WholeWidth = 3*1280, WholeWidthC5M = 1920, WholeHight = 1920, WholeSize = 614400;
        public const int m_nMaxAreaSize = 4096;
        public static int m_nUdpPort = 5760;           //udp通信端口
        public const int m_nSearchPort = 8080;        //查找建模机端口
        public static string m_strBroadcastIP = "255.255.255.255";   //广播IP
        public static string m_strListenIP = "0.0.0.0";     //udp监听IP（5760端口：互动、设备应答、搜索）
        public static int m_ERASE_64K = 1, m_ERASE_4K = 0;
        public const int m_nDelayTime = 6000;
        public const int InteractionDataForMCU = 0x10500500; // MCU
    }
}
