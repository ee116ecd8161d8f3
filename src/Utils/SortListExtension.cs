/*
 * In-place quicksorts for IList<T>: one orders elements by their own IComparable<T>, the other
 * pair orders ascending or descending by the string form of a named public property. Each
 * partition takes the value at the middle index as pivot, scans inward from both ends Hoare-style,
 * swaps misplaced pairs, then recurses on the two sides. Before a property sort runs,
 * selectNotNull moves items whose property is null or empty to the end, and only the front part is
 * sorted, since the string comparisons would throw on null. None of the sorts is stable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Swan.IPCAS.Server.Core.Utils;

/// <summary>
/// 自定义实现快速排序
/// </summary>
public static class SortListExtension
{
    /// <summary>
    /// 列表自定义快速排序
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <returns></returns>
    public static void CustomSort<T>(this IList<T> list)
        where T : IComparable<T>
    {
        // Lists of zero or one element are already sorted; otherwise the whole index range goes to
        // the partition.
        if (list == null || list.Count() <= 1) return;
        recursive(list, 0, list.Count() - 1);
    }

    /// <summary>
    /// 快速排序递归方法
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    private static void recursive<T>(IList<T> list, int left, int right)
        where T : IComparable<T>
    {
        //　找到中间位置的元素，middle可以随机挑选一个位置
        var middle = (left + right) / 2;
        // The pivot is held as a value, not an index, so it stays fixed while swaps move elements.
        var pivot = list[middle];
        //  i从left开始向中间检测，j从right往中间检测
        //  如果list[i] > pivot表明顺序需要调整，list[j] < pivot表明顺序需要调整
        //  当i<j的时候交换i,j的元素，直接i <= j，i和j两侧的元素已经是完全无序的
        T tmp;
        var i = left;
        var j = right;
        while (i < j)
        {
            while (list[i].CompareTo(pivot) < 0)
            {
                i++;
            }
            while (list[j].CompareTo(pivot) > 0)
            {
                j--;
            }

            if (i >= j)
            {
                break;
            }

            tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;

            // The scans stop on elements equal to the pivot, so after a swap both ends may hold
            // pivot-equal values that would be swapped forever; stepping past them keeps the loop
            // moving. Example [5,5]: pivot 5, the swap changes nothing, list[0] equals 5 so j
            // becomes 0, list[0] equals 5 so i becomes 1, and the loop ends with no recursion.
            if (list[i].CompareTo(pivot) == 0)
            {
                j--;
            }

            if (list[j].CompareTo(pivot) == 0)
            {
                i++;
            }
        }

        // When the pointers meet, that element is left out of both recursive calls. Example
        // [3,1,2]: pivot 1, the swap gives [1,3,2], i ends at 1 and j at 0, so only [1..2]
        // recurses; there pivot 3, the swap gives [1,2,3], i and j meet at 2 and become 3 and 1,
        // and the sort ends.
        if (i == j)
        {
            i++;
            j--;
        }

        if (j > left)
        {
            recursive(list, left, j);
        }

        if (i < right)
        {
            recursive(list, i, right);
        }
    }

    /// <summary>
    /// 自定义属性列表 升序
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="field">属性字段</param>
    /// <returns></returns>
    public static void CustomSort<T>(this IList<T> list, string field)
    {
        // Fewer than two items, or a name that is not a public instance property of T (lookup is
        // case-sensitive), leaves the list untouched.
        if (list == null || list.Count() < 2) return;

        var pInfo = typeof(T).GetProperty(field);
        if (pInfo == null) return;

        //将不可比较项移动到数组最后
        var notNullCount = selectNotNull(list, pInfo);
        // Items from notNullCount on hold null or empty values and stay at the end, in whatever
        // order selectNotNull left them.
        if (notNullCount < 2) return;
        // An exception from a comparison or a property getter is swallowed, leaving the list
        // partly sorted instead of failing the caller.
        try
        {
            recursive(list, 0, notNullCount - 1, pInfo);
        }
        catch
        {
        }
    }

    public static void CustomSortDescending<T>(this IList<T> list, string field)
    {
        if (list == null || list.Count() < 2) return;

        var pInfo = typeof(T).GetProperty(field);
        if (pInfo == null) return;

        //将不可比较项移动到数组最后
        var notNullCount = selectNotNull(list, pInfo);
        if (notNullCount < 2) return;
        try
        {
            recursiveDescending(list, 0, notNullCount - 1, pInfo);
        }
        catch
        {
        }
    }

    private static void recursiveDescending<T>(IList<T> list, int left, int right, PropertyInfo propertyInfo)
    {
        //　找到中间位置的元素，middle可以随机挑选一个位置
        var middle = (left + right) / 2;
        var pivot = list[middle];
        //  i从left开始向中间检测，j从right往中间检测
        //  如果list[i] > pivot表明顺序需要调整，list[j] < pivot表明顺序需要调整
        //  当i<j的时候交换i,j的元素，直接i <= j，i和j两侧的元素已经是完全无序的
        T tmp;
        var i = left;
        var j = right;
        // Values are compared as strings with the culture-sensitive string.CompareTo, so numbers
        // sort as text: "10" comes before "9" ascending and after it descending. ic, jc and pc
        // cache the values at i, j and the pivot and are re-read after every move or swap.
        var ic = propertyInfo.GetValue(list[i])?.ToString();
        var jc = propertyInfo.GetValue(list[j])?.ToString();
        var pc = propertyInfo.GetValue(pivot)?.ToString();
        while (i < j)
        {
            // The tests are the reverse of the ascending version: the left scan passes values
            // larger than the pivot, so larger values end up first.
            while (ic.CompareTo(pc) > 0)
            {
                i++;
                ic = propertyInfo.GetValue(list[i])?.ToString();
            }
            while (jc.CompareTo(pc) < 0)
            {
                j--;
                jc = propertyInfo.GetValue(list[j])?.ToString();
            }

            if (i >= j)
            {
                break;
            }

            tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
            // Pivot-equal values are stepped past after a swap, as in the IComparable version, but
            // equality here is ordinal == on the cached strings.
            ic = propertyInfo.GetValue(list[i])?.ToString();
            jc = propertyInfo.GetValue(list[j])?.ToString();

            //去重
            if (ic == pc)
            {
                j--;
                jc = propertyInfo.GetValue(list[j])?.ToString();
            }

            if (jc == pc)
            {
                i++;
                ic = propertyInfo.GetValue(list[i])?.ToString();
            }
        }

        if (i == j)
        {
            i++;
            j--;
        }

        if (j > left)
        {
            recursiveDescending(list, left, j, propertyInfo);
        }

        if (i < right)
        {
            recursiveDescending(list, i, right, propertyInfo);
        }
    }

    private static void recursive<T>(IList<T> list, int left, int right, PropertyInfo propertyInfo)
    {
        //　找到中间位置的元素，middle可以随机挑选一个位置
        var middle = (left + right) / 2;
        var pivot = list[middle];
        //  i从left开始向中间检测，j从right往中间检测
        //  如果list[i] > pivot表明顺序需要调整，list[j] < pivot表明顺序需要调整
        //  当i<j的时候交换i,j的元素，直接i <= j，i和j两侧的元素已经是完全无序的
        T tmp;
        var i = left;
        var j = right;

        // ic and jc are non-null here because selectNotNull leaves only items with a non-empty
        // value below the count handed to this range.
        var ic = propertyInfo.GetValue(list[i])?.ToString();
        var jc = propertyInfo.GetValue(list[j])?.ToString();
        var pc = propertyInfo.GetValue(pivot)?.ToString();
        while (i < j)
        {
            while (ic.CompareTo(pc) < 0)
            {
                i++;
                ic = propertyInfo.GetValue(list[i])?.ToString();
            }
            while (jc.CompareTo(pc) > 0)
            {
                j--;
                jc = propertyInfo.GetValue(list[j])?.ToString();
            }

            if (i >= j)
            {
                break;
            }

            tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
            ic = propertyInfo.GetValue(list[i])?.ToString();
            jc = propertyInfo.GetValue(list[j])?.ToString();
            //去重
            if (ic == pc)
            {
                j--;
                jc = propertyInfo.GetValue(list[j])?.ToString();
            }

            if (jc == pc)
            {
                i++;
                ic = propertyInfo.GetValue(list[i])?.ToString();
            }
        }

        if (i == j)
        {
            i++;
            j--;
        }

        if (j > left)
        {
            recursive(list, left, j, propertyInfo);
        }

        if (i < right)
        {
            recursive(list, i, right, propertyInfo);
        }
    }

    /// <summary>
    /// 将指定属性为null的值排查出去，再次对剩余列表进行排序,确保数组开头从1/0开始，否则推迟排序。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <returns></returns>
    private static int selectNotNull<T>(IList<T> list, PropertyInfo propertyInfo)
    {
        // Two-pointer partition: i advances over items that have a value, and when it finds a null
        // or empty one, j walks down past empty items to a filled one to swap into position i.
        // Example values [null,"b","","a"]: null swaps with "a", i passes "b", then at "" j steps
        // over the trailing null and meets i, leaving ["a","b","",null] and returning 2. Empty
        // strings count as missing, like null.
        var i = 0;
        var j = list.Count() - 1;
        string checkValueI = null;
        string checkValueJ = null;

        while (i < j)
        {
            checkValueI = propertyInfo.GetValue(list[i])?.ToString();

            if (!string.IsNullOrEmpty(checkValueI))
            {
                i++;
            }
            else
                while (j > i)
                {
                    checkValueJ = propertyInfo.GetValue(list[j])?.ToString();
                    if (string.IsNullOrEmpty(checkValueJ))
                    {
                        j--;
                    }
                    else
                    {
                        var tmp = list[i];
                        list[i] = list[j];
                        list[j] = tmp;
                        i++;
                        break;
                    }
                }
        }

        // The loop stops at i == j without checking that item; count it when it has a value.
        if (!string.IsNullOrEmpty(propertyInfo.GetValue(list[i])?.ToString()))
        {
            i++;
        }

        return i;
    }
}
