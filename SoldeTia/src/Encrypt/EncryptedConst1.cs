using System;

namespace SoldeTia.Encrypt
{
	// Hidden data beside EncryptionArray1, in the same placeholder form: zero bytes, not the real data.
	public class EncryptedConst1
	{
		public byte[] encryptConstArr = new byte[16];

		public int ConstValue;

		// 加密狗解密后的数据转为常数
		public int ConvertByteArr(byte[] byteArr)
		{
			return BitConverter.ToInt32(byteArr, 0);
		}
	}
}
