/*
 * Reads the current time from a web server by sending a HEAD request to m_strTimeUrl and parsing
 * the Date header of its reply as local time; on any failure it returns the fixed date m_dtFail.
 */
using System;
using System.Globalization;
using System.Net;

namespace ObnoVan.Light
{
    /// <summary>
    /// 网络时间：取时间服务器HTTP应答头中的Date
    /// </summary>
    public static class CTimeMethod
    {
        public static string m_strTimeUrl = "http://www.baidu.com";      //网络时间服务器(设置)
        private const int m_nTimeOut = 3000;                             //超时(ms)
        public static readonly DateTime m_dtFail = new DateTime(2011, 1, 1);   //获取失败时的返回值

        /// <summary>
        /// 获取网络时间(本地时间)，失败返回 2011-01-01
        /// </summary>
        public static DateTime GetNetDateTime()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_strTimeUrl);
                // HEAD asks only for headers, so no page body is downloaded.
                request.Method = "HEAD";
                request.Timeout = m_nTimeOut;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The "r" pattern is the RFC 1123 form used by HTTP Date headers.
                    // AssumeUniversal reads it as UTC, and the result comes back converted to
                    // local time; a missing header ends in the catch.
                    return DateTime.ParseExact(response.Headers["Date"], "r",
                        CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                }
            }
            catch
            {
                return m_dtFail;
            }
        }
    }
}
