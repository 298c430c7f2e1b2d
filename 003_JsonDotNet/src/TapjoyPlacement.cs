/*
 * Bundles a Tapjoy placement with its type and three status flags. The constructor builds the
 * TJPlacement from the given name and requests content immediately. The flags start false and are
 * set only by callers.
 */
using UnityEngine;
using TapjoyUnity;

public class TapjoyPlacement
{
	public TapjoyPlacement(TapjoyPlacementType type, string plType)
	{
		PlacementType = type;
		ContentIsReady = false;
		PlacementIsReady = false;
		ContentIsShow = false;
		
		Placement = TJPlacement.CreatePlacement(plType);
		Placement.RequestContent();
	}
  
	public TapjoyPlacementType PlacementType
	{ 
	    get; 
	    private set;
	}
    
	public TJPlacement Placement
	{ 
	    get; 
	    private set;
	}
    
	public bool PlacementIsReady
	{ 
	    get; 
	    set;
	}
    
	public bool ContentIsReady
	{ 
	    get; 
	    set;
	}
    
	public bool ContentIsShow
	{ 
	    get; 
	    set;
	}
}
