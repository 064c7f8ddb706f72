/*
 * Numbers five controller kinds 0 to 4; each eController_ name aliases the same value, so both
 * spellings are interchangeable.
 */
namespace SoldeTia.OnlineUpgrade
{
    public enum ControllerType
    {
        Main,//0
        Mdea,//1
        Distributor,//2
        Micro,//3
        Scan,//4
        // 升级方法（CUpgradeMethod）使用的名称
        eController_MainCtrl = Main,
        eController_Mdea = Mdea,
        eController_Distributor = Distributor,
        eController_Micro = Micro,
        eController_Scan = Scan,
    }
}
