/*
 * Walks every IQueryObjectSetter under the current modification window in hierarchy order. For the
 * first one whose result object is a Modification with Id equal to Data, it returns the transform
 * of the first Image beneath that setter's object. It returns null when no setter matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightModification : HighlightBase
{
	public HighlightModification(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		IQueryObjectSetter[] componentsInChildren = UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetComponentsInChildren<IQueryObjectSetter>();
		foreach (IQueryObjectSetter queryObjectSetter in componentsInChildren)
		{
			RectTransform rectTransform = CheckObject(Data, queryObjectSetter);
			if (rectTransform != null)
			{
				// GetComponentInChildren also checks the object itself, so an Image on the row
				// object wins over its children.
				return new RectTransform[1]
				{
					rectTransform.GetComponentInChildren<UnityEngine.UI.Image>().GetComponent<RectTransform>()
				};
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for a null result, a non-Modification result or a different Id. The Id test is
	/// ordinal and case-sensitive.
	/// </summary>
	private RectTransform CheckObject(string data, IQueryObjectSetter queryObjectSetter)
	{
		object resultObject = queryObjectSetter.GetResultObject();
		if (resultObject != null && resultObject is Modification)
		{
			Modification modification = resultObject as Modification;
			if (modification.Id == data)
			{
				GameObject gameObject = queryObjectSetter.GetGameObject();
				RectTransform component = gameObject.GetComponent<RectTransform>();
				return component;
			}
		}
		return null;
	}
}
