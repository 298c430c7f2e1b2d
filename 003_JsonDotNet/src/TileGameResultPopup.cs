/*
 * Fills the tile game result popup with tokens, locks and current gold. It shows the 10X and 100X
 * buttons only while the "Risk" technology is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileGameResultPopup : MonoBehaviour
{
    public Text TokensWon;
    public Text LocksWon;
    public Text PlayAgain;
    public Text InventoryGold;
    public GameObject Button10X;
    public GameObject Button100X;

    public void UpdateView(TilesCardsGame game)
    {
        // The "F" format prints fixed-point numbers with the culture's default number of decimals.
        TokensWon.text = game.TokensWon.ToString(("F"));
        LocksWon.text = game.LocksWon.ToString(("F"));
        PlayAgain.text = "Play again";
        InventoryGold.text = InventoryBridge.Instance.GetCountOf("gold").ToString(("F"));
        
        if (Technologies.IsOpen("Risk"))
        {
            Button10X.SetActive(true);
            Button100X.SetActive(true);
        }
        else
        {
            Button10X.SetActive(false);
            Button100X.SetActive(false);
        }
    }
}
