/*
 * Returns one constant text fragment from GetDescription and keeps no state.
 */
using System.Web;

internal sealed class StubSqlBuilder : ScriptBase
{
	public string GetDescription()
	{
		return "　」, 'TABLENAME')";
	}
}
