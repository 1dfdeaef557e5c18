/*
 * Immutable title, icon and attr triple that compares by value: the constructor fixes all three,
 * and ToString, Equals and GetHashCode each use title, icon and attr in that order via
 * EqualityComparer<T>.Default.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TitleIconAttr<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 titleValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 iconValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 attrValue;

    [System.Diagnostics.DebuggerHidden]
    public TitleIconAttr(T0 title, T1 icon, T2 attr)
    {
        this.titleValue = title;
        this.iconValue = icon;
        this.attrValue = attr;
    }

    public T0 title
    {
        get { return this.titleValue; }
    }

    public T1 icon
    {
        get { return this.iconValue; }
    }

    public T2 attr
    {
        get { return this.attrValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Starts with the same opening and icon separator pieces as TitleIconPair, and uses
        // DataNode's attr separator before attr.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195449));
        builder.Append(this.titleValue);
        builder.Append(StringTable.GetString(-427195434));
        builder.Append(this.iconValue);
        builder.Append(StringTable.GetString(-427195482));
        builder.Append(this.attrValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        TitleIconAttr<T0, T1, T2> other = obj as TitleIconAttr<T0, T1, T2>;
        // An instance equals only another TitleIconAttr with the same type arguments whose three
        // fields all match; a mismatch in title skips the later checks.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.titleValue, other.titleValue)) && EqualityComparer<T1>.Default.Equals(this.iconValue, other.iconValue)) && EqualityComparer<T2>.Default.Equals(this.attrValue, other.attrValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -1407511559;
        // Each field hash is added after multiplying by -1521134295, so the title's hash is scaled
        // twice more than attr's, and order affects the result.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.titleValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.iconValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.attrValue));
    }
}
