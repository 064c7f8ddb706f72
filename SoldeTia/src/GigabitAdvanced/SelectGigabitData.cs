/*
 * Plain container with no notifications; the index list is created empty in the constructor, so it
 * is never null after construction.
 */
using System.Collections.Generic;

namespace SoldeTia.GigabitAdvanced
{
    public class SelectGigabitData
    {
        public bool m_isAllGigabit { get; set; }
        public int m_nDeviceIndex { get; set; }
        public int m_nMainPort;
        public List<int> m_listGigabitIndex;

        public SelectGigabitData()
        {
            m_listGigabitIndex = new List<int>();
        }
    }
}
