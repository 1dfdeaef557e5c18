/*
 * Immutable id and title pair that compares by value; both values are fixed at construction, and
 * ToString, Equals and GetHashCode all handle id before title.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class IdTitlePair<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 idValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 titleValue;

    [System.Diagnostics.DebuggerHidden]
    public IdTitlePair(T0 id, T1 title)
    {
        this.idValue = id;
        this.titleValue = title;
    }

    public T0 id
    {
        get { return this.idValue; }
    }

    public T1 title
    {
        get { return this.titleValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Opens with the same StringTable piece as the other records that start with id, then adds
        // the id, a separator piece, the title and a final piece.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195409));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195399));
        builder.Append(this.titleValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        IdTitlePair<T0, T1> other = obj as IdTitlePair<T0, T1>;
        // An instance equals only another IdTitlePair with the same type arguments whose id and
        // title both match.
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.idValue, other.idValue) && EqualityComparer<T1>.Default.Equals(this.titleValue, other.titleValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -965182129;
        // Example: field hashes 3 and 5 give (seed*M + 3)*M + 5 with M = -1521134295, wrapping on
        // overflow in the default unchecked context.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.idValue);
        return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.titleValue));
    }
}
