/*
 * Returns every FoundResourceLabel under the first InfoPopup whose lowercased text equals Data.
 * The array may be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HighlightRewardResource : HighlightBase
{
	public HighlightRewardResource(string data) : base(data)
	{
	}

	public override RectTransform[] Get()
	{
		List<FoundResourceLabel> list = UnitySingleton<PopupsController>.Instance.GetComponentInChildren<InfoPopup>().GetComponentsInChildren<FoundResourceLabel>().ToList();
		FoundResourceLabel[] array = (from a in list
		where a.resources.text.ToLower().Equals(Data)
		select a).ToArray();
		RectTransform[] array2 = new RectTransform[array.Count()];
		for (int i = 0; i < array.Count(); i++)
		{
			array2[i] = array[i].GetComponent<RectTransform>();
		}
		return array2;
	}
}
