/*
 * Light board type codes, stored as the type byte of its protocol packets.
 */
namespace SolsaVo
{
    /// <summary>
    /// 灯板(Micro)类型字节, 即CMicroProtocol包中的类型值(Micro 1.9 / 2.4 / 1.8)
    /// </summary>
    public enum EMicroType : byte
    {
        emMicro2 = 2,
        emMicro6 = 6,
        emMicro8 = 8
    }
}
