/*
 * Abstract base for a string value store that is read, written, reset and labelled; Create(DAL)
 * returns an ExtendedPropertyAccessor built around the given DAL.
 */
using zalmenex.Models.DataAccessLayer;

abstract internal class DataSource
{
    protected DataSource()
    {
    }

    public static DataSource Create(DAL dal)
    {
        return new ExtendedPropertyAccessor(dal);
    }

    public static DataSource Create(string connectionString)
    {
        return null;
    }

    public abstract string Get();

    public abstract void Set(string value);

    public abstract void Reset();

    public abstract string GetLabel();

    protected abstract bool IsReady();
}
