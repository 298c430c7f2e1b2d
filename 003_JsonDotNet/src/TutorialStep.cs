using System;
using UnityEngine;

/// <summary>
/// One step of a tutorial stage; the row Id is the stage id, and the steps of a stage run in file order.
/// </summary>
[Serializable]
public class TutorialStep : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	[SerializeField]
	public float StepNumber;
	[SerializeField]
	public string TriggerRuleId;
	[SerializeField]
	public string WindowName;
	[SerializeField]
	public string LocId;
	[SerializeField]
	public string TextPanelAnchor;
	[SerializeField]
	public bool SimpleSkip;
	[SerializeField]
	public string Arrow;
	[SerializeField]
	public string ActionType;
	[SerializeField]
	public string ActionData;
	[SerializeField]
	public string HighlightType;
	[SerializeField]
	public string HIghlightData;
	[SerializeField]
	public string HightlightShape;
	[SerializeField]
	public float HighlightSizeX;
	[SerializeField]
	public float HighlightSizeY;
	[SerializeField]
	public bool KeepHighlightRect;
	[SerializeField]
	public string StartEffectId;
	[SerializeField]
	public string EndEffectId;
	[SerializeField]
	public float PivotX = 0.5f;
	[SerializeField]
	public float PivotY = 0.5f;

	public Vector2 GetPivot()
	{
		return new Vector2(PivotX, PivotY);
	}
}
