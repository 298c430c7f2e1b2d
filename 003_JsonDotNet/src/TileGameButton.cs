/*
 * One tile of a card-flip game, opened once by a flip animation; whether it is open is read from
 * the open image's enabled flag, so SetCloseStateImage makes it closed again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileGameButton : MonoBehaviour {

	public int PosX;
	public int PosY;

	public Image openStateImage;
	public Image closeStateImage;
	public Text result;

	[SerializeField]
	private FlipAnimation _flipAnim;

	public bool isOpened {
		get {
			return openStateImage.enabled;
		}
	}

	void Start() {
		result.text = string.Empty;
	}

	public void SetOpenStateImage(Sprite sprite, string text, TilesCardsGame.CellType cellType, System.Action onAnimDoneHandler = null) {
		if(!isOpened) {
			openStateImage.sprite = sprite;
			_flipAnim.Play(openStateImage.transform.parent, new Vector3(0, 180, 0), string.Empty, (Vector3 newRot)=>{
				// Faces swap at the halfway turn of 90 degrees, where the tile is edge-on, so the
				// change is hidden.
				if(newRot.y >= 90) {
					closeStateImage.enabled = false;
					openStateImage.enabled = true;
					
					SetText(cellType, text);
					SetColor(cellType);
				}
			}, onAnimDoneHandler);
		}
	}
	public void SetCloseStateImage(Sprite sprite) {
		closeStateImage.sprite = sprite;
		closeStateImage.enabled = true;
		openStateImage.enabled = false;
	}

	/// <summary>
	/// Extra-step values are truncated to whole numbers, e.g. "3.0" shows "+3"; lock tiles show no
	/// text.
	/// </summary>
	void SetText(TilesCardsGame.CellType cellType, string text) {
		if(cellType.Equals(TilesCardsGame.CellType.AdditionalSteps) || cellType.Equals(TilesCardsGame.CellType.AdditionalSteps5X)) {
			float f = float.Parse(text);
			int n = (int)f;
			string textValue = n.ToString();
			result.text = "+" + textValue;
		}
		else if(cellType.Equals(TilesCardsGame.CellType.Lock)) {
			result.text = string.Empty;
		}
		else {
			result.text = text;
		}
	}
	void SetColor(TilesCardsGame.CellType cellType) {
		if(cellType.Equals(TilesCardsGame.CellType.BonusToken)) {
			result.color = Color.white;
		} else {
			result.color = Color.black;
		}
	}
}
