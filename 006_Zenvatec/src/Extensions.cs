using System;

namespace Zenvatec
{
    /// <summary>Tests for the empty values that the cache database's keys and counts can hold.</summary>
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
    }
}
