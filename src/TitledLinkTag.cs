/*
 * Immutable record of id, title, href and rel that compares by value: the constructor fixes all
 * four, and ToString, Equals and GetHashCode each walk them in that order. Per-field comparison
 * and hashing go through EqualityComparer<T>.Default, so equal records are interchangeable as
 * dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TitledLinkTag<T0, T1, T2, T3>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 idValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 titleValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 hrefValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T3 relValue;

    [System.Diagnostics.DebuggerHidden]
    public TitledLinkTag(T0 id, T1 title, T2 href, T3 rel)
    {
        this.idValue = id;
        this.titleValue = title;
        this.hrefValue = href;
        this.relValue = rel;
    }

    public T0 id
    {
        get { return this.idValue; }
    }

    public T1 title
    {
        get { return this.titleValue; }
    }

    public T2 href
    {
        get { return this.hrefValue; }
    }

    public T3 rel
    {
        get { return this.relValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Its text pieces match TitledLink's for id, title and href and LinkTag's for rel, so the
        // output is TitledLink's with a rel part added before the final piece.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195409));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195399));
        builder.Append(this.titleValue);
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
        TitledLinkTag<T0, T1, T2, T3> other = obj as TitledLinkTag<T0, T1, T2, T3>;
        // The as-cast rejects null and other types; && then checks id, title, href and rel in turn
        // and stops at the first mismatch.
        return ((((((other != null) && EqualityComparer<T0>.Default.Equals(this.idValue, other.idValue)) && EqualityComparer<T1>.Default.Equals(this.titleValue, other.titleValue)) && EqualityComparer<T2>.Default.Equals(this.hrefValue, other.hrefValue)) && EqualityComparer<T3>.Default.Equals(this.relValue, other.relValue)));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = 1553917404;
        // Four multiply-and-add steps with M = -1521134295: hashes 1, 2, 3 and 4 give
        // (((s*M+1)*M+2)*M+3)*M+4 for seed s, wrapping on overflow in the default unchecked
        // context.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.idValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.titleValue);
        num = (-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.hrefValue);
        return ((-1521134295 * num) + EqualityComparer<T3>.Default.GetHashCode(this.relValue));
    }
}
