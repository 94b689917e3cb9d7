/*
 * Lets the player preview and buy body, tyre and decal textures for the shown car, keeping
 * ownership, coins and saved choices in PlayerPrefs. A button first calls _SetPrice, then a _buy
 * method deducts that price and marks the item's index unlocked. The change methods apply a
 * texture at once but save the choice only for unlocked indices. The init methods redraw each
 * button list's lock, price and buy markers from the same keys, and Start reapplies the saved
 * choices on load.
 */
using UnityEngine;
using UnityEngine.UI;
public class CarUpgrade : MonoBehaviour {

	/// <summary>
	/// Set by _SetPrice and read by all three _buy methods, so the price call must come first; it
	/// starts at 0 and keeps its last value between purchases.
	/// </summary>
	private int price;
	public int ChosenColor;
	public int ChosenTyreColor;
	public int savedDecal;
	public Renderer meshBody;
	public Renderer meshDecal;
	public Renderer meshTyre;

	public GameObject customizePanel;
	public GameObject setupPanel;

	// Color Panels
	public GameObject BodyColorPanel;
	public GameObject DecalPanel;
	public GameObject TyreColorPanel;

	// Hidden Objects
	public GameObject[] toHideComponents;

	// Textures
	public Texture2D[] textures;
	public Texture2D[] decals;

	// Color Buttons
	public GameObject[] btnBodyColors;
	public GameObject[] btnTyreColors;
	public GameObject[] btnDecalColors;

	// Use this for initialization
	void Start () {
		// Index 0 of each category is marked owned on every start, so a saved choice that was
		// never written, which GetInt reads as 0, points to an owned item.
		PlayerPrefs.SetInt("UnlockedBodyColor0", 1);
		PlayerPrefs.SetInt("UnlockedTyreColor0", 1);
		PlayerPrefs.SetInt("UnlockedDecalColor0", 1);
		init();
		init2();
		init3();
		ChangeTexture(PlayerPrefs.GetInt("ChosenColor"));
		ChangeTyreTexture(PlayerPrefs.GetInt("ChosenTyreColor"));
		ChangeDecal(PlayerPrefs.GetInt("savedDecal"));
	}
	
	/// <summary>
	/// Looks the renderers up by object name on each physics step; Start runs before the first
	/// FixedUpdate, so the loads in Start use the renderers assigned in the inspector.
	/// </summary>
	void FixedUpdate () 
	{	
		meshBody = GameObject.Find("CarBody").GetComponent<Renderer>();
		meshDecal = GameObject.Find("CarDecal").GetComponent<Renderer>();
		meshTyre = GameObject.Find("Tyre").GetComponent<Renderer>();
	}

	/// <summary>
	/// Opens the customize panel and hides every object in toHideComponents; backToSelectCar
	/// reverses both.
	/// </summary>
	public void carCustomize()
	{
		customizePanel.SetActive(true);
		foreach (GameObject toHideComponent in toHideComponents) 
		{
			toHideComponent.SetActive (false);
		}
	}

	public void carSetup() {
		setupPanel.SetActive (true);
	}
	
	public void backToSelectCar()
	{
		customizePanel.SetActive (false);

		foreach(GameObject toHideComponent in toHideComponents)
		{
			toHideComponent.SetActive(true);
		}

		// Restores the saved body, tyre and decal choices, which undoes any preview of unowned items.
		ChangeTexture (PlayerPrefs.GetInt("ChosenColor"));
		ChangeTyreTexture(PlayerPrefs.GetInt("ChosenTyreColor"));
		ChangeDecal(PlayerPrefs.GetInt("savedDecal"));
	}

	public void _SetPrice(int itemPrice)
	{
		price = itemPrice;
	}

