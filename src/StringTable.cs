/// <summary>
/// Lookup of the strings the code keeps out of its source by id. This build holds no text for
/// them, so every id answers null, as a resource lookup does for a name it does not hold.
/// </summary>
internal static class StringTable
{
    public static string gm(int id)
    {
        return GetString(id);
    }

    public static string GetString(int id)
    {
        return null;
    }
}
