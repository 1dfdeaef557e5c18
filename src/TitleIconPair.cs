/*
 * Immutable title and icon pair that compares by value; both are set in the constructor, and
 * ToString, Equals and GetHashCode handle title before icon.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TitleIconPair<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 titleValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 iconValue;

    [System.Diagnostics.DebuggerHidden]
    public TitleIconPair(T0 title, T1 icon)
    {
        this.titleValue = title;
        this.iconValue = icon;
    }

    public T0 title
    {
        get { return this.titleValue; }
    }

    public T1 icon
    {
        get { return this.iconValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // StringTable pieces frame title and icon, so a null icon leaves the separator followed
        // directly by the final piece.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195449));
        builder.Append(this.titleValue);
        builder.Append(StringTable.GetString(-427195434));
        builder.Append(this.iconValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        TitleIconPair<T0, T1> other = obj as TitleIconPair<T0, T1>;
        // Returns false for null or another type; otherwise both fields must match by
        // EqualityComparer<T>.Default, with two nulls counting as equal.
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.titleValue, other.titleValue) && EqualityComparer<T1>.Default.Equals(this.iconValue, other.iconValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -1411406747;
        // Example: title hash 4 and icon hash 0 (a null icon) give (seed*M + 4)*M with M =
        // -1521134295, wrapping on overflow.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.titleValue);
        return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.iconValue));
    }
}
