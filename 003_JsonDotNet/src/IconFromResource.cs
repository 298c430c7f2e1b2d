/*
 * At Start, sets this object's Image sprite to the icon of the ResourceId resource; an unknown id
 * leaves it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconFromResource : MonoBehaviour {

	public string ResourceId;

	void Start () {
		var res = CharpSingleton<ResourcesKeeper>.Instance.GetById(ResourceId);
		if (res != null)
		{
			GetComponent<Image>().sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(res.IconId);
		}
	}
	
	
}
