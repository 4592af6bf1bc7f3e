// Stand-in for UniLinq (a System.Linq clone under another namespace): the operators the scripts call, forwarding to System.Linq.
using System;
using System.Collections;
using System.Collections.Generic;
using L = System.Linq.Enumerable;

namespace UniLinq
{
    public interface IOrderedEnumerable<TElement> : IEnumerable<TElement>
    {
        IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey>(Func<TElement, TKey> keySelector, IComparer<TKey> comparer, bool descending);
    }

    sealed class Ordered<T> : IOrderedEnumerable<T>
    {
        readonly System.Linq.IOrderedEnumerable<T> inner;
        public Ordered(System.Linq.IOrderedEnumerable<T> inner) { this.inner = inner; }
        public IOrderedEnumerable<T> CreateOrderedEnumerable<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer, bool descending) =>
            new Ordered<T>(inner.CreateOrderedEnumerable(keySelector, comparer, descending));
        public IEnumerator<T> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => inner.GetEnumerator();
    }

    /// <summary>
    /// Only the operators listed here exist, and each one forwards to System.Linq; UniLinq itself
    /// offers the full LINQ operator set.
    /// </summary>
    public static class Enumerable
    {
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second) => L.Concat(first, second);
        public static bool Contains<T>(this IEnumerable<T> source, T value) => L.Contains(source, value);
        public static int Count<T>(this IEnumerable<T> source) => L.Count(source);
        public static int Count<T>(this IEnumerable<T> source, Func<T, bool> predicate) => L.Count(source, predicate);
        public static T Last<T>(this IEnumerable<T> source) => L.Last(source);
        public static T LastOrDefault<T>(this IEnumerable<T> source) => L.LastOrDefault(source);
        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source) => L.Reverse(source);
        public static IEnumerable<T> Reverse<T>(this T[] array) => L.Reverse(array);
        public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) => L.Select(source, selector);
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) => L.Where(source, predicate);
        public static T[] ToArray<T>(this IEnumerable<T> source) => L.ToArray(source);
        public static List<T> ToList<T>(this IEnumerable<T> source) => L.ToList(source);
        public static Dictionary<TKey, T> ToDictionary<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => L.ToDictionary(source, keySelector);

        public static IEnumerable<TResult> Join<TOuter, TInner, TKey, TResult>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector, Func<TOuter, TInner, TResult> resultSelector) =>
            L.Join(outer, inner, outerKeySelector, innerKeySelector, resultSelector);

        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => new Ordered<T>(L.OrderBy(source, keySelector));
        public static IOrderedEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => new Ordered<T>(L.OrderByDescending(source, keySelector));
        public static IOrderedEnumerable<T> ThenBy<T, TKey>(this IOrderedEnumerable<T> source, Func<T, TKey> keySelector) => source.CreateOrderedEnumerable(keySelector, null, false);
        public static IOrderedEnumerable<T> ThenByDescending<T, TKey>(this IOrderedEnumerable<T> source, Func<T, TKey> keySelector) => source.CreateOrderedEnumerable(keySelector, null, true);
    }
}
