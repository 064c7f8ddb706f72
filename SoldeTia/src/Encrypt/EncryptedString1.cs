namespace SoldeTia.Encrypt
{
	// Hidden data beside EncryptionArray1, in the same placeholder form: zero bytes, not the real data.
	public class EncryptedString1
	{
		public uint EncryptBufLen = 16;
		public uint SourceBufLen = 16;

		public byte[] encryptStrArr = new byte[16];
	}
}
