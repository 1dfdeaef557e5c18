/// <summary>
/// The server edition SqlDialect.DetectProvider reads from the product version.
/// </summary>
internal enum ProviderKind
{
    Unknown,
    Enterprise,
    Standard,
    Express
}
