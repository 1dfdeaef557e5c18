/*
 * Immutable schema and name pair that compares by value, so equal pairs match as keys; ToString,
 * Equals and GetHashCode all use schema before name.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class QualifiedName<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 schemaValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 nameValue;

    [System.Diagnostics.DebuggerHidden]
    public QualifiedName(T0 schema, T1 name)
    {
        this.schemaValue = schema;
        this.nameValue = name;
    }

    public T0 schema
    {
        get { return this.schemaValue; }
    }

    public T1 name
    {
        get { return this.nameValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // StringTable pieces surround and separate schema and name, and the piece before name
        // matches the one GroupedSchemaName uses.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195601));
        builder.Append(this.schemaValue);
        builder.Append(StringTable.GetString(-427195587));
        builder.Append(this.nameValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        QualifiedName<T0, T1> other = obj as QualifiedName<T0, T1>;
        // Returns false for null or any other type; both fields must match through
        // EqualityComparer<T>.Default, and a null field equals only null.
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.schemaValue, other.schemaValue) && EqualityComparer<T1>.Default.Equals(this.nameValue, other.nameValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = 340642513;
        // Order matters: hashes 1 and 2 give (seed*M + 1)*M + 2 with M = -1521134295, which
        // differs from the result with the two swapped.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.schemaValue);
        return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.nameValue));
    }
}
