/*
 * Immutable record of id, href and rel that compares by value: the constructor fixes all three,
 * and ToString, Equals and GetHashCode each process them in that order, using
 * EqualityComparer<T>.Default for comparison and hashing.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class LinkTag<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 idValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 hrefValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 relValue;

    [System.Diagnostics.DebuggerHidden]
    public LinkTag(T0 id, T1 href, T2 rel)
    {
        this.idValue = id;
        this.hrefValue = href;
        this.relValue = rel;
    }

    public T0 id
    {
        get { return this.idValue; }
    }

    public T1 href
    {
        get { return this.hrefValue; }
    }

    public T2 rel
    {
        get { return this.relValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Fixed StringTable text is placed before id, between the values and after rel; the href
        // and rel separators are the same pieces TitledLinkTag uses.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195409));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195466));
        builder.Append(this.hrefValue);
        builder.Append(StringTable.GetString(-427195514));
        builder.Append(this.relValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        LinkTag<T0, T1, T2> other = obj as LinkTag<T0, T1, T2>;
        // Returns false for null or another type; otherwise compares id, href and rel, stopping at
        // the first field that differs, with two nulls counting as equal.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.idValue, other.idValue)) && EqualityComparer<T1>.Default.Equals(this.hrefValue, other.hrefValue)) && EqualityComparer<T2>.Default.Equals(this.relValue, other.relValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = 1352207945;
        // Each field hash is added after the running total is multiplied by -1521134295, so the
        // same three values in another order usually hash differently.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.idValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.hrefValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.relValue));
    }
}
