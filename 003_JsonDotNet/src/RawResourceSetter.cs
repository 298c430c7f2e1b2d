/*
 * Fills one raw-resource row: icon, localized name, count, maximum, per-step production and
 * multiplier. It then marks the row green or red when the selected modification is active and
 * leads to held modifications whose effects add to or subtract from this resource. UpdateData does
 * all of this for Resource items and records the item only at the end, so the next call can tell
 * whether the resource changed. Production values come from AutoFunctionsBehaviour's last-step
 * results, and highlight data from SelectedModificationHolder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class RawResourceSetter : UIQuerryBaseObjectSetter
{
	public Image IconImage;
	public Image Highlight;
	public Image HighlightNegative;

	public Color NormalColor;
	public Color NegativeColor;
	public Color MultiplierNormalColor;
	public Color MultiplierNegativeColor;

	public Text ResourceNameLabel;
	public Text CountLabel;
	public Text MaxCountLabel;
	public Text ProductionText;
	public Text Separator;
	public Text ProductionMultiplayerText;
	
	#region Monobehaviour methods

	/// <summary>
	/// The name is emptied so that the first UpdateData localizes it.
	/// </summary>
	void Awake()
	{
		ResourceNameLabel.text = string.Empty;
	}

	#endregion

	public static readonly string RawResourceProductionLocId = "RawResourceProduction";
	public static readonly string RawResourceProductionMultiplayerLocId = "RawResourceProductionMultiplayer";

	#region

	public override void UpdateData(object item)
	{
		if (item is Resource)
		{
			Resource currentRes = item as Resource;
			
			if(IconImage.sprite == null)
				IconImage.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(currentRes.IconId, true, false, currentRes.DebugDescription);
			
			// _currentObject still holds the previous item here, because it is assigned only at
			// the end of the method.
			if (string.IsNullOrEmpty(ResourceNameLabel.text) || _currentObject != item)
				ResourceNameLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(currentRes.NameLocId);
			
			InventoryItem itemInInventory = CharpSingleton<InventoryBridge>.Instance.GetById(currentRes.Id);
			if (itemInInventory != null)
			{
				// A negative count is shown as 0, and a negative maximum is shown as "-".
				CountLabel.text = CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(Mathf.Max(0.0f, itemInInventory.Count));

                if (itemInInventory.GetMaxCount() >= 0.0f)
                {
                    MaxCountLabel.text = CharpSingleton<LocalizationKeeper>.Instance.LocalizeNumber(itemInInventory.GetMaxCount());
                }
                else
                {
                    MaxCountLabel.text = "-";
                }
            }

		
			EffectResults result = UnitySingleton<AutoFunctionsBehaviour>.Instance.getLastStepResults();
			EffectResult added = result.findEffect(currentRes.Id, "Count");
			// Example: a CalculateAddResult of 3.456 is shown as 3.46; with no "Count" effect for
			// this resource the production is 0.
			float production = added == null ? 0 : added.CalculateAddResult();
			ProductionText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(RawResourceProductionLocId, System.Math.Round(production, 2));


            // The multiplier is shown only when positive, rounded to a whole number, so 1.6 shows
            // as 2; otherwise the text is cleared.
            if(added != null && added.Mul > 0)
            {
                ProductionMultiplayerText.text = CharpSingleton<LocalizationKeeper>.Instance.Localize(RawResourceProductionMultiplayerLocId, 
                    Mathf.Round(added.Mul));
            }
            else
            {
                ProductionMultiplayerText.text = string.Empty;
            }
            
			
			UpdateHighlight (currentRes);
		}
		

		_currentObject = item;
	}

	
	#endregion
	
	Modification _selectedModificationCache;
	private bool _modificationState;
	
	/// <summary>
	/// Both highlights and the label colours are reset first, so the row stays neutral when there
	/// is no selected modification or it is inactive.
	/// </summary>
	private void UpdateHighlight(Resource res)
	{
		_selectedModificationCache = SelectedModificationHolder.Modification;
		EffectResults results = SelectedModificationHolder.GetResults();
		
		if (Highlight.gameObject.activeSelf) Highlight.gameObject.SetActive(false);
		if (HighlightNegative.gameObject.activeSelf) HighlightNegative.gameObject.SetActive(false);

		SetLabelsColor(NormalColor, MultiplierNormalColor);
		
		if (_selectedModificationCache == null)
			return;

        // Activity is checked under the selected modification's id prefixed with "!".
        _modificationState = CharpSingleton<InventoryBridge>.Instance.IsActive("!" + _selectedModificationCache.Id);

        
        
        if (_modificationState)
		{
			for (int i = 0; i < results.Count; i++)
			{
				// Only results whose target id contains "!" and whose held count is positive are
				// followed.
				if (Highlight != null && results[i].TargetId.Contains("!") && CharpSingleton<InventoryKeeper>.Instance.GetCountOf(results[i].TargetId) > 0)
				{
					Modification modification = CharpSingleton<ModificationsKeeper>.Instance.GetById(results[i].TargetId);
					
					
					if (modification == null)
						continue;
					
					
					EffectResults modificationResults = modification.GetEffectResults();
					
					// A null list ends the whole update, keeping whatever highlights were already
					// set.
					if (modificationResults == null)
						return;

					for (int j = 0; j < modificationResults.Count; j++)
					{
						if (modificationResults[j].TargetId == res.Id)
						{

							// Within one modification the first matching result decides; across
							// several modifications, both highlights can end up on.
							if (modificationResults[j].Add > 0)
							{
								Highlight.gameObject.SetActive(true);
							}
							else if (modificationResults[j].Add < 0)
							{
								HighlightNegative.gameObject.SetActive(true);
								SetLabelsColor(NegativeColor, MultiplierNegativeColor);
							}
							break;
						}
						
					}
				}

			}
			
		}
		
	}
	
	/// <summary>
	/// The multiplier text takes its own colour; every other label shares the first one.
	/// </summary>
	private void SetLabelsColor(Color color, Color multColor) {
		ResourceNameLabel.color = color;
		CountLabel.color = color;
		MaxCountLabel.color = color;
		ProductionText.color = color;
		Separator.color = color;
		ProductionMultiplayerText.color = multColor;
	}
}
