/*
 * Runs the 6x6 tiles card game inside the casino window. It creates one TileGameButton per grid
 * cell and sends clicks to a TilesCardsGame model. After each pick it redraws every card from the
 * model's cell types and rewards. UpdateView then refreshes the steps, winnings, bet panel, result
 * popup and coin count. A bet starts a round and rebuilds the field. Escape or the close button
 * returns to the casino's main tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TileGameManager : MonoBehaviour {
    private const int Width = 6;
    private const int Height = 6;

    [SerializeField] private GameObject ButtonPrefab;
    [SerializeField] private Transform ButtonsRoot;
    public Text StepsLeft;
    public Text TokensWon;
    public Text LocksWon;
    public Text BetText;
    public GameObject BetButtonX10;
    public GameObject BetButtonX100;
    public GameObject BetPanel;
    public GameObject ResultsPanel;
    public TileGameResultPopup ResultPopup;
    public Text InventoryText;
    public Image InventoryIcon;

    [SerializeField] CasinoWindow _casinoWin;

    /// <summary>
    /// Input lock: a click sets it to false, and it is set back to true only in UpdateView. That
    /// prevents a second pick while open-card callbacks are still pending.
    /// </summary>
    private bool _canSwapCard = true;
    private TilesCardsGame _game;
    private List<TileGameButton> _buttons;
    /// <summary>
    /// Stays false until a bet succeeds, so UpdateView shows empty stats and the bet prompt before
    /// the first round.
    /// </summary>
    private bool _gameStartedOnce;

    /// <summary>
    /// Creates the model and list here so they exist before OnEnable calls CreateField; OnEnable
    /// replaces the model again each time the window opens.
    /// </summary>
    private void Awake() {
        _game = new TilesCardsGame(Width, Height);
        _buttons = new List<TileGameButton>(Width * Height);
    }

    private void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Debug.Log("TileGameManager");
            UnitySingleton<PopupsController>.Instance.SomePopupOpened = false;
            OnCloseClick();
        }
    }

    /// <summary>
    /// Destroys the previous buttons, then makes Width*Height clones in column order (x outer, y
    /// inner). The prefab is switched on only while cloning, so the clones start active while the
    /// template stays hidden.
    /// </summary>
    private void CreateField() {
        foreach (var button in _buttons) {
            Destroy(button.gameObject);
        }
        _buttons.Clear();

        ButtonPrefab.SetActive(true);
        for (var i = 0; i < Width; i++) {
            for (var j = 0; j < Height; j++) {
                var btn = Instantiate(ButtonPrefab);
                var btnScript = btn.GetComponent<TileGameButton>();
                btnScript.PosX = i;
                btnScript.PosY = j;
                btn.transform.SetParent(ButtonsRoot);
                btn.transform.localScale = Vector3.one;

                var button = btn.GetComponent<Button>();
                // The closure captures btnScript, which is declared inside the loop, so each
                // listener reports its own cell.
                button.onClick.AddListener(() => {
                    ButtonClicked(btnScript);
                });
                _buttons.Add(btnScript);
            }
        }
        ButtonPrefab.SetActive(false);
    }

    /// <summary>
    /// Every time the window opens, the state goes back to a fresh, unbet game with the bet panel
    /// shown and the results hidden.
    /// </summary>
    private void OnEnable() {
        _gameStartedOnce = false;
        ResultsPanel.SetActive(false);
        BetPanel.SetActive(true);
        _game = new TilesCardsGame(Width, Height);
        ResultPopup.gameObject.SetActive(false);
        CreateField();

        // The x10 and x100 bet buttons are shown only once the "Risk" technology is open.
        if (Technologies.IsOpen("Risk")) {
            BetButtonX10.SetActive(true);
            BetButtonX100.SetActive(true);
        } else {
            BetButtonX10.SetActive(false);
            BetButtonX100.SetActive(false);
        }

        var gameResource = ResourcesKeeper.Instance.GetById("coin");
        InventoryIcon.sprite = GameResourcesKeeper.Instance.GetSpriteById(gameResource.IconId);
        UpdateView();
    }

    private void ButtonClicked(TileGameButton tileGameButton) {
        if (_game.CanMove && _canSwapCard) {
            // Clicks on cards that are already open are ignored and do not take the lock.
            if (tileGameButton.isOpened) {
                return;
            }

            _canSwapCard = false;
            _game.Select(tileGameButton.PosX, tileGameButton.PosY);
            UpdateCards();
        }
    }

    /// <summary>
    /// Redraws every card from the model after a pick. Each open card gets UpdateView as its
    /// callback, which is the only path that releases the click lock after a pick.
    /// </summary>
    private void UpdateCards() {
        if (_buttons != null) {
            foreach (var button in _buttons) {
                var cellType = _game.GetCellType(button.PosX, button.PosY);
                var reward = _game.GetCellReward(button.PosX, button.PosY);
                SetCorrectCardSprite(button, cellType, reward, () => {
                    UpdateView();
                });
            }
        }
    }

    /// <summary>
    /// Before the first successful bet, it clears the stat labels and shows the bet prompt. After
    /// that it shows the model's stats. The bet panel appears only when the game can neither move
    /// nor has started, and the result popup appears once no moves are left.
    /// </summary>
    private void UpdateView() {
        _canSwapCard = true;
        if (_game != null && _gameStartedOnce) {
            StepsLeft.text = _game.StepsLeft.ToString();
            LocksWon.text = _game.LocksWon.ToString("F");
            TokensWon.text = _game.TokensWon.ToString("F");
            BetPanel.SetActive(!_game.CanMove && !_game.Started);
            ResultPopup.gameObject.SetActive(!_game.CanMove);
            ResultPopup.UpdateView(_game);
            // Win effects spawn only when the results panel goes from hidden to shown, not on
            // every redraw.
            if (!ResultsPanel.activeSelf) {
                ResultsPanel.SetActive(true);
                var token = ResourcesKeeper.Instance.GetById("token");
                var @lock = ResourcesKeeper.Instance.GetById("lock");
                CreateWinEffect(token.IconId, _game.TokensWon);
                CreateWinEffect(@lock.IconId, _game.LocksWon);
                
            }
            BetText.enabled = false;
        } else {
            StepsLeft.text = string.Empty;
            LocksWon.text = string.Empty;
            TokensWon.text = string.Empty;
            BetPanel.SetActive(true);
            ResultsPanel.SetActive(false);
            BetText.enabled = true;
        }

        // The coin count is refreshed in both branches, so the balance stays current after a bet.
        InventoryText.text = InventoryBridge.Instance.GetCountOf("coin").ToString("F");
    }

    void SetCorrectCardSprite(TileGameButton button, TilesCardsGame.CellType cellType, float reward, Action callback) {
        var disableCardSprite = GetCellSpriteByType(cellType);

        if (cellType == TilesCardsGame.CellType.Close) {
            button.SetCloseStateImage(disableCardSprite);
        } else {
            // Open cards show the reward with one decimal only when it is positive; otherwise the
            // label is empty.
            button.SetOpenStateImage(disableCardSprite, reward > 0 ? reward.ToString("F1") : string.Empty, cellType, callback);
        }
    } 

    [SerializeField] Sprite[] _cardsSprites;

    /// <summary>
    /// The cell type's enum value is used as an index into _cardsSprites, and AdditionalSteps5X
    /// shares AdditionalSteps' sprite. A value past the end of the array is logged and yields null.
    /// </summary>
    Sprite GetCellSpriteByType(TilesCardsGame.CellType cellType) {
        if (cellType == TilesCardsGame.CellType.AdditionalSteps5X) {
            cellType = TilesCardsGame.CellType.AdditionalSteps;
        }

        var index = (int) cellType;

        if (index >= _cardsSprites.Length) {
            Debug.LogErrorFormat("Wrong cell type {0}", cellType);
            return null;
        }

        return _cardsSprites[index];
    }


    /// <summary>
    /// Button ids 0, 1 and 2 map to bets of 5, 50 and 500; any other id passes a bet of 0 to
    /// SetBet. A finished game is reset first. If the bet succeeds, it adds one
    /// "!cardFlipPlayCount", marks the game as started and builds a fresh field. Otherwise a "Not
    /// enough funds" popup is shown.
    /// </summary>
    public void OnBetClick(int btnID) {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();

        var bet = 0;
        switch (btnID) {
            case 0:
                bet = 5;
                break;
            case 1:
                bet = 50;
                break;
            case 2:
                bet = 500;
                break;
        }
        if (!_game.CanMove) {
            _game.Reset();
        }
        if (!_game.SetBet(bet)) {
            var popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup) as InfoPopup;
            popup.SetText("Not enough funds");
        } else {
            InventoryBridge.Instance.AddToInventory("!cardFlipPlayCount", 1);
            _gameStartedOnce = true;
            CreateField();
        }
        UpdateView();
    }

    private void CreateWinEffect(string iconId, float count) {
        // The effect count is capped at 20 and truncated to an int; for example, a win of 7.9
        // spawns 7 icons.
        EffectHelper.CreateResourceBoughtEffect(this.transform, iconId, (int)Mathf.Min(20, count));
    }

    public void OnCloseClick() {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
        _casinoWin.OpenMainScreen();
    } 
}
