/*
 * Checks a SuperDog hardware key through three routines, each returning a DogStatus. Each routine
 * logs in for feature 36227 with the shared scope, runs one check and returns the Logout status on
 * success. A failed Login is returned at once. CheckKey encrypts a randomly chosen 16-byte table
 * row and compares it with its paired row. DecryptString and DecryptConst decrypt stored bytes and
 * compare them with an expected text or number, returning the status cast from 43 on mismatch. The
 * three static holders are shared by every instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using SuperDog;
using SolsaVo;
using SoldeTia;
using SoldeTia.Encrypt;
using ObnoVan.Utilities;

namespace ObnoVan.Encrypt
{
    public class CSuperDog
    {
        #region 数据

        public static EncryptionArray1 encryptArr1 = new EncryptionArray1();
        public static EncryptedString1 encrString1 = new EncryptedString1();
        public static EncryptedConst1 encrConst1 = new EncryptedConst1();

        /// <summary>
        /// Scope passed to every Login call.
        /// </summary>
        string scope = "<dogscope />";

        #endregion

        #region 构造函数
        public CSuperDog()
        {
        }
        #endregion

        #region 检查Key是否存在
        public DogStatus CheckKey()
        {
            DogStatus cStatus;
            int nIndex = 0;
            int i = 0;
            DogFeature feature = DogFeature.FromFeature(36227);
            Dog dog = new Dog(feature);
            cStatus = dog.Login("VENDOR_CODE_PLACEHOLDER", scope);


            // On a failed login the routine returns here, before any key operation.
            if (cStatus != DogStatus.StatusOk)
                return cStatus;

            byte[] byRandom = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(byRandom);
            // Index from 0 to 299, so the table needs at least 300 row pairs of 16 or more bytes.
            nIndex = (int)(BitConverter.ToUInt32(byRandom, 0) % 300);
            byte[] buf = new byte[16];
            for (i = 0; i < 16; i++)
                buf[i] = encryptArr1.encryptionArray[nIndex, 0][i];

            // buf is encrypted in place and must then equal row [nIndex, 1] byte for byte.
            cStatus = dog.Encrypt(buf);
            if (cStatus != DogStatus.StatusOk)
                return cStatus;

            for (i = 0; i < 16; i++)
            {
                if ((buf[i] ^ encryptArr1.encryptionArray[nIndex, 1][i]) != 0)
                {
                    dog.Logout();
                    // Any differing byte logs out and returns the status cast from 699.
                    return (DogStatus)699;
                }
            }
            cStatus = dog.Logout();
            return cStatus;
        }
        #endregion

        #region 解密字符
        public DogStatus DecryptString()
        {
            DogStatus status;
            uint dataSize = 0;
            byte[] byteArr;
            byte[] byteArrTemp;
            string strBufTemp = "";
            DogFeature feature = DogFeature.FromFeature(36227);
            Dog dog = new Dog(feature);
            //建立连接  
            status = dog.Login("VENDOR_CODE_PLACEHOLDER", scope);
            if (status != DogStatus.StatusOk)
                return status;
            // Copies EncryptBufLen stored bytes, which are then decrypted in place.
            byteArr = new byte[encrString1.EncryptBufLen];
            dataSize = 0;
            while (dataSize < encrString1.EncryptBufLen)
            {
                byteArr[dataSize] = encrString1.encryptStrArr[dataSize];
                dataSize++;
            }
            status = dog.Decrypt(byteArr);
            if (status != DogStatus.StatusOk)
            {
                dog.Logout();
                return status;
            }
            // When the stored buffer is longer than SourceBufLen, only the first SourceBufLen
            // bytes are decoded as UTF-8.
            if (encrString1.EncryptBufLen > encrString1.SourceBufLen)
            {
                byteArrTemp = new byte[encrString1.SourceBufLen];
                dataSize = 0;
                while (dataSize < encrString1.SourceBufLen)
                {
                    byteArrTemp[dataSize] = byteArr[dataSize];
                    dataSize++;
                }
                strBufTemp = System.Text.Encoding.UTF8.GetString(byteArrTemp);
            }
            else
            {
                strBufTemp = System.Text.Encoding.UTF8.GetString(byteArr);
            }
            // A decoded text that differs from the expected one returns the status cast from 43.
            if (strBufTemp != "RenlaTor Co.,LTD\u0090")
            {
                return status = (DogStatus)43;
            }
            status = dog.Logout();
            return status;
        }
        #endregion

        #region 解密常数
        public DogStatus DecryptConst()
        {
            DogStatus status;
            uint dataSize = 0;
            byte[] byteArr;
            DogFeature feature = DogFeature.FromFeature(36227);
            Dog dog = new Dog(feature);
            //建立连接  
            status = dog.Login("VENDOR_CODE_PLACEHOLDER", scope);
            if (status != DogStatus.StatusOk)
                return status;
            // A fixed 16 bytes are decrypted and converted by ConvertByteArr.
            byteArr = new byte[16];
            dataSize = 0;
            while (dataSize < 16)
            {
                byteArr[dataSize] = encrConst1.encryptConstArr[dataSize];
                dataSize++;
            }
            status = dog.Decrypt(byteArr);
            if (status != DogStatus.StatusOk)
            {
                dog.Logout();
                return status;
            }
            // The value stays stored in the shared encrConst1 even when it fails the comparison
            // that follows.
            encrConst1.ConstValue = encrConst1.ConvertByteArr(byteArr);
            if (encrConst1.ConstValue != 1587437)
            {
                return status = (DogStatus)43;
            }
            status = dog.Logout();
            return status;
        }
        #endregion
    }
}
