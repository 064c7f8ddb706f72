/*
 * Numbers nine main device models 0 to 8, including two multifunction card kinds.
 */
namespace SoldeTia.MainDevice
{
    public enum MainType
    {
        Main_C5A,//0
        Main_C5,//1
        Main_C6,//2
        Mdea2,//3
        Mdea2_Plus,//4
        Mdea1,//5
        Mdea3,//6
        Succar2200,//7 多功能卡（定时电源）
        NetControl,//8 多功能卡（手动电源）
    }
}
