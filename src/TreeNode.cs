/*
 * Immutable data, state and children triple that compares by value, matching DataNode without
 * attr; ToString, Equals and GetHashCode each visit data, state and children in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TreeNode<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 dataValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 stateValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 childrenValue;

    [System.Diagnostics.DebuggerHidden]
    public TreeNode(T0 data, T1 state, T2 children)
    {
        this.dataValue = data;
        this.stateValue = state;
        this.childrenValue = children;
    }

    public T0 data
    {
        get { return this.dataValue; }
    }

    public T1 state
    {
        get { return this.stateValue; }
    }

    public T2 children
    {
        get { return this.childrenValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Uses DataNode's opening, state and children pieces, so the text equals DataNode's with
        // the attr part left out.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195497));
        builder.Append(this.dataValue);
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
        TreeNode<T0, T1, T2> other = obj as TreeNode<T0, T1, T2>;
        // Returns false for null or another type, including a DataNode; otherwise the three fields
        // must all match, with two nulls counting as equal.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.dataValue, other.dataValue)) && EqualityComparer<T1>.Default.Equals(this.stateValue, other.stateValue)) && EqualityComparer<T2>.Default.Equals(this.childrenValue, other.childrenValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -858693808;
        // The running total is multiplied by -1521134295 and each field hash is added; for a
        // children type without its own Equals and GetHashCode, equality and hash follow reference
        // identity, so two separately built children values with equal content still differ.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.dataValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.stateValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.childrenValue));
    }
}
