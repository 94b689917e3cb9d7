/*
 * Drives the MainMenu scene: the turntable and the shown car's turning, browsing the three cars,
 * buying and choosing one, and customizing paint, tyres and decals. State is checked through the
 * scene's objects and PlayerPrefs. Since PlayerPrefs survive a reload within a test, reloading
 * MainMenu shows what was saved. Helpers turn the cars' and panels' activeSelf flags into strings,
 * one digit per object.
 */
using System.Linq;
using ixvitro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The MainMenu scene through the start: Car_0 "Street" is free, Car_1 "Sport" costs 500 cash or 10 coins.</summary>
public class ShowroomTests : SceneTest
{
    static CarSelection Selection => Find<CarSelection>("CarSelection");
    static CarUpgrade Upgrade => Find<CarUpgrade>("CarUpgrade");

    /// <summary>
    /// One digit per car in the menu's order, for example "010" when only Car_1 is shown.
    /// </summary>
    static string Cars() => Shown(Selection.menuVehicles.Select(v => v.vehicle.gameObject).ToArray());

    static string Panels() => Shown(Upgrade.BodyColorPanel, Upgrade.DecalPanel, Upgrade.TyreColorPanel);

    /// <summary>The turn from one yaw to another, in -180..180.</summary>
    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    /// <summary>
    /// The name of the texture on the part's shared material, for example "White".
    /// </summary>
    static string Texture(string part) => Find<Renderer>(part).sharedMaterial.mainTexture.name;

    [Fact]
    public void AutoRotateTurnsRotateSpeedDegreesEachSecond()
    {
        Run("load MainMenu");
        Transform turntable = Find<Transform>("Turntable");
        float before = turntable.eulerAngles.y;
        Run("wait 1");
        // The turntable is expected to gain 10 degrees of yaw in one second.
        Assert.Equal(before + 10, turntable.eulerAngles.y, 2);
    }

    [Fact]
    public void BrowsingShowsOneCarWithItsNamePricesLockButtonsAndStats()
    {
        // Car_0 is free: it has no coin price, a hidden lock and no coin purchase button.
        Run("load MainMenu", "wait 1");
        Assert.Equal("100", Cars());
        Assert.Equal("Street", Find<Text>("VehicleName").text);
        Assert.Equal("", Find<Text>("CoinsPrice").text);
        Assert.False(Find<Image>("Locked").enabled);
        Assert.Null(GameObject.Find("BuyByCoins"));
        float yaw = Find<Transform>("Car_0").eulerAngles.y;

        // NextArrow switches the shown car at once and keeps its yaw. The name, prices and buttons
        // are checked after a 0.02 s frame, and the stat bars after 2 s more.
        Run("CarSelection.NextArrow");
        Assert.Equal("010", Cars());
        Assert.Equal(yaw, Find<Transform>("Car_1").eulerAngles.y);
        Run("wait 0.02");
        Assert.Equal("Sport", Find<Text>("VehicleName").text);
        Assert.Equal("500", Find<Text>("CashPrice").text);
        Assert.Equal("10", Find<Text>("CoinsPrice").text);
        Assert.True(Find<Image>("Locked").enabled);
        Assert.NotNull(GameObject.Find("BuyByCash"));
        Assert.NotNull(GameObject.Find("BuyByCoins"));
        Assert.Null(GameObject.Find("Select"));
        Assert.Null(GameObject.Find("StartRace"));
        Assert.Null(GameObject.Find("Customize"));
        Run("wait 2");
        Assert.Equal(0.7f, Find<Image>("SpeedBar").fillAmount, 2);
        Assert.Equal(0.6f, Find<Image>("BrakingBar").fillAmount, 2);

        // Three cars wrap: two NextArrows from Car_1 go through Car_2 back to Car_0, and
        // PreviousArrow from Car_0 goes to Car_2.
        Run("CarSelection.NextArrow", "CarSelection.NextArrow");
        Assert.Equal("100", Cars());
        Run("CarSelection.PreviousArrow");
        Assert.Equal("001", Cars());
    }

    [Fact]
    public void BuyingACarAsksTakesThePriceUnlocksItAndShowsTheBalance()
    {
        // Exactly 10 coins buy the Sport car, leaving 0. The unlock is saved, so a fresh load of
        // MainMenu shows it unlocked.
        PlayerPrefs.SetInt("TotalCoins", 10);
        Run("load MainMenu", "CarSelection.NextArrow", "CarSelection.Buy Coins");
        Assert.True(Selection.promptPanel.activeSelf);
        Assert.Equal("Are You Sure to buy this Car?", Selection.promptText.text);
        Run("click Accept", "wait 0.02");
        Assert.False(Selection.promptPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("SportUnlocked"));
        Assert.Equal("0", Find<Text>("Coins").text);
        Assert.Equal("", Find<Text>("CoinsPrice").text);
        Assert.NotNull(GameObject.Find("Select"));

        Run("load MainMenu", "CarSelection.NextArrow", "wait 0.02");
        Assert.False(Find<Image>("Locked").enabled);
    }

