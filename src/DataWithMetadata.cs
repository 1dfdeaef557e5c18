/*
 * Immutable pair of a data value and a metadata value that compares by value; the constructor
 * fixes both, the properties read them, and ToString, Equals and GetHashCode all use the fields in
 * the order data then metadata.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class DataWithMetadata<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 dataValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 metadataValue;

    [System.Diagnostics.DebuggerHidden]
    public DataWithMetadata(T0 data, T1 metadata)
    {
        this.dataValue = data;
        this.metadataValue = metadata;
    }

    public T0 data
    {
        get { return this.dataValue; }
    }

    public T1 metadata
    {
        get { return this.metadataValue; }
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // StringTable supplies the fixed text around and between the two values, and a null value
        // appends nothing.
        StringBuilder builder = new StringBuilder(StringTable.GetString(-427195497));
        builder.Append(this.dataValue);
        builder.Append(StringTable.GetString(-427195635));
        builder.Append(this.metadataValue);
        builder.Append(StringTable.GetString(-427195448));
        return builder.ToString();
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        DataWithMetadata<T0, T1> other = obj as DataWithMetadata<T0, T1>;
        // Returns false for null or any other type, and a null field equals only a null field.
        return ((other != null) && EqualityComparer<T0>.Default.Equals(this.dataValue, other.dataValue) && EqualityComparer<T1>.Default.Equals(this.metadataValue, other.metadataValue));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int num = -90952426;
        // The seed is multiplied by -1521134295 and data's hash is added, then the total is
        // multiplied by -1521134295 and metadata's hash is added, so swapping the two values
        // normally changes the result.
        num = (-1521134295 * num) + EqualityComparer<T0>.Default.GetHashCode(this.dataValue);
        return ((-1521134295 * num) + EqualityComparer<T1>.Default.GetHashCode(this.metadataValue));
    }
}
