using System;

namespace Zenvatec
{
    /// <summary>
    /// Lets through the items that its predicate accepts.
    /// </summary>
    public abstract class FilterBase<T>
    {
        private readonly Predicate<T> expression;

        protected FilterBase(Predicate<T> expression)
        {
            this.expression = expression;
        }

        public bool Filter(T item)
        {
            return this.expression(item);
        }
    }
}
