/*
 * Adapts two supplied delegates into an IEqualityComparer<T>, so hash-based collections and LINQ
 * operators compare items by custom rules.
 */
using System;
using System.Collections.Generic;

namespace ClassLib
{
    public class DelegateEqualityComparer<T> : IEqualityComparer<T>
    {
        private Func<T, T, bool> _equals;
        private Func<T, int> _getHashCode;
        /// <summary>
        /// Items that the equals delegate treats as equal must hash alike, or hashed lookups miss
        /// them.
        /// </summary>
        public DelegateEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            this._equals = equals;
            this._getHashCode = getHashCode;
        }
        public bool Equals (T t1, T t2)
        {
            return _equals.Invoke (t1, t2);
        }
        public int GetHashCode (T t1)
        {
            return _getHashCode.Invoke (t1);
        }
   }
}
