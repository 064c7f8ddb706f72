/*
 * GetFileSize: a byte count as text in the largest fitting unit, e.g. 2048 with "F2" gives "2.00KB".
 */
namespace System.Utility.Helper
{
    public static class File
    {
        public static string GetFileSize(long size, string format)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double dSize = size;
            int i = 0;
            while (dSize >= 1024 && i < units.Length - 1)
            {
                dSize /= 1024;
                i++;
            }
            return dSize.ToString(format) + units[i];
        }
    }
}
