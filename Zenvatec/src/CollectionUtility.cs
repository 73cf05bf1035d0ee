/*
 * Static generic helpers over ICollection, IList and IEnumerable that add, find, filter, visit,
 * remove, copy and join items. Each walks its input in enumeration order, and the ones that take a
 * predicate call it on each item they reach.
 */
using System;
using System.Collections.Generic;

namespace Zenvatec
{
    /// <summary>
    /// The list operations that the entity collections share.
    /// </summary>
    public static class CollectionUtility
    {
        public static void AddRange<T>(ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Returns the first match, or default(T) when nothing matches or the sequence is empty, so
        /// a matching default value looks the same as no match.
        /// </summary>
        public static T Find<T>(IEnumerable<T> collection, Predicate<T> match)
        {
            foreach (T item in collection)
            {
                if (match(item))
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Fills a new TCollection with the matches in order; an empty input or no match gives an
        /// empty collection, not null.
        /// </summary>
        public static TCollection FindAll<T, TCollection>(IEnumerable<T> collection, Predicate<T> match) where TCollection : ICollection<T>, new()
        {
            TCollection found = new TCollection();
            foreach (T item in collection)
            {
                if (match(item))
                {
                    found.Add(item);
                }
            }
            return found;
        }

        public static void ForEach<T>(IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action(item);
            }
        }

        public static void ForEach<T>(IEnumerable<T> collection, Action<T> action, Predicate<T> match)
        {
            foreach (T item in collection)
            {
                if (match(item))
                {
                    action(item);
                }
            }
        }

        public static bool IsNullOrEmpty<T>(ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Removes every item that matches, through the list's own RemoveAt.
        /// </summary>
        public static void Remove<T>(IList<T> list, Predicate<T> match)
        {
            // Walks from the end so RemoveAt's shifting never skips an item: for [a, b, b] with
            // match b, index 2 then index 1 are removed, while a forward walk would step over the
            // second b.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
        }

        public static T[] ToArray<T>(ICollection<T> collection)
        {
            // The array is sized from Count and filled by the collection's own CopyTo.
            T[] array = new T[collection.Count];
            collection.CopyTo(array, 0);
            return array;
        }

        public static string ToString<T>(IEnumerable<T> collection)
        {
            // Items are joined through their ToString, and a null item becomes an empty string, so
            // [1, 2, 3] gives "1, 2, 3".
            return string.Join(", ", collection);
        }

        /// <summary>
        /// Stops at the first item that fails; an empty sequence gives true.
        /// </summary>
        public static bool TrueForAll<T>(IEnumerable<T> collection, Predicate<T> match)
        {
            foreach (T item in collection)
            {
                if (!match(item))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
