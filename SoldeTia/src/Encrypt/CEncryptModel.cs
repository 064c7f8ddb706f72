/*
 * Extends the delay data with a password and an encrypted flag, so one object carries the full set
 * of device encryption settings plus the inherited dates, hours and check code.
 */
using System;

namespace SoldeTia.Encrypt
{
    /// <summary>
    /// 设备加密数据
    /// </summary>
    public class CEncryptModel : CDelayedModel
    {
        /// <summary>
        /// Starts as an empty string rather than null; the four-character length in the summary is
        /// not enforced here.
        /// </summary>
        private string m_strPassword = "";
        /// <summary>
        /// 密码(4个字符)
        /// </summary>
        public string Password
        {
            get { return m_strPassword; }
            set
            {
                m_strPassword = value;
                this.OnPropertyChanged("Password");
            }
        }

        private bool m_bIsEncrypt;
        /// <summary>
        /// 是否加密
        /// </summary>
        public bool IsEncrypt
        {
            get { return m_bIsEncrypt; }
            set
            {
                m_bIsEncrypt = value;
                this.OnPropertyChanged("IsEncrypt");
            }
        }
    }
}
