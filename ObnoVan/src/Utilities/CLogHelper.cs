using System;
using log4net;

namespace ObnoVan.Utilities
{
    /// <summary>
    /// 日志（log4net）
    /// </summary>
    public static class CLogHelper
    {
        public static void Error(Type type, string message, Exception ex)
        {
            LogManager.GetLogger(type).Error(message, ex);
        }
    }
}
