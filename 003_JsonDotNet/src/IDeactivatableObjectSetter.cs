/// <summary>
/// Query object setter that can also be switched active or inactive.
/// </summary>
public interface IDeactivatableObjectSetter : IQueryObjectSetter
{
	void SetActive(bool active);
}
