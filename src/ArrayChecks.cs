/*
 * Reports whether an array has any elements, rejecting a null array.
 */
using System;

internal static class ArrayChecks
{
    internal static bool HasElements<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }
        return (array.Length != 0);
    }
}
