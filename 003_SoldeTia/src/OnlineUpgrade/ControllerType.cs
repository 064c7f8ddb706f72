namespace SoldeTia.OnlineUpgrade
{
    public enum ControllerType
    {
        Main,//0
        Mdea,//1
        Distributor,//2
        Micro,//3
        Scan,//4
    }
}
