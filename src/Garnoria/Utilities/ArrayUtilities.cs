/*
 * Copies length elements from start into a new array; Array.Copy throws if the range overruns the
 * source.
 */
using System;

namespace Garnoria.Utilities
{
    public static class ArrayUtilities
    {
        public static T[] Slice<T>(T[] array, int start, int length)
        {
            T[] result = new T[length];
            Array.Copy(array, start, result, 0, length);
            return result;
        }
    }
}