    [Fact]
    public void TooFewCoinsOrCashOffersTheShopInstead()
    {
        // 9 coins is one below the price, and cash was never set, so it reads 0 from PlayerPrefs.
        // Both purchases offer the shop, and accepting opens the in-app panel without spending or
        // unlocking anything.
        PlayerPrefs.SetInt("TotalCoins", 9);
        Run("load MainMenu", "CarSelection.NextArrow", "CarSelection.Buy Cash");
        Assert.Equal("You do not have enough Cash, You want to Shop now?", Selection.promptText.text);
        Run("CarSelection.ClosePromptPanel");
        Assert.False(Selection.promptPanel.activeSelf);
        Run("CarSelection.Buy Coins");
        Assert.Equal("You do not have enough Coins, You want to Shop now?", Selection.promptText.text);
        Run("click Accept");
        Assert.True(Selection.inAppPanel.activeSelf);
        Assert.False(Selection.promptPanel.activeSelf);
        Assert.Equal(9, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(0, PlayerPrefs.GetInt("SportUnlocked"));
    }

    [Fact]
    public void ChoosingACarMarksItSelectedSavesItAndTheMenuOpensOnIt()
    {
        Run("load MainMenu", "CarSelection.NextArrow");
        Assert.Equal("Select", Selection.selectVehicleButton.GetComponent<Image>().sprite.name);
        Assert.False(Selection.startRaceButton.GetComponent<Image>().enabled);
        // Output catches the name ChooseVehicle prints. The choice is saved as index 1 and as
        // "Car_1", so the next load opens on it.
        Assert.Equal("Car_1", Output("CarSelection.ChooseVehicle").Trim());
        Assert.Equal("Selected", Selection.selectVehicleButton.GetComponent<Image>().sprite.name);
        Assert.True(Selection.startRaceButton.GetComponent<Image>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCar"));
        Assert.Equal("Car_1", PlayerPrefs.GetString("CarSelected"));

        Run("load MainMenu");
        Assert.Equal("010", Cars());
        Assert.Equal("Sport", Find<Text>("VehicleName").text);
        Assert.Equal("Car_1", Selection.currentCar);
    }

    [Fact]
    public void PlaySavesTheShownCarsResourceName()
    {
        // PreviousArrow from Car_0 shows Car_2, whose resource name Play saves.
        Run("load MainMenu", "CarSelection.PreviousArrow", "CarSelection.Play");
        Assert.Equal("Car_2", PlayerPrefs.GetString("PlayerVehicle"));
    }

    [Fact]
    public void TheShownCarTurnsStopsWhenPressedAndTurnsByDragOrRelease()
    {
        Run("load MainMenu");
        Transform car = Find<Transform>("Car_0");
        // Left alone, the car turns 5 degrees in one second.
        float yaw = car.eulerAngles.y;
        Run("wait 1");
        Assert.Equal(5, Turn(yaw, car.eulerAngles.y), 2);

        // A press at 400 300 stops the turning, and a drag of 30 turns the car by -30. After the
        // release and 1 s the total is -35.
        Run("press 400 300");
        yaw = car.eulerAngles.y;
        Run("wait 1");
        Assert.Equal(yaw, car.eulerAngles.y);
        Run("drag 30");
        Assert.Equal(-30, Turn(yaw, car.eulerAngles.y), 2);
        Run("release 700 300", "wait 1");
        Assert.Equal(-35, Turn(yaw, car.eulerAngles.y), 2);

        yaw = car.eulerAngles.y;
        // After a press at 50 550, a drag of 30 and 1 s give a turn of only -5.2.
        Run("press 50 550", "drag 30", "wait 1");
        Assert.Equal(-5.2f, Turn(yaw, car.eulerAngles.y), 2);

        // A collider on the Tyre child is added to check that pressing and dragging still turn the
        // car by -30.
        car.Find("Tyre").gameObject.AddComponent<Collider>();
        Run("press 400 300");
        yaw = car.eulerAngles.y;
        Run("drag 30");
        Assert.Equal(-30, Turn(yaw, car.eulerAngles.y), 2);
    }

    [Fact]
    public void CustomizingSwitchesThePanelsAndGoingBackPutsTheSavedLookBack()
    {
        // Opening a panel shows it and hides the others; GlassColor leaves none of the three open.
        // Nothing is bought here, so going back to car selection puts the saved White body and
        // tyres back.
        Run("load MainMenu", "CarUpgrade.carCustomize");
        Assert.True(Upgrade.customizePanel.activeSelf);
        Assert.False(GameObject.Find("SelectUI"));
        Run("CarUpgrade.carSetup");
        Assert.True(Upgrade.setupPanel.activeSelf);
        Run("CarUpgrade.openDecal");
        Assert.Equal("010", Panels());
        Run("CarUpgrade.openTyreColor");
        Assert.Equal("001", Panels());
        Run("CarUpgrade.openGlassColor");
        Assert.Equal("000", Panels());
        Run("CarUpgrade.openBodyColor");
        Assert.True(Upgrade.BodyColorPanel.activeSelf);

        Run("CarUpgrade.changeColor 2", "CarUpgrade.changeTyreColor 3");
        Assert.Equal("Blue", Texture("CarBody"));
        Assert.Equal("Black", Texture("Tyre"));
        Run("CarUpgrade.backToSelectCar");
        Assert.False(Upgrade.customizePanel.activeSelf);
        Assert.NotNull(GameObject.Find("SelectUI"));
        Assert.Equal("White", Texture("CarBody"));
        Assert.Equal("White", Texture("Tyre"));
    }

    [Fact]
    public void PaintBoughtWithEnoughCoinsIsUnlockedSavedAndComesBack()
    {
        PlayerPrefs.SetInt("TotalCoins", 20);
        Run("load MainMenu", "CarUpgrade.carCustomize");
        Transform button = GameObject.Find("BodyColor2").transform;
        Assert.True(button.Find("LockIcon").GetComponent<Image>().enabled);
        // With the price set to 20, 20 coins buy body colour 2: the coins go to 0, and its lock,
        // price and buy button are hidden. Choosing it then saves ChosenColor 2, so the reload
        // shows Blue and keeps it unlocked.
        Run("CarUpgrade._SetPrice 20", "CarUpgrade._buyBodyColor 2");
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
        Assert.False(button.Find("LockIcon").GetComponent<Image>().enabled);
        Assert.False(button.Find("Price").GetComponent<Text>().enabled);
        Assert.False(button.Find("BuyBt").GetComponent<Image>().enabled);
        Run("CarUpgrade.changeColor 2");
        Assert.Equal(2, PlayerPrefs.GetInt("ChosenColor"));

        Run("load MainMenu");
        Assert.Equal("Blue", Texture("CarBody"));
        Assert.False(Upgrade.btnBodyColors[2].transform.Find("LockIcon").GetComponent<Image>().enabled);
    }

    [Fact]
    public void TyresAndDecalsAreBoughtTheSameWayAndTooFewCoinsBuyNothing()
    {
        PlayerPrefs.SetInt("TotalCoins", 30);
        // 30 coins less a 20 tyre leave 10, which is too few for a decal at 20, so nothing
        // changes. At a price of 10 the decal is bought, leaving 0.
        Run("load MainMenu", "CarUpgrade._SetPrice 20", "CarUpgrade._buyTyreColor 1");
        Assert.Equal(10, PlayerPrefs.GetInt("TotalCoins"));
        Assert.False(Upgrade.btnTyreColors[1].transform.Find("LockIcon").GetComponent<Image>().enabled);
        Run("CarUpgrade._buyDecalColor 2");
        Assert.Equal(10, PlayerPrefs.GetInt("TotalCoins"));
        Assert.True(Upgrade.btnDecalColors[2].transform.Find("LockIcon").GetComponent<Image>().enabled);
        Run("CarUpgrade._SetPrice 10", "CarUpgrade._buyDecalColor 2");
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
        Assert.False(Upgrade.btnDecalColors[2].transform.Find("Price").GetComponent<Text>().enabled);

        // After changeDecal 1 the car shows Stripes, but savedDecal stays 2, so the reload shows
        // decal 2's Flames along with the Red tyres.
        Run("CarUpgrade.changeTyreColor 1", "CarUpgrade.changeDecal 2", "CarUpgrade.changeDecal 1");
        Assert.Equal(1, PlayerPrefs.GetInt("ChosenTyreColor"));
        Assert.Equal(2, PlayerPrefs.GetInt("savedDecal"));
        Assert.Equal("Stripes", Texture("CarDecal"));
        Run("load MainMenu");
        Assert.Equal("Red", Texture("Tyre"));
        Assert.Equal("Flames", Texture("CarDecal"));
    }
}
