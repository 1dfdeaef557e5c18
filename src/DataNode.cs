/*
 * Immutable record of four values (data, attr, state, children) that compares by value: the
 * constructor fixes all four fields, the read-only properties expose them, and ToString, Equals
 * and GetHashCode each walk the fields in the same order. Equality and hashing use
 * EqualityComparer<T>.Default per field, so instances with equal members are interchangeable as
 * keys in hashed collections.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class DataNode<T0, T1, T2, T3>
{
    /// <summary>
    /// Debugger windows hide the backing fields, and the properties show the same values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 dataValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 attrValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 stateValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T3 childrenValue;

    [System.Diagnostics.DebuggerHidden]
    public DataNode(T0 data, T1 attr, T2 state, T3 children)
    {
        this.dataValue = data;
        this.attrValue = attr;
        this.stateValue = state;
        this.childrenValue = children;
    }

    public T0 data
    {
        get { return this.dataValue; }
    }

    public T1 attr
    {
        get { return this.attrValue; }
    }

    public T2 state
    {
        get { return this.stateValue; }
    }

    public T3 children
    {
        get { return this.childrenValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Fixed text pieces from StringTable are interleaved with the four values, and a null
        // value appends nothing.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195497));
        builder.Append(this.dataValue);
        builder.Append(StringTable.GetString(-427195482));
        builder.Append(this.attrValue);
        builder.Append(StringTable.GetString(-427195545));
        builder.Append(this.stateValue);
        builder.Append(StringTable.GetString(-427195530));
        builder.Append(this.childrenValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        DataNode<T0, T1, T2, T3> other = obj as DataNode<T0, T1, T2, T3>;
        // The as-cast yields null for any other type, including other generic instantiations,
        // which gives false; && stops at the first unequal field.
        return ((((((other != null) && EqualityComparer<T0>.Default.Equals(this.dataValue, other.dataValue)) && EqualityComparer<T1>.Default.Equals(this.attrValue, other.attrValue)) && EqualityComparer<T2>.Default.Equals(this.stateValue, other.stateValue)) && EqualityComparer<T3>.Default.Equals(this.childrenValue, other.childrenValue)));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Each step multiplies the running value by M = -1521134295 and adds the next field's
        // hash, so order matters: hashes 1 and 2 for data and attr give (s*M+1)*M+2, not
        // (s*M+2)*M+1. Null fields add 0, and products wrap in the default unchecked context.
        int num = -557263884;
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.dataValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.attrValue);
        num = (-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.stateValue);
        return ((-1521134295 * num) + EqualityComparer<T3>.Default.GetHashCode(this.childrenValue));
    }
}
