/// <summary>
/// A value, or the error that kept it from being read; serialized to JSON as Value and Error.
/// </summary>
internal sealed class ValueOrError<T0, T1>
{
    private readonly T0 value;
    private readonly T1 error;

    public ValueOrError(T0 value, T1 error)
    {
        this.value = value;
        this.error = error;
    }

    public T0 Value { get { return value; } }
    public T1 Error { get { return error; } }
}
