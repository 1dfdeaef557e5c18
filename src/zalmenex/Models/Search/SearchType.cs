namespace zalmenex.Models.Search
{
    /// <summary>
    /// How a search string is matched, as SqlDialect.DescribeSearch renders it.
    /// </summary>
    public enum SearchType
    {
        StartsWith,
        Contains,
        EndsWith,
        ExactMatch
    }
}
