/*
 * Immutable holder of one value with value-based equality: the constructor stores it, OnClick
 * reads it back, ToString wraps it in fixed text pieces, and Equals and GetHashCode compare only
 * that value, so two instances holding equal values match as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class ClickHandler<T0>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 onClickValue;

    [System.Diagnostics.DebuggerHidden]
    public ClickHandler(T0 onClick)
    {
        this.onClickValue = onClick;
    }

    public T0 OnClick
    {
        get { return this.onClickValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Text pieces come from StringTable by number, and a null value appends nothing between
        // them.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195558));
        builder.Append(this.onClickValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        ClickHandler<T0> other = obj as ClickHandler<T0>;
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.onClickValue, other.onClickValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -585182003;
        return ((-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.onClickValue));
    }
}
