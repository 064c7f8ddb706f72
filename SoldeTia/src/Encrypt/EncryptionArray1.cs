/*
 * Holds a grid of 300 pairs of 16-byte buffers, which each new instance allocates zero-filled
 * through a static factory.
 */
namespace SoldeTia.Encrypt
{
	public class EncryptionArray1
	{
		public const int GenerateCount = 300;
		public const int EncryptDataLen = 16;
		public const int GenArrFeatureID = 36227;

		public byte[,][] encryptionArray = CreatePlaceholderArray();

		private static byte[,][] CreatePlaceholderArray()
		{
			byte[,][] array = new byte[GenerateCount, 2][];
			for (int i = 0; i < GenerateCount; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					// Every cell gets its own array, so writing to one entry never changes
					// another.
					array[i, j] = new byte[EncryptDataLen];
				}
			}
			return array;
		}
	}
}
