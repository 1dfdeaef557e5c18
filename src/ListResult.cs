/*
 * Immutable pair of a list value and an error text that compares by value; both are set once in
 * the constructor and read through properties.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class ListResult<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 listValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 errorTextValue;

    [System.Diagnostics.DebuggerHidden]
    public ListResult(T0 list, T1 errorText)
    {
        this.listValue = list;
        this.errorTextValue = errorText;
    }

    public T0 list
    {
        get { return this.listValue; }
    }

    public T1 errorText
    {
        get { return this.errorTextValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // StringTable text frames list and errorText, and a null for either value appends nothing,
        // leaving only the fixed pieces.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195933));
        builder.Append(this.listValue);
        builder.Append(StringTable.GetString(-427195788));
        builder.Append(this.errorTextValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        ListResult<T0, T1> other = obj as ListResult<T0, T1>;
        // Equal only when both list and errorText match by EqualityComparer<T>.Default; for a list
        // type without its own Equals, that means the same instance.
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.listValue, other.listValue) && EqualityComparer<T1>.Default.Equals(this.errorTextValue, other.errorTextValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = 1998344415;
        // The seed is multiplied by -1521134295 and the list hash is added, then the total is
        // multiplied by -1521134295 again and the error text hash is added.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.listValue);
        return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.errorTextValue));
    }
}
