/*
 * Returns the RawResourceSetter under UIRoot's raw resource list whose Resource Id equals Data.
 */
using System.Linq;
using UnityEngine;

public class HighlightRawResource : HighlightBase
{
	public HighlightRawResource(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		return new RectTransform[1]
		{
			UnitySingleton<UIRoot>.Instance.RawResourceListCreator.GetComponentsInChildren<RawResourceSetter>().FirstOrDefault(delegate(RawResourceSetter p)
			{
				// A non-Resource result leaves resource null, and no match makes FirstOrDefault
				// null; both then throw.
				Resource resource = p.GetResultObject() as Resource;
				if (resource.Id == Data)
				{
					return true;
				}
				return false;
			}).GetComponent<RectTransform>()
		};
	}
}
