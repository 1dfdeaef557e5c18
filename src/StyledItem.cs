/*
 * Immutable id, title and class triple that compares by value; class is a C# keyword, so the
 * parameter and property are written with @. ToString, Equals and GetHashCode each handle id,
 * title and class in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class StyledItem<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 idValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 titleValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 classValue;

    [System.Diagnostics.DebuggerHidden]
    public StyledItem(T0 id, T1 title, T2 @class)
    {
        this.idValue = id;
        this.titleValue = title;
        this.classValue = @class;
    }

    public T0 id
    {
        get { return this.idValue; }
    }

    public T1 title
    {
        get { return this.titleValue; }
    }

    public T2 @class
    {
        get { return this.classValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Uses the same opening and title separator pieces as IdTitlePair and TitledLink, followed
        // by a class separator and the shared final piece.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195409));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195399));
        builder.Append(this.titleValue);
        builder.Append(StringTable.GetString(-427195631));
        builder.Append(this.classValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        StyledItem<T0, T1, T2> other = obj as StyledItem<T0, T1, T2>;
        // Returns false for null or another type; otherwise id, title and class must all match,
        // with two nulls counting as equal.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.idValue, other.idValue)) && EqualityComparer<T1>.Default.Equals(this.titleValue, other.titleValue)) && EqualityComparer<T2>.Default.Equals(this.classValue, other.classValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -126719623;
        // The running total is multiplied by -1521134295 and each field hash is added in turn;
        // field hashes 1, 2 and 3 give ((s*M+1)*M+2)*M+3 for seed s.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.idValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.titleValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.classValue));
    }
}
