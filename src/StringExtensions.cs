/*
 * Parses a string into enum T, ignoring case; a null value or an unknown name throws.
 */
using System;

namespace Miravia.Application {
    public static class StringExtensions {
        public static T ToEnum<T>(this string value) {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
