/*
 * Numbers every upgrade target: device model variants 0 to 30 first, then burn-method types.
 * Unlike the other enums here, the eUpgradeType_ names are new members rather than aliases, so
 * they carry their own values and never equal a model entry; every value depends on member order.
 */
namespace SoldeTia.OnlineUpgrade
{
    public enum UpgradeType
    {
        Main_C5M,                    //C5        //0
        Main_C5F,                    //C5        //1
        Main_C6M,                    //C6        //2
        Main_C6F,                    //C6        //3
        Mdea_M,                      //MDEA      //4
        Mdea_F,                      //MDEA      //5

        Scan_Vcs,                    //扫描模块  //6
        Scan_DMX,                    //扫描模块  //7

        Distributor_D4A,             //分发器D4  //8
        Distributor_D4B,             //分发器D4  //9
        Distributor_G3D,             //分发器G3D //10

        Micro_1Dot5,                 //微刷      //11
        Micro_1Dot6,                 //微刷      //12
        Micro_1Dot7,                 //微刷      //13
        Micro_1Dot8,                 //微刷      //14
        Micro_1Dot9,                 //微刷      //15
        Micro_2Dot2,                 //微刷      //16
        Micro_2Dot3,                 //微刷      //17
        Micro_2Dot4,                 //微刷      //18
        Micro_3A,                    //微刷      //19

        /// <summary>
        /// Scan_S35 follows Micro_3A at 19, so scan models are split: Scan_Vcs and Scan_DMX are 6
        /// and 7, the rest 20 to 30.
        /// </summary>
        Scan_S35,                    //扫描模块  //20
        Scan_S51,                    //扫描模块  //21
        Scan_S53,                    //扫描模块  //22
        Scan_S55,                    //扫描模块  //23
        Scan_S38,                    //扫描模块  //24
        Scan_S58,                    //扫描模块  //25
        Scan_S58A,                    //扫描模块 //26
        Scan_S58B,                    //扫描模块 //27
        Scan_S60,                    //扫描模块  //28
        Scan_S65,                    //扫描模块  //29
        Scan_S30,                    //扫描模块  //30

        // 升级方法（CUpgradeMethod）按烧写方式区分的类型
        eUpgradeType_ImpMcu,
        eUpgradeType_RelayMcu,
        eUpgradeType_ImpFpga,
        eUpgradeType_RelayFpga,
        eUpgradeType_MdeaMcu,
        eUpgradeType_MdeaFpga,
        eUpgradeType_DistributorA,
        eUpgradeType_DistributorB,
        eUpgradeType_DistributorC,
        eUpgradeType_IGI,
        eUpgradeType_Id,
        eUpgradeType_IgeGrid,
        eUpgradeType_IGWGrid,
        eUpgradeType_ScanIdGrid,
        eUpgradeType_ScanImpGrid,
        eUpgradeType_ScanImpMcu,
        eUpgradeType_ScanRelayMcu,
        eUpgradeType_ScanImpFpga,
        eUpgradeType_ScanRelayFpga,
        eUpgradeType_ImpDpeMcu,
        eUpgradeType_RelayDpeMcu,
        eUpgradeType_ImpGrid,
        eUpgradeType_IdGrid,
        eUpgradeType_ImpGridFPGA,
        eUpgradeType_RelayGridFPGA,
        eUpgradeType_IdcGrid,
        eUpgradeType_IdcGridFPGA,
        eUpgradeType_highVoltageGrid,
        eUpgradeType_softBrakeGrid,
        eUpgradeType_autorotationGrid,
    }
}
