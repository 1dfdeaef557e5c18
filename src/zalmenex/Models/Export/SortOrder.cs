namespace zalmenex.Models.Export
{
    /// <summary>
    /// Order of the exported tables by foreign key depth.
    /// </summary>
    public enum SortOrder
    {
        DontCare,
        Ascending,
        Descending
    }
}
