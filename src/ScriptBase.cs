/// <summary>
/// Base of the script builders that are not SQL dialects.
/// </summary>
internal abstract class ScriptBase
{
}
