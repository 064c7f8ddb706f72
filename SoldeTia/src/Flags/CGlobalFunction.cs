/*
 * Static in-place sorts for integer lists, one ascending and one descending, both by selection:
 * each pass finds the extreme value in the unsorted tail and swaps it to the front of that tail.
 */
using System.Collections.Generic;

namespace SoldeTia.Flags
{
    /// <summary>
    /// 全局函数
    /// </summary>
    public static class CGlobalFunction
    {
        /// <summary>
        /// 选择排序（从小到大）
        /// </summary>
        public static void SelectSort_Positive(List<int> list)
        {
            // Stops at Count - 1 because the last element is in place once the others are; empty
            // and one-element lists do no passes. Trace of [3,1,2]: pass 0 picks index 1 and gives
            // [1,3,2], pass 1 picks index 2 and gives [1,2,3].
            for (int i = 0; i < list.Count - 1; ++i)
            {
                int nMin = i;
                for (int j = i + 1; j < list.Count; ++j)
                {
                    if (list[j] < list[nMin])
                    {
                        nMin = j;
                    }
                }
                // The swap also runs when nMin equals i, which leaves the list unchanged.
                int temp = list[i];
                list[i] = list[nMin];
                list[nMin] = temp;
            }
        }

        /// <summary>
        /// 选择排序（从大到小）
        /// </summary>
        public static void SelectSort_Reverse(List<int> list)
        {
            for (int i = 0; i < list.Count - 1; ++i)
            {
                int nMax = i;
                for (int j = i + 1; j < list.Count; ++j)
                {
                    // Strict greater-than keeps the earliest of equal maxima; for ints this has no
                    // visible effect.
                    if (list[j] > list[nMax])
                    {
                        nMax = j;
                    }
                }
                int temp = list[i];
                list[i] = list[nMax];
                list[nMax] = temp;
            }
        }
    }
}
