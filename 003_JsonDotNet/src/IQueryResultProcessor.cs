/// <summary>
/// Single-method contract that receives a UIQueryResult to handle.
/// </summary>
public interface IQueryResultProcessor
{
	void ProcessQueryResult(UIQueryResult result);
}
