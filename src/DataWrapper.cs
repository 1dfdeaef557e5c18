/*
 * Immutable wrapper for a single value whose equality and hash depend only on that value, so two
 * wrappers of equal data count as the same key.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class DataWrapper<T0>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 dataValue;

    [System.Diagnostics.DebuggerHidden]
    public DataWrapper(T0 data)
    {
        this.dataValue = data;
    }

    public T0 data
    {
        get { return this.dataValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Fixed StringTable text surrounds the value, and null data leaves only that text.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195497));
        builder.Append(this.dataValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        DataWrapper<T0> other = obj as DataWrapper<T0>;
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.dataValue, other.dataValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // With one field the hash is the seed times -1521134295 plus the value's hash, so it
        // shifts by exactly the value's hash; null data contributes 0.
        int num = 1910644343;
        return ((-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.dataValue));
    }
}
