/*
 * Adds sorting extensions to List<T> that mirror four List<T>.Sort overloads and swallow any
 * InvalidOperationException the sort raises, so a failed sort returns quietly with the list in
 * whatever order it reached instead of throwing to the caller.
 */
using System;
using System.Collections.Generic;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    internal static class CListThreadingExtensionMethods
    {
        public static void threadAbortSafeSort<T>(this List<T> list)
        {
            try
            {
                list.Sort();
            }
            catch (InvalidOperationException)
            { }
        }

        public static void threadAbortSafeSort<T>(this List<T> list, Comparison<T> comparison)
        {
            try
            {
                list.Sort(comparison);
            }
            catch (InvalidOperationException)
            { }
        }

        public static void threadAbortSafeSort<T>(this List<T> list, IComparer<T> comparer)
        {
            try
            {
                list.Sort(comparer);
            }
            catch (InvalidOperationException)
            { }
        }

        /// <summary>
        /// Only InvalidOperationException is caught; an index or count outside the list still
        /// throws from Sort.
        /// </summary>
        public static void threadAbortSafeSort<T>(this List<T> list, Int32 index, Int32 count, IComparer<T> comparer)
        {
            try
            {
                list.Sort(index, count, comparer);
            }
            catch (InvalidOperationException)
            { }
        }
    }
}
