/*
 * Immutable triple of group name, schema and name that compares by value: all three are fixed at
 * construction, and ToString, Equals and GetHashCode each visit them in that order. Matching uses
 * EqualityComparer<T>.Default per field, so two instances with equal members compare equal and
 * hash alike.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class GroupedSchemaName<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 groupNameValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 schemaValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 nameValue;

    [System.Diagnostics.DebuggerHidden]
    public GroupedSchemaName(T0 groupName, T1 schema, T2 name)
    {
        this.groupNameValue = groupName;
        this.schemaValue = schema;
        this.nameValue = name;
    }

    public T0 GroupName
    {
        get { return this.groupNameValue; }
    }

    public T1 schema
    {
        get { return this.schemaValue; }
    }

    public T2 name
    {
        get { return this.nameValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // StringTable pieces frame and separate the three values; the separator before name is the
        // same piece QualifiedName uses before its name.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195680));
        builder.Append(this.groupNameValue);
        builder.Append(StringTable.GetString(-427195701));
        builder.Append(this.schemaValue);
        builder.Append(StringTable.GetString(-427195587));
        builder.Append(this.nameValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        GroupedSchemaName<T0, T1, T2> other = obj as GroupedSchemaName<T0, T1, T2>;
        // Null or a different type fails the as-cast and yields false; otherwise the fields are
        // compared group name first, stopping at the first mismatch.
        return ((((other != null) && EqualityComparer<T0>.Default.Equals(this.groupNameValue, other.groupNameValue)) && EqualityComparer<T1>.Default.Equals(this.schemaValue, other.schemaValue)) && EqualityComparer<T2>.Default.Equals(this.nameValue, other.nameValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -5656112;
        // The hash folds the three field hashes into the seed, multiplying by -1521134295 before
        // each addition, so (a,b,c) and (c,b,a) usually differ.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.groupNameValue);
        num = (-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.schemaValue);
        return ((-1521134295 * num) + EqualityComparer<T2>.Default.GetHashCode(this.nameValue));
    }
}
