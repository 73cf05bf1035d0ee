using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Zenvatec
{
    /// <summary>
    /// Tests for the empty values that the cache database's keys and counts can hold, and small
    /// helpers of strings and sequences.
    /// </summary>
    public static class Extensions
    {
        public static bool IsEmpty(this Guid value)
        {
            return value == Guid.Empty;
        }

        public static bool IsNullOrEmpty(this Guid? value)
        {
            return !value.HasValue || value.Value == Guid.Empty;
        }

        public static bool IsNullOrZero(this int? value)
        {
            return !value.HasValue || value.Value == 0;
        }

        /// <summary>"SecurityFailed" becomes "Security Failed".</summary>
        public static string SplitCamelCase(this string value)
        {
            return Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>The first item of each key, in order.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            HashSet<TKey> keys = new HashSet<TKey>();
            foreach (T item in source)
                if (keys.Add(keySelector(item))) yield return item;
        }
    }
}
