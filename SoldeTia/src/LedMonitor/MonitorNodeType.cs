/*
 * Numbers eight monitor node kinds 0 to 7; three further groups of names alias those same values,
 * so a node stored under one name equals every alias with that number, for example SendCard,
 * DEVICE and TYPE_MAIN_CARD are all 0.
 */
namespace SoldeTia.LedMonitor
{
    public enum MonitorNodeType
    {
        Node_Main,//0
        Node_Main_Port,//1
        Node_Distributor,//2
        Node_Dis_Port,//3
        Node_Dmx,//4
        Node_Vcs,//5
        Node_Scan,//6
        Node_Mirco,//7
        // 监控（LedMonitorViewModel）使用的名称
        DEVICE = Node_Main,
        PORT = Node_Main_Port,
        DISTRIBUTOR = Node_Distributor,
        SIGNAL = Node_Dis_Port,
        DMX = Node_Dmx,
        VCS = Node_Vcs,
        SCANBOARD = Node_Scan,
        HD_MICRO = Node_Mirco,
        // 自检（Detecting）使用的名称
        TYPE_MAIN_CARD = Node_Main,
        TYPE_PORT_NUMBER = Node_Main_Port,
        TYPE_VICE_CARD = Node_Scan,
        // 界面（LedMonitorView、ErrorMonitorView）使用的名称
        SendCard = Node_Main,
        Computer = Node_Main_Port,
        HubBoard = Node_Distributor,
        ColorSensor = Node_Dis_Port,
        DaughtBoard = Node_Dmx,
        PowerDetectBoard = Node_Vcs,
        LedDetect = Node_Scan,
        RecvCard = Node_Mirco,
    }
}
