/*
 * Runs a coin-flip bet paid in gold. The amount typed into the input field is checked against a
 * cap taken from the inventory count of "!casino". BetLow or BetHigh then rolls a score and
 * compares it with a fixed midpoint. If the gold cost effect succeeds, the coin animation plays,
 * and its completion callback shows the result and, on a win, adds twice the bet back as gold.
 * Closing by button or by Escape returns to the casino main screen through the serialized
 * CasinoWindow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BetGameManager : MonoBehaviour
{
    public Text ScoreLabel;
    public InputField AmountInputField;
    public Text GameResultLabel;
    public Image ResourceIcon;
    [SerializeField]
    private CasinoWindow _casinoWin;
	[SerializeField] private FlipAnimation _flipAnimation;
	[SerializeField] private Transform _coinTr;

	private readonly string headsLoc = "Heads_loc";
    private readonly string tailsLoc = "Tails_loc";
    /// <summary>
    /// Midpoint of the roll: scores run from 0 to 999, so BetLow wins on 0–499 and BetHigh wins on
    /// 501–999, while exactly 500 loses either way.
    /// </summary>
    private readonly int betScore = 500;

    private void Start()
    {
        // This listener only warns while the player types; InitGame checks the cap again and
        // returns without spending gold when the bet is over the limit.
        AmountInputField.onValueChange.AddListener((string s) =>
        {
            float maxBet = GetMaxBetAmount();
            float cursorBet = GetBetAmount();
            if (cursorBet > maxBet)
            {
                GameResultLabel.text = "Max bet is " + maxBet;
            }
        });
    }

    private static float GetMaxBetAmount()
    {
        // The cap is half the "!casino" inventory count, so a count of 10 allows a maximum bet of
        // 5.
        return CharpSingleton<InventoryBridge>.Instance.GetCountOf("!casino") * 0.5f;
    }

    private void OnEnable()
    {
        GameResultLabel.text = string.Empty;
        ScoreLabel.text = string.Empty;
        ResourceIcon.enabled = false;
        Resource resource = CharpSingleton<ResourcesKeeper>.Instance.GetById("gold");
        ResourceIcon.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(resource.IconId, true, false, null);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            UnitySingleton<PopupsController>.Instance.SomePopupOpened = false;
            OnCloseClick();
        }
    }

    public void BetLow()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        InitGame((int score) =>
        {
            return score < betScore;
        });
    }

    public void BetHigh()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        InitGame((int score) =>
        {
            return score > betScore;
        });
    }

    private void InitGame(Func<int, bool> winRule)
    {
        CharpSingleton<InventoryBridge>.Instance.AddToInventory("!coinFlipPlayCount", 1);
        // Random.Range with int arguments excludes the upper bound, so the score is 0 to 999.
        int score = Random.Range(0, betScore * 2);
        bool isWin = winRule(score);
        float bet = GetBetAmount();
        // The effect is only built here; TryUseEffect below applies it, and that call either
        // spends the gold or fails.
        Effect costEffect = Effect.CreateSpentResource("gold", bet);
        if (bet <= 0)
        {
            InfoPopup info = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            info.SetText(string.Format("Bet should be higher then 0"));
            GameResultLabel.text = "Bet should be higher then 0";
            return;
        }
        float amount = GetBetAmount();
        float maxBet = GetMaxBetAmount();
        if (amount > maxBet)
        {
            return;
        }
        if (CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(costEffect))
        {
	        // The heads/tails label follows the roll, not the chosen side: a score above 500 shows
	        // heads, anything else shows tails.
	        string text = score > betScore ? CharpSingleton<LocalizationKeeper>.Instance.Localize(headsLoc) : CharpSingleton<LocalizationKeeper>.Instance.Localize(tailsLoc);
	        _flipAnimation.Play
	        (
		        _coinTr,
				new Vector3(0, 360, 0),
		        text,
				null,
		        () =>
		        {
			        // Runs when the animation finishes. With a bet of 5, a win shows 10 and
			        // credits 10 gold, while a loss replaces the label with the lost 5.
			        ScoreLabel.text = ""+(bet * 2);
			        if (isWin)
			        {
				        GameResultLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("CasinoWin");
				        CreateWinEffect(bet * 2);
				        CharpSingleton<InventoryBridge>.Instance.AddToInventory("gold", bet * 2);
			        }
			        else
			        {
				        GameResultLabel.text = CharpSingleton<LocalizationKeeper>.Instance.Localize("CasinoLose");
				        ScoreLabel.text = ""+bet;
			        }
			        ResourceIcon.enabled = true;
		        }
	        );
        }
        else
        {
            InfoPopup info = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            info.SetText(string.Format("Not enough gold. You have {0} gold", CharpSingleton<InventoryBridge>.Instance.GetCountOf("gold").ToString("F")));
        }
    }

    private void CreateWinEffect(float count)
    {
        Resource resource = CharpSingleton<ResourcesKeeper>.Instance.GetById("gold");
        EffectHelper.CreateResourceBoughtEffect(transform, resource.IconId, (int)Mathf.Min(20, count));
    }

    /// <summary>
    /// Empty or unparseable text leaves bet at 0, which InitGame rejects as not positive.
    /// </summary>
    private float GetBetAmount()
    {
        float bet;
        float.TryParse(AmountInputField.text, out bet);
        return bet;
    }

    public void OnCloseClick()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        _casinoWin.OpenMainScreen();
        UnitySingleton<PopupsController>.Instance.SomePopupOpened = false;
    }
}
