/*
 * Immutable controller, action and id triple that compares by value: all three are fixed at
 * construction, and ToString, Equals and GetHashCode each visit controller, action and id in that
 * order, so two instances holding equal values are interchangeable as keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class RouteValues<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 controllerValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 actionValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 idValue;

    [System.Diagnostics.DebuggerHidden]
    public RouteValues(T0 controller, T1 action, T2 id)
    {
        this.controllerValue = controller;
        this.actionValue = action;
        this.idValue = id;
    }

    public T0 controller
    {
        get { return this.controllerValue; }
    }

    public T1 action
    {
        get { return this.actionValue; }
    }

    public T2 id
    {
        get { return this.idValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Fixed StringTable text wraps controller, separates action and id, and ends the text; a
        // null value appends nothing, so a missing id leaves the separator followed directly by
        // the final piece.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195917));
        builder.Append(this.controllerValue);
        builder.Append(StringTable.GetString(-427195963));
        builder.Append(this.actionValue);
        builder.Append(StringTable.GetString(-427195989));
        builder.Append(this.idValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        RouteValues<T0, T1, T2> other = obj as RouteValues<T0, T1, T2>;
        // Null or a different type fails the as-cast; otherwise the fields are compared in order,
        // and evaluation stops at the first mismatch.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.controllerValue, other.controllerValue)) && EqualityComparer<T1>.Default.Equals(this.actionValue, other.actionValue)) && EqualityComparer<T2>.Default.Equals(this.idValue, other.idValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -1187228425;
        // Each step multiplies by -1521134295 before adding the next field hash; a null id adds 0,
        // so only the multiplied controller and action terms remain.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.controllerValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.actionValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.idValue));
    }
}
