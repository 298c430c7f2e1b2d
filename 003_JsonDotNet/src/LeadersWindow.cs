/*
 * Leaders tab: shows the title count every frame and colors the respec controls by whether the
 * player has enough diamonds. After a confirmation popup, a respec spends diamonds and turns each
 * owned leader back into titles. It also raises the respec counter, so the next respec costs more.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeadersWindow : ModificationWindowBehaviour 
{
	public TabInfoLabel leadersCountLabel;
	private PromptPopup _popup;
    private readonly string _titlesMedIconPath = "Icons/Resource Icons med/icon_titles_med";
	private const string titlesRes = "titles";
	public Text RespecCostSetter;
	public Image RespecIcon;
	public Color AvailableColor, UnavailableColor;
	private static string reespecRes = "reespeccost";

	public Image BuyButton;
	public Sprite ButtonAvailable, ButtonUnavailable;
	public List<Image> ToChangeColor;
	private Button buyButton;

	protected virtual string _countLabelFormat
	{
		get { return "{0}/{1}"; }
	}

	protected virtual string _countNotEnoughLabelFormat
	{
		get { return "<color=#7E939EFF>{0}</color>/{1}"; }
	}

	private void Awake()
	{
		buyButton = BuyButton.GetComponent<Button>();
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

    /// <summary>
    /// Rebuilds the labels every frame, so counts and button state follow inventory changes without
    /// listeners.
    /// </summary>
    private void Update()
    {
        UpdateView();
    }

	void UpdateView()
	{
		var quantity = CharpSingleton<InventoryBridge>.Instance.GetCountOf(titlesRes);
	    var sprite = ResLoader.Load<Sprite>(_titlesMedIconPath);
        leadersCountLabel.Set(sprite, string.Format("Titles: {0}", quantity));

		Resource item = CharpSingleton<ResourcesKeeper>.Instance.GetById("diamond");
		RespecIcon.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(item.IconId);

		// Affordability flag shared by the tinted images, the button sprite and the button's
		// interactable state.
		bool flag = CharpSingleton<InventoryBridge>.Instance.GetCountOf("diamond") >= GetDiamondsCost();
		foreach (Image x in ToChangeColor) {
			x.color = flag ? AvailableColor : UnavailableColor;
		}
		BuyButton.sprite= flag ? ButtonAvailable : ButtonUnavailable;
		buyButton.interactable = flag;
	}

    public void Respec()
    {
        _popup =
	        UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.PromptPopup, null) as PromptPopup;
        _popup.SetText("Want to respec?");
        _popup.Clicked += PopupOnClicked;
    }

    /// <summary>
    /// Closes the popup and unsubscribes before acting, so a later popup does not call this handler
    /// again.
    /// </summary>
    private void PopupOnClicked(bool result)
    {
        _popup.Close();
        _popup.Clicked -= PopupOnClicked;

        if (result)
        {
            DoRespec();
        }
    }

	private void DoRespec()
	{
		float diamondSpent = GetDiamondsCost();
		var effect = Effect.CreateSpentResource("diamond", diamondSpent);
		// Goes on only when TryUseEffect accepts the diamond spend.
		if (CharpSingleton<EffectsKeeper>.Instance.TryUseEffect(effect))
		{
			// Leaders are gathered first and the inventory is changed afterwards, so items are not
			// added or removed while the foreach walks the inventory.
			Dictionary<string, float> titles = new Dictionary<string, float>();
			foreach (var leader in CharpSingleton<InventoryBridge>.Instance)
			{
				Modification mod = CharpSingleton<ModificationsKeeper>.Instance.GetById(leader.Id);
				if (mod != null && mod.ModificationType == "LeaderGetted")
				{
					titles.Add(mod.Id, leader.Count);
				}
			}
			foreach (var title in titles)
			{
				// Each owned LeaderGetted item is refunded as its count in titles, then removed by
				// adding the negative count.
				CharpSingleton<InventoryBridge>.Instance.AddToInventory(titlesRes, title.Value);
				CharpSingleton<InventoryBridge>.Instance.AddToInventory(title.Key, -title.Value);
			}

			// Raising the reespeccost count raises the next GetDiamondsCost.
			CharpSingleton<InventoryBridge>.Instance.AddToInventory(reespecRes, 1);
			CharpSingleton<InventoryBridge>.Instance.AddMaxCount(reespecRes, 1, false);
			CharpSingleton<PlayerData>.Instance.HCRespec += (int) diamondSpent;
			CharpSingleton<PlayerData>.Instance.AddHCPurchaseEvent("HCRespec", diamondSpent);
			respecPopup.UpdateView();
			UpdateView();
		}
	}

	[SerializeField] private RespecPopup respecPopup;

	private static float GetDiamondsCost()
	{
		// The cost is floor(5 × 1.7^(n+1)), where n is the number of respecs done: n=0 gives 8,
		// n=1 gives 14 and n=2 gives 24.
		return Mathf.Floor(Mathf.Pow(1.7f, CharpSingleton<InventoryBridge>.Instance.GetCountOf(reespecRes) + 1) * 5);
	}

	protected override string GetTextId()
	{
		return "leaders_info";
	}
}
