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
    }
}
