/*
 * Struct holding IP and path strings plus int and long fields.
 */
using System;

namespace SoldeTia.LedConnect
{
  public  struct FileInfoUser
    {
        public String strIp;
        public String strPath;
        public int nFilter;
        public long lBreakPoint;
    }
}
