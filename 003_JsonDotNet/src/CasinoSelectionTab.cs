/*
 * Shows the tile-card button only while the "Gambling" technology is open, rechecked each time the
 * tab is enabled.
 */
using UnityEngine;

public class CasinoSelectionTab : MonoBehaviour
{
	public GameObject TileCardButton;

	#region Unity methods

	private void OnEnable()
	{
		bool isOpen = Technologies.IsOpen("Gambling");
		TileCardButton.SetActive(isOpen);
	}

	#endregion
}
