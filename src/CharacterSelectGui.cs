/*
 * Drives a menu panel where the player scrolls a snapping strip of sample characters, sees each
 * one's name, price and ownership state, then selects, buys or leaves. Start waits in Initializer
 * until Database exists, builds one SampleCharacter per database entry and snaps to the character
 * in use. From then on the snap component's start, scroll and end events keep selectedCharacter
 * and the labels in step. OnOpened replays the intro through RefreshGUI and fetches store prices
 * once, Buy spends coins through SaveManager, and leaving runs StartEndAnimation then EndAnimation
 * before base.ButtonOpenScreen opens the next panel.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelectGui : MenuPanel
{
	public Text characterNameText;
	private CharacterTextSwitchToChineese chineese;

	public Text buyButtonText;
	public Text characterPriceText;
	public Image characterPriceImage;
	public Image removeAdsImage;

	public ScrollRect scrollRect;
	public SampleCharacter sampleCharacterPrefab;
	public ScrollRectSnap scrollRectSnapComponent;

	public CharacterSelectMachine sampleStartMashine;

	public Button skipAnimationButton;
	public Animator gridAnimator;

	public List<Button> controlButtons;

	public Button buyButton;
	public Button buyWithVideo;

	/// <summary>
	/// Static hooks start as empty delegates so they can be invoked without a null check; listeners
	/// subscribe from elsewhere.
	/// </summary>
	public static System.Action onStartMachineCreateCharacter = () => {};
	public static System.Action onStartMachineDestroyCharacter = () => {};
	public static System.Action<CharacterId> onCreatedCharacter = (CharacterId a) => {};
	public static System.Action onSkipAnimations = () => {};

	public GameObject withNewMusic;

	private Animator guiAnimator;
	private List<SampleCharacter> characterList;
	/// <summary>
	/// Filled once from the store; keyed by the name GetProductName returns, while Scrolling looks
	/// entries up by the character id string.
	/// </summary>
	private Dictionary<string, string> characterPrices = new Dictionary<string, string>();

	/// <summary>
	/// Begin while the opening animation runs, End while leaving, None otherwise; Update shows the
	/// skip button only when the state is not None.
	/// </summary>
	private enum AnimationState {
		None,
		Begin,
		End
	}
	private AnimationState animationType = AnimationState.None;
	/// <summary>
	/// Index into characterList, whose order matches Database.GetAllCharacters because both are
	/// built by iterating it.
	/// </summary>
	private int selectedCharacter;
	/// <summary>
	/// Becomes true when ActiveScrollBar unlocks scrolling and false in EndAnimation, so
	/// EndScrolling highlights a character only after the intro.
	/// </summary>
	private bool selectedEffect;
	private bool isPricesDownloading = false;
	/// <summary>
	/// When set, the price callback starts this purchase once product data arrives;
	/// InitiatePurchase clears it.
	/// </summary>
	private CharacterId? pendingPurchase = null;

	public MenuPanel slotmachineCoinPopup;

	private void Awake()
	{
		guiAnimator = GetComponent<Animator>();
		// Scrolling calls this component without a null check, so it must sit on the same object
		// as the name text.
		chineese=characterNameText.GetComponent<CharacterTextSwitchToChineese>();
	}

	private void Start()
	{
		sampleStartMashine.gameObject.SetActive(false);
		// The handlers index characterList, so they rely on Initializer having built it.
		scrollRectSnapComponent.StartScrollingEvent += StartScrolling;
		scrollRectSnapComponent.ScrollingEvent += Scrolling;
		scrollRectSnapComponent.EndScrollingEvent += EndScrolling;
		StartCoroutine(Initializer());
	}

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);

		// Reset to the saved character so RefreshCharacterColors wires onCreatedCharacter to it.
		selectedCharacter = GetUsedCharacterIndex();
		animationType = AnimationState.Begin;

		// The list is still null on a first open before Initializer has run; owned characters get
		// alpha 1 and others 0.5.
		if(characterList != null)
        {
            foreach (var character in characterList)
            {
                character.SetAlpha(SaveManager.Instance.HasOwnedCharacter(character.id) ? 1 : 0.5f);
            }
        }
		
		characterNameText.gameObject.SetActive(false);

		// Scroll input stays off until ActiveScrollBar turns it back on.
		scrollRect.enabled = false;
		RefreshGUI();

		LoadCharacterPrices();

		AchievementController.CheckForCharacterAcquisitionAchievements();

		AnalyticsManager.LogEvent("characterSelectPressed");
	}

	/// <summary>
	/// Subscribed only on Android TV; finds the character's position by a linear search over the
	/// database order.
	/// </summary>
	private void OnSelected(CharacterId id) 
	{
		int index = 0;
		foreach (var character in Database.Instance.GetAllCharacters()) 
		{
			if (character.id == id)
				break;
			index++;
		}

		// Bracketing SetSelectedID with StartScrolling and EndScrolling clears the old highlight,
		// then highlights the new target and refreshes its labels.
		StartScrolling(scrollRectSnapComponent.Target);
		scrollRectSnapComponent.SetSelectedID(index);
		EndScrolling(scrollRectSnapComponent.Target);
		
		foreach (var controlButton in controlButtons)
		{
			// Keeps each control button's left and right links but points Up at the selected
			// character, so the D-pad goes from the controls back to it.
			Navigation n = new Navigation();
			n.mode = Navigation.Mode.Explicit;
			n.selectOnRight = controlButton.navigation.selectOnRight;
			n.selectOnLeft = controlButton.navigation.selectOnLeft;
			n.selectOnUp = characterList[index].gameObject.GetComponent<Selectable>();
			controlButton.navigation = n;
		}
	}

	private void LoadCharacterPrices()
	{
		// Prices are cached after the first successful fetch, so later opens skip the request.
		if (characterPrices.Count > 0) 
			return;

		// One slot fewer than the character count because Blob is skipped; with 13 characters, 12
		// product ids are requested.
		var productIDs = new string[Database.Instance.GetAllCharacters().Length - 1];
		int counter = 0;

		foreach (var character in Database.Instance.GetAllCharacters()) 
		{
			if (character.id == CharacterId.Blob) continue;

			productIDs [counter] = character.id.ToString ();
			++counter;
		}
		
		isPricesDownloading = true;
		PluginManager.Instance.Microtransactions.RequestProductData (productIDs, (productResult) => {
			// Cleared whether or not the request succeeded.
			isPricesDownloading = false;
			
			if (productResult.success) {
				foreach (var product in productResult.result) {
					Logger.Log ("prodID: " + product.ProductId);
					var name = PluginManager.Instance.Microtransactions.GetProductName (product.ProductId);
					var price = product.FormattedPrice;
					
					// If two products map to the same name, the first price is kept.
					if (!characterPrices.ContainsKey (name)) {
						characterPrices.Add (name, price);
					}
				}
			}
			
			if (pendingPurchase != null) {
				InitiatePurchase (pendingPurchase.Value);
			}
		});
	}

	void Update()
	{
		// Compares with activeSelf so the button is toggled only when the state changes, not every
		// frame.
		if(animationType == AnimationState.None && skipAnimationButton.gameObject.activeSelf)
        {
			skipAnimationButton.gameObject.SetActive(false);
        }
		else if(animationType != AnimationState.None && !skipAnimationButton.gameObject.activeSelf)
        {
			skipAnimationButton.gameObject.SetActive(true);
		}
	}
	
	private IEnumerator Initializer()
	{
		// Polls once per frame until Database.Instance exists; the null check on characterList
		// keeps the strip from being built twice.
		while (true)
		{
			if (Database.Instance != null && characterList == null)
			{
				LoadAllCharacter();
				StartCoroutine(GoToUsedCharacter());
				break;
			}
			yield return null; // Wait a frame then update
		}
	}

	//Called by GUI
	private void StartScrolling(int index)
	{
		characterList[index].Selected(false);
	}

	//Called by GUI
	private void Scrolling(int index)
	{
		// Name comes from the localization key "Character.Name." followed by the id.
		characterNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character.Name." + characterList[index].id.ToString());
		// The extra badge is shown only for characters whose ball prefab has the zodiac flag.
		withNewMusic.SetActive(Database.Instance.GetBallPrefab(characterList[index].id).zodiac);
       
		chineese.UpdateName(characterList[index].id);

		selectedCharacter = index;
		
		// Defaults for every character; the branches below only hide or relabel.
		buyButton.gameObject.SetActive(true);
		buyWithVideo.gameObject.SetActive(false);

		{
			if (SaveManager.Instance.HasOwnedCharacter(characterList[index].id))
			{
				buyButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Characterselect.Button.Select");
				characterPriceImage.gameObject.SetActive(false);

				if(removeAdsImage != null)
				{
					removeAdsImage.gameObject.SetActive(false);
				}
			}
			else
			{
				  
					// For an unowned character the label is one of two fixed strings, chosen by
					// whether the shown name is one of twelve fixed names; Buy parses the label's
					// first three characters as the coin price.
					if (characterNameText.text == "鼠" || characterNameText.text == "牛" || characterNameText.text == "虎" || characterNameText.text == "兔" || characterNameText.text == "龙" || characterNameText.text == "蛇" || characterNameText.text == "马" || characterNameText.text == "羊" || characterNameText.text == "猴" || characterNameText.text == "鸡" || characterNameText.text == "狗"||characterNameText.text=="猪")
						          buyButtonText.text = "300金币";
					    else
						          buyButtonText.text = "200金币";

				// The remove-ads badge is hidden if the bonus was given, remove-ads was bought, or
				// the config turns ads off.
				if(SaveManager.Instance.IsBonusRemoveAdsGiven() || SaveManager.Instance.IsRemoveAdsPurchased() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
				{
					if (removeAdsImage != null)
					{
						removeAdsImage.gameObject.SetActive(false);
					}
				}
				else if(removeAdsImage != null) 
				{
						removeAdsImage.gameObject.SetActive(true);
					}


				// The store price shows only once LoadCharacterPrices has cached one for this id.
				if (characterPrices.ContainsKey(characterList[index].id.ToString()))
                {
					characterPriceImage.gameObject.SetActive(true);
					characterPriceText.text = characterPrices[characterList[index].id.ToString()];
				}
                else
                {
					characterPriceImage.gameObject.SetActive(false);
                }
               
				if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
				{
					buyButton.gameObject.SetActive(false);
				}
				
			}
		}
	}

	//Called by GUI
	private void EndScrolling(int index)
	{
		// Passing selectedEffect keeps characters unhighlighted while the intro is still running.
		characterList[index].Selected(selectedEffect);
		Scrolling(index);
	}

	private IEnumerator GoToUsedCharacter()
	{
		// Yields one frame before snapping to the saved character.
		yield return null;
		StartScrolling(scrollRectSnapComponent.Target);
		scrollRectSnapComponent.SetSelectedID(GetUsedCharacterIndex());
		EndScrolling(scrollRectSnapComponent.Target);
	}

	private void LoadAllCharacter()
	{
		characterList = new List<SampleCharacter>();
		
		foreach (var characterEntry in Database.Instance.GetAllCharacters())
			AddCharacter(characterEntry.character.spriteResourceName, characterEntry.id);


		// RefreshGUI checks this flag to decide whether the strip can be snapped yet.
		scrollRectSnapComponent.enabled = true;
		// Clones are siblings of the prefab under the same parent, so the template itself is
		// hidden.
		sampleCharacterPrefab.gameObject.SetActive(false);

		RefreshGUI();
	}

	private void AddCharacter(string spriteName, CharacterId id)
	{
		var character = Instantiate<SampleCharacter>(sampleCharacterPrefab);
		character.transform.SetParent(sampleCharacterPrefab.transform.parent);
		character.gameObject.name = id.ToString();
		character.SetBallSprite(spriteName, id);
		character.SetCapColor (SaveManager.Instance.HasOwnedCharacter (id), SaveManager.Instance.GetUsedCharacter () == id);
		character.SetAlpha(SaveManager.Instance.HasOwnedCharacter (id) ? 1 : 0.5f);
		character.Selected(false);
		characterList.Add(character);

		if (PlatformChecker.ValidPlatform(PlatformTypes.AndroidTV))
		{
			character.onSelected += OnSelected;
		}

		// Keeps the snap component's page count equal to the number of characters added.
		scrollRectSnapComponent.screens ++;
	}

	private int GetUsedCharacterIndex()
	{
		int index = 0;
		foreach (var character in Database.Instance.GetAllCharacters())
		{
			if(character.id == SaveManager.Instance.GetUsedCharacter())
				return index;
			index ++;
		}
		// If the saved character is not found the result equals the character count, one past the
		// last valid index.
		return index;
	}

	private void RefreshGUI(bool quickStart = false)
	{
		if (quickStart)
		{
			// Stops every coroutine on this behaviour, including a pending ActiveScrollBar or end
			// animation, before restarting the intro.
			StopAllCoroutines();
		}
		if (scrollRectSnapComponent.enabled)
		{
			StartCoroutine(GoToUsedCharacter());
			// Labels refresh now for the current target, while the snap to the saved character
			// happens a frame later.
			Scrolling(scrollRectSnapComponent.Target);
		}
		onStartMachineCreateCharacter();
		RefreshCharacterColors(quickStart);
		
		StartCoroutine(ActiveScrollBar(quickStart ? 0f : 0f));
	}

	private void RefreshCharacterColors(bool quickStart)
	{
		if(characterList != null)
        {
            foreach (var character in characterList)
            {

                character.Initialize();

                // Only the selected character gets the shared creation hook; the others get a
                // no-op, so at most one reports creation.
                if (characterList[selectedCharacter] == character)
                    character.onCreatedCharacter = onCreatedCharacter;
                else
                    character.onCreatedCharacter = (CharacterId a) => { };

                character.SetCapColor(SaveManager.Instance.HasOwnedCharacter(character.id), SaveManager.Instance.GetUsedCharacter() == character.id);
                character.StartBeginAnimation(quickStart ? 0f : 0f);
                character.SetAlpha(SaveManager.Instance.HasOwnedCharacter(character.id) ? 1 : 0.5f);
            }
        } 
	}

	private IEnumerator ActiveScrollBar(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		scrollRect.enabled = true;
		// The assignment sets selectedEffect to true and passes that same value, showing the name
		// and highlight together.
		characterNameText.gameObject.SetActive(selectedEffect = true);
		characterList[selectedCharacter].Selected(true);
		animationType = AnimationState.None;
        if (PlatformChecker.ValidPlatform(PlatformTypes.AndroidTV))
        {
			// On Android TV, focus starts on the character in use.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(characterList[GetUsedCharacterIndex()].gameObject);
		}
	}

	private IEnumerator StartEndAnimation(MenuPanel panel)
	{
		yield return null;
		StartCoroutine(GoToUsedCharacter());
		scrollRect.enabled = false;
		characterNameText.gameObject.SetActive(false);
		// Plays the exit animation on the highlighted character, then fires the destroy hook after
		// one second before handing over to EndAnimation.
		characterList[selectedCharacter].StartEndAnimation(false);
		yield return new WaitForSeconds (1f);
            onStartMachineDestroyCharacter();
			yield return new WaitForSeconds (-3f);
			StartCoroutine(EndAnimation(panel));
	}

	private IEnumerator EndAnimation(MenuPanel panel)
	{
		characterList[selectedCharacter].Selected(selectedEffect = false);
		characterNameText.gameObject.SetActive(false);
		// Closes the panel animator while the grid and every ball scale down.
		guiAnimator.SetBool("Open",false);

		//Animators
		gridAnimator.SetTrigger("Out");
		foreach (SampleCharacter character in characterList)
			character.ballAnimator.Play ("ScaleDown");

		// The 0.4-second wait lets the exit animations play before the next panel opens.
		yield return new WaitForSeconds(.4f);

		animationType = AnimationState.None;

		base.ButtonOpenScreen(panel);
	}

	//Called By GUI
	public void ButtonCheckedCharacterOpenScreenAndWaitAnimation(MenuPanel panel)
	{
		CharacterId id = characterList[selectedCharacter].id;
		
		// Only an owned character lets the player leave; for an unowned one nothing happens.
		if (SaveManager.Instance.HasOwnedCharacter(id))
		{
			SkipAnimation(panel);
			animationType = AnimationState.End;
			StartCoroutine(StartEndAnimation(panel));
		}  
	}

	//Called By GUI
	public void ButtonOpenScreenAndWaitAnimation(MenuPanel panel)
	{
		SkipAnimation(panel);
		animationType = AnimationState.End;
		StartCoroutine(StartEndAnimation(panel));
	}

	//Called By GUI
	public void BuySelectedCharacter()
	{
	}

	public void BuySelectedCharacterWithVideo()
    {
		CharacterId id = characterList[selectedCharacter].id;

		if (!SaveManager.Instance.HasOwnedCharacter(id))
		{
			AnalyticsManager.LogEvent("tryToBuyCharacter", "character", id.ToString());

			// The blocker covers the screen during the connection check and is hidden in the
			// callback whatever the answer.
			WaitingBlocker.Instance.ShowWaitingBlocker();
			InternetChecker.Instance.IsConnected((bool connected) =>
			{
				WaitingBlocker.Instance.HideWaitingBlocker();
				if (connected)
				{
					AdvertManager.Instance.ShowRewardVideo((AdvertManager.VideoFinishedResult res, int amount) =>
					{
						// Only a completed video grants and selects the character; the reward
						// amount is not used.
						if (res == AdvertManager.VideoFinishedResult.Completed)
						{
							SaveManager.Instance.AddOwnedCharacter(id);
							SaveManager.Instance.SetUsedCharacter(id);
						}
					});

				}
				else
				{
					MenuSystem.ShowNoConnectionDialog();
					AnalyticsManager.LogEvent("NoInternetConnection");
				}
			});
		}
		else
		{
			// An owned character is just made current and the caps recoloured.
			SaveManager.Instance.SetUsedCharacter(id);
			RefreshCharacterColors(true);

			AnalyticsManager.LogEvent("CharacterSelected", "characterId", id.ToString());
		}
	}

	private void InitiatePurchase(CharacterId characterId)
    {
		// Cleared first so the price callback cannot start the same purchase again.
		pendingPurchase = null;

		WaitingBlocker.Instance.ShowWaitingBlocker();
		PluginManager.Instance.Microtransactions.BuyProduct (characterId.ToString (), (buyResult) => {
			// The callback hides the blocker, grants and selects the character, flags the
			// remove-ads bonus and replays the intro through RefreshGUI(true).
			WaitingBlocker.Instance.HideWaitingBlocker();

			{
				SaveManager.Instance.AddOwnedCharacter (characterId);
				SaveManager.Instance.SetUsedCharacter (characterId);
                SaveManager.Instance.SetBonusRemoveAdsGiven(true);

				Debug.Log ("Purchase success!");
				AnalyticsManager.LogEvent("CharacterBuySucceeded", "characterId", characterId.ToString ());
				RefreshGUI(true);
			}
		});
	}

	//Called by GUI
	public void ButtonGoToSlotMachine()
    {
		AnalyticsManager.LogEvent("slotmachinePressed", "location", "menu");
	}
	 
	//Called by GUI
	public void SkipAnimation(MenuPanel panel)
	{
	}

	//Called by GUI
	public void QuickEndButton(MenuPanel panel)
	{
		// Skips StartEndAnimation and runs the closing sequence directly.
		StartCoroutine(EndAnimation(panel));
	}

	public void Buy()
    {
		int coins = SaveManager.Instance.GetTotalCollectedCoins();
		int price = 0;
		// Price stays 0 while the label shows the select text, so an owned character always goes
		// to the else branch.
		if (buyButtonText.text != SmartLocalization.LanguageManager.Instance.GetTextValue("Characterselect.Button.Select"))
        {
			 // With a label starting "300", Substring(0, 3) gives "300" and price becomes 300;
			 // int.Parse throws if those characters are not digits.
			 price = int.Parse(buyButtonText.text.Substring(0, 3));
		}
		  
		if (coins < price)
		{
			// Since coins < price this is price minus coins; 120 coins against a price of 200
			// passes 80 to the popup.
			int difference = Mathf.Abs(coins - price);
			Hashtable data = new Hashtable();
			data.Add("difference", difference);
			MenuSystem.popupLayer.OpenPanel(slotmachineCoinPopup, data, 0);
		}
        else
        {
			CharacterId id = characterList[selectedCharacter].id;
			if (!SaveManager.Instance.HasOwnedCharacter(id))
			{

				// The purchase is started, then the coins are deducted.
				InitiatePurchase(id);
				SaveManager.Instance.ReduceCoins(price);


			}
			else
			{
				Debug.Log("yiyongyou");
				SaveManager.Instance.SetUsedCharacter(id);
				RefreshCharacterColors(true);
				AnalyticsManager.LogEvent("CharacterSelected", "characterId", id.ToString());
			}
		}
	}

	public void BuyAll()
	{
		// Grants every character not yet owned without spending coins or refreshing the strip.
		for(int i=0;i<characterList.Count;i++)
        {
			CharacterId id = characterList[i].id;
			if (!SaveManager.Instance.HasOwnedCharacter(id))
			{
				SaveManager.Instance.AddOwnedCharacter(id);
			}
		}
	}
}
