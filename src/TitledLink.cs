/*
 * Immutable id, title and href triple that compares by value: all three are fixed at construction,
 * and ToString, Equals and GetHashCode each process id, title and href in that order, so equal
 * triples match as hashed keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TitledLink<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 idValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 titleValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 hrefValue;

    [System.Diagnostics.DebuggerHidden]
    public TitledLink(T0 id, T1 title, T2 href)
    {
        this.idValue = id;
        this.titleValue = title;
        this.hrefValue = href;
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

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Reuses the opening and title separator pieces of IdTitlePair and the href separator of
        // LinkTag, so the three classes render their shared fields the same way.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195409));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195399));
        builder.Append(this.titleValue);
        builder.Append(StringTable.GetString(-427195466));
        builder.Append(this.hrefValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        TitledLink<T0, T1, T2> other = obj as TitledLink<T0, T1, T2>;
        // Null or a different type yields false; otherwise the fields are compared in order,
        // stopping at the first that differs.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.idValue, other.idValue)) && EqualityComparer<T1>.Default.Equals(this.titleValue, other.titleValue)) && EqualityComparer<T2>.Default.Equals(this.hrefValue, other.hrefValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -64313969;
        // The hash is built as total = total * -1521134295 + field hash, starting from the seed
        // and applied to id, title and href in turn; null fields add 0.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.idValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.titleValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.hrefValue));
    }
}
