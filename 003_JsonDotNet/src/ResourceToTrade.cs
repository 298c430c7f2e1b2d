/*
 * Shows one tradeable resource as its name in upper case and the "big_" variant of its icon,
 * looked up from the id passed to Set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceToTrade : MonoBehaviour
{
    [SerializeField]
    Text resourceName;
    [SerializeField]
    Image resourceIcon;
    public string ResourceID;
    public void Set(string resource)
    {
        
        ResourceID = resource;
        Resource r = CharpSingleton<ResourcesKeeper>.Instance.GetById(ResourceID);
        resourceIcon.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById("big_"+r.IconId, false);
        resourceName.text = resource.ToUpper();


    }
    

}
