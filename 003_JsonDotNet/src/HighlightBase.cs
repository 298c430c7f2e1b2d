/*
 * Base for highlight targets: keeps the constructor data, and subclasses return the transforms to
 * highlight.
 */
using UnityEngine;

public abstract class HighlightBase
{
	protected string Data { get; private set; }

	public abstract RectTransform[] Get();

	public HighlightBase(string data)
	{
		Data = data;
	}
}