	/// <summary>
	/// Charges the price last passed to _SetPrice; with price 150 and 400 coins the balance becomes
	/// 250, UnlockedBodyColor plus the index is set to 1, and init redraws the body buttons.
	/// </summary>
	public void _buyBodyColor(int ApplyColor)
	{
		int coins = PlayerPrefs.GetInt("TotalCoins");
		// A balance equal to the price is enough, so 100 coins buy a 100-coin item.
		if (price <= coins)
		{
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - price);
			PlayerPrefs.SetInt ("UnlockedBodyColor" + ApplyColor, 1);
			init ();
		}
	}

	/// <summary>
	/// Shows the texture even for a locked index as a preview, but saves ChosenColor only when
	/// UnlockedBodyColor plus that index is 1.
	/// </summary>
	public void changeColor(int ApplyColor)
	{
		ChangeTexture (ApplyColor);
		if (PlayerPrefs.GetInt("UnlockedBodyColor" + ApplyColor) == 1)
		{
			PlayerPrefs.SetInt ("ChosenColor", ApplyColor);
		}
	}

	/// <summary>
	/// Indices at or past the end of textures are ignored and leave the current texture; writing
	/// sharedMaterial changes the material for every renderer that shares it.
	/// </summary>
	public void ChangeTexture(int colors)
	{
		if (colors >= textures.Length)
		{
			return;
		}
		meshBody.sharedMaterial.mainTexture = textures [colors];
	}

	public void _buyTyreColor(int ApplyColor)
	{
		int coins = PlayerPrefs.GetInt("TotalCoins");
		if (price <= coins)
		{
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - price);
			PlayerPrefs.SetInt ("UnlockedTyreColor" + ApplyColor, 1);
			init2 ();
		}
	}

	public void changeTyreColor(int ApplyColor)
	{
		ChangeTyreTexture (ApplyColor);
		if (PlayerPrefs.GetInt("UnlockedTyreColor" + ApplyColor) == 1)
		{
			PlayerPrefs.SetInt ("ChosenTyreColor", ApplyColor);
		}
	}

	/// <summary>
	/// Uses the same textures array as the body, so tyre index n shows body texture n.
	/// </summary>
	public void ChangeTyreTexture(int colors)
	{
		if (colors >= textures.Length)
		{
			return;
		}
		meshTyre.sharedMaterial.mainTexture = textures [colors];
	}

	public void _buyDecalColor(int ApplyColor)
	{
		int coins = PlayerPrefs.GetInt("TotalCoins");
		if (price <= coins)
		{
			PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") - price);
			PlayerPrefs.SetInt ("UnlockedDecalColor" + ApplyColor, 1);
			init3 ();
		}
	}

	/// <summary>
	/// Same preview-then-save pattern as changeColor, checking UnlockedDecalColor keys and saving
	/// under savedDecal.
	/// </summary>
	public void changeDecal(int ApplyDecal)
	{
		ChangeDecal (ApplyDecal);
		if (PlayerPrefs.GetInt("UnlockedDecalColor" + ApplyDecal) == 1)
		{
			PlayerPrefs.SetInt ("savedDecal", ApplyDecal);
		}
	}

	void ChangeDecal(int decal)
	{
		if (decal >= decals.Length)
		{
			return;
		}
		meshDecal.sharedMaterial.mainTexture = decals [decal];
	}

	/// <summary>
	/// Button position i in btnBodyColors is matched to key UnlockedBodyColor plus i, so button i
	/// reflects the item bought with index i; each button needs children named LockIcon, Price and
	/// BuyBt, which are hidden when owned and shown otherwise.
	/// </summary>
	public void init()
	{
		int i = 0;
		foreach(GameObject btnBodyColor in btnBodyColors)
		{
			if (PlayerPrefs.GetInt("UnlockedBodyColor" + i) == 1)
			{
				btnBodyColor.transform.Find("LockIcon").GetComponent<Image>().enabled = false;
				btnBodyColor.transform.Find("Price").GetComponent<Text>().enabled = false;
				btnBodyColor.transform.Find("BuyBt").GetComponent<Image>().enabled = false;
			}
			else
			{
				btnBodyColor.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
				btnBodyColor.transform.Find("Price").GetComponent<Text>().enabled = true;
				btnBodyColor.transform.Find("BuyBt").GetComponent<Image>().enabled = true;
			}
			i++;
		}
	}

	public void init2()
	{
		int i = 0;
		foreach(GameObject btnTyreColor in btnTyreColors)
		{
			if (PlayerPrefs.GetInt("UnlockedTyreColor" + i) == 1)
			{
				btnTyreColor.transform.Find("LockIcon").GetComponent<Image>().enabled = false;
				btnTyreColor.transform.Find("Price").GetComponent<Text>().enabled = false;
				btnTyreColor.transform.Find("BuyBt").GetComponent<Image>().enabled = false;
			}
			else
			{
				btnTyreColor.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
				btnTyreColor.transform.Find("Price").GetComponent<Text>().enabled = true;
				btnTyreColor.transform.Find("BuyBt").GetComponent<Image>().enabled = true;
			}
			i++;
		}
	}

	public void init3()
	{
		int i = 0;
		foreach(GameObject btnDecalColor in btnDecalColors)
		{
			if (PlayerPrefs.GetInt("UnlockedDecalColor" + i) == 1)
			{
				btnDecalColor.transform.Find("LockIcon").GetComponent<Image>().enabled = false;
				btnDecalColor.transform.Find("Price").GetComponent<Text>().enabled = false;
				btnDecalColor.transform.Find("BuyBt").GetComponent<Image>().enabled = false;
			}
			else
			{
				btnDecalColor.transform.Find("LockIcon").GetComponent<Image>().enabled = true;
				btnDecalColor.transform.Find("Price").GetComponent<Text>().enabled = true;
				btnDecalColor.transform.Find("BuyBt").GetComponent<Image>().enabled = true;
			}
			i++;
		}
	}

	public void openBodyColor()
	{
		BodyColorPanel.SetActive (true);
		DecalPanel.SetActive (false);
		TyreColorPanel.SetActive (false);
	}

	public void openDecal()
	{
		BodyColorPanel.SetActive (false);
		DecalPanel.SetActive (true);
		TyreColorPanel.SetActive (false);
	}

	/// <summary>
	/// Hides all three color panels and opens none.
	/// </summary>
	public void openGlassColor()
	{
		BodyColorPanel.SetActive (false);
		DecalPanel.SetActive (false);
		TyreColorPanel.SetActive (false);
	}

	public void openTyreColor()
	{
		BodyColorPanel.SetActive (false);
		DecalPanel.SetActive (false);
		TyreColorPanel.SetActive (true);
	}
}
