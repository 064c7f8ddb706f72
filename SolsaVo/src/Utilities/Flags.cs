/*
 * Constants shared by the frame builders: framing and handshake bytes, acknowledgement bytes, read
 * and write opcodes, the downlink and uplink delimiters, and erase-mode values.
 */
using System;

namespace SolsaVo.Utilities
{
    public static class Flags
    {
        public const byte MainFlag = 0x55;
        public const byte HandFlag1 = 0xD1;
        public const byte HandFlag2 = 0xD3;

        public const byte AckFlag1 = 0xDD;
        public const byte AckFlag2 = 0x80;

        public const byte HandRespondFlag1 = 0xDD;
        public const byte HandRespondFlagC5 = 0xC5;
        public const byte HandRespondFlagC6 = 0xC6;

        public const byte Write_Opr = 0xC0;
        public const byte Read_Opr = 0xE0;

        public const byte FrameDelimiterDown = 0xFA;
        public const byte FrameDelimiterUp = 0xFB;

        /// <summary>
        /// These are compared with nEraseMode; the slave and scan erase builders align any value
        /// other than Erase_4K to 64K.
        /// </summary>
        public const int Erase_4K = 0;
        public const int Erase_64K = 1;

        public const int GigabitProtocolLength = 268;

        public const int CMD80 = 80;

        public const int OPR_CMD1 = 1;
        public const int OPR_CMD2 = 2;
        public const int OPR_CMD3 = 3;
    }  
}
