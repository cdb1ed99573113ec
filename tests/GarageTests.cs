/*
 * Checks the garage scene: spawning the vehicle catalogue, browsing with wrap-around, buying,
 * selecting, unlocking a car through watched ads, the coin video, and the ad asked for on repeated
 * entries. Garage resets the world and seeds PlayerPrefs with coins, a selected car and an empty
 * first-view list. It then builds the PlayerSelect objects when the scene loads and runs a frame
 * so the menu's scripts start. Private menu state is read by reflection through Host.Get, and
 * Panel reduces the menu's sub-panels to one word.
 */
using System.Collections.Generic;
using System.Linq;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Filled in by each Garage call, so they always refer to the most recently built scene.
    /// </summary>
    static PlayerSelectMenu garage;
    static SoundManager sound;
    static GameObject canBuyHint;

    /// <summary>PlayerSelect: PlayerSelectMenu with its panels, texts, sliders and spawn point,
    /// "CanBuyCarImage" and LO_LoadScene; the first run's keys, and the coins given.</summary>
    static void Garage(int coins = 20000, int selected = 0)
    {
        Host.Reset();
        // Clearing this list makes every car count as seen for the first time in the reports
        // below.
        PlayerPrefs.SetString(GameSettings.SELECT_CAR_PEOPLE, "");
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.SetInt("SelectedVehicleIndex", selected);
        Host.Load("PlayerSelect", () =>
        {
            sound = Host.Kept();
            var canvas = Host.Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            garage = Host.Make<PlayerSelectMenu>("PlayerSelectMenu", canvas);
            garage.selectVehicleMenu = Host.Panel("SelectVehicleMenu", canvas);
            garage.getCoinsMenu = Host.Panel("GetCoinsMenu", canvas);
            garage.selectPanl = Host.Panel("SelectPanel", garage.selectVehicleMenu).gameObject;
            garage.buyThisVehicle = Host.Panel("BuyPanel", garage.selectVehicleMenu).gameObject;
            garage.PurchaseFailed = Host.Panel("PurchaseFailed", garage.selectVehicleMenu).gameObject;
            garage.WatchPanl = Host.Panel("WatchPanel", garage.selectVehicleMenu).gameObject;
            garage.WatchedText = Host.Make<Text>("WatchedText", garage.WatchPanl.transform);
            garage.WatchSlider = Host.Make<Slider>("WatchSlider", garage.WatchPanl.transform);
            garage.priceText = Host.Make<Text>("PriceText", garage.buyThisVehicle.transform);
            garage.coinText = Host.Make<Text>("CoinText", garage.selectVehicleMenu);
            garage.vehiclename = Host.Make<Text>("VehicleName", garage.selectVehicleMenu);
            garage.ImageName = Host.Make<Image>("VehicleImage", garage.selectVehicleMenu);
            garage.topspeed = Host.Make<Slider>("TopSpeed", garage.selectVehicleMenu);
            garage.handling = Host.Make<Slider>("Handling", garage.selectVehicleMenu);
            // A Slider clamps its value to maxValue, so raising it to 100 lets the stat values 57
            // and 43 show unchanged.
            garage.topspeed.maxValue = garage.handling.maxValue = 100;
            garage.spawnTransform = Host.Make("SpawnPoint").transform;
            // Every spawned car takes this x of 5, as the first test checks.
            garage.spawnTransform.position = new Vector3(5, 0, 2);
            canBuyHint = Host.Panel("CanBuyCarImage", garage.selectVehicleMenu).gameObject;
            Host.Make("LoadScene").AddComponent<LO_LoadScene>();
        });
        Engine.Frame();
    }

    static List<GameObject> Cars() { return Host.Get<List<GameObject>>(garage, "spawnedPlayerVehicles"); }

    static string Panel()
    {
        // Panels are checked in the order select, watch, buy, so "select" wins if more than one is
        // shown.
        return garage.selectPanl.activeSelf ? "select" : garage.WatchPanl.activeSelf ? "watch" : garage.buyThisVehicle.activeSelf ? "buy" : "none";
    }

    [Fact]
    public void EveryCatalogueCarIsSpawnedWithOnlyTheSavedOneShown()
    {
        Garage(selected: 4);
        PlayerVehicles catalogue = PlayerVehicles.Instance;

        Assert.Equal(7, Cars().Count);
        Assert.All(Cars(), car => Assert.Equal(5f, car.transform.position.x));
        // All 7 catalogue cars are spawned, but only the saved index 4 is active. Its name, image
        // and stats fill the menu.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 7).Where(i => Cars()[i].activeSelf));
        Assert.Equal(catalogue.vehicles[4].name, garage.vehiclename.text);
        Assert.Same(catalogue.vehicles[4].Imagename, garage.ImageName.sprite);
        Assert.Equal(57, garage.topspeed.value);
        Assert.Equal(43, garage.handling.value);
        Assert.Equal("20000", garage.coinText.text);
    }

    [Fact]
    public void BrowsingWrapsAroundAndShowsTheSelectWatchOrBuyPanel()
    {
        Garage();
        PlayerPrefs.SetInt(GameSettings.Watch_Car_Count + "3", 1);
        // From index 0, going back wraps to 6, which shows the buy panel at 30000. Going forward
        // from 6 wraps to 0.
        garage.negativeCarIndex();
        Assert.Equal(6, Host.Get<int>(garage, "vehicleIndex"));
        Assert.Equal("buy", Panel());
        Assert.Equal("30000", garage.priceText.text);
        garage.positiveCarIndex();
        Assert.Equal(0, Host.Get<int>(garage, "vehicleIndex"));
        Assert.Equal("select", Panel());
        garage.positiveCarIndex();
        garage.positiveCarIndex();
        garage.positiveCarIndex();
        // Car 3 has a preset watch count of 1, giving "1 / 3" and a slider value of one third.
        Assert.Equal("watch", Panel());
        Assert.Equal("1 / 3", garage.WatchedText.text);
        Assert.Equal(1f / 3f, garage.WatchSlider.value, 3);
        garage.negativeCarIndex();

        // The shown indices are 0, 6, 0, 1, 2, 3 and 2, which makes 7 view reports. Only first
        // views are reported as select_car_people: five cars, in the order that SELECT_CAR_PEOPLE
        // then stores as "0,6,1,2,3".
        var views = U3dPlugin.calls.Where(c => c.StartsWith("getGameProgress(select_car_number")).ToList();
        Assert.Equal(7, views.Count);
        Assert.Equal("getGameProgress(select_car_number,米拉利,1)", views.Last());
        var firsts = U3dPlugin.calls.Where(c => c.StartsWith("getGameProgress(select_car_people")).ToList();
        Assert.Equal(new[] { "Rover", "Stallion", "Bison", "米拉利", "Falcon" }.Select(n => "getGameProgress(select_car_people," + n + ",1)"), firsts);
        Assert.Equal("0,6,1,2,3", PlayerPrefs.GetString(GameSettings.SELECT_CAR_PEOPLE));
    }

    [Fact]
    public void BuyingTakesThePriceOrOpensThePurchaseFailedPanel()
    {
        Garage();
        garage.positiveCarIndex();
        // Buying car 1 from 20000 coins leaves 15000, so that car costs 5000. It also saves the
        // owned key, reports the purchase and shows the select panel.
        garage.BuyVehicle();
        Assert.True(PlayerPrefs.HasKey("OwnedCarIndex1"));
        Assert.Equal(15000, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("getGameProgress(buy_car_people,Bison,1)", U3dPlugin.calls);
        Assert.Equal("select", Panel());
        Assert.Equal(sound.buttonClickSound, sound.fxSource.oneShots.Last());

        garage.negativeCarIndex();
        garage.negativeCarIndex();
        // Car 6, reached by wrapping back from 0, costs 30000, which is more than 15000. The
        // purchase failed panel opens and nothing is saved or spent.
        garage.BuyVehicle();
        Assert.True(garage.PurchaseFailed.activeSelf);
        Assert.False(PlayerPrefs.HasKey("OwnedCarIndex6"));
        Assert.Equal(15000, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("buy", Panel());
        garage.OnGoldNotEnoughBtnClick();
        Assert.False(garage.PurchaseFailed.activeSelf);
    }

    [Fact]
    public void SelectSavesTheCarTheHintShowsAnAffordableOtherCarAndTheMenusSwitch()
    {
        Garage();
        Engine.Frame();
        // With 20000 coins, the hint appears a frame after start. With 0 coins it stays hidden.
        Assert.True(canBuyHint.activeSelf);
        garage.positiveCarIndex();
        garage.SelectCar();
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedVehicleIndex"));

        garage.GetCoinsButton();
        Assert.True(garage.getCoinsMenu.gameObject.activeSelf && !garage.selectVehicleMenu.gameObject.activeSelf);
        garage.ShopBackButton();
        Assert.True(!garage.getCoinsMenu.gameObject.activeSelf && garage.selectVehicleMenu.gameObject.activeSelf);
        garage.BackButton();
        Engine.Frame();
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        Garage(coins: 0);
        Engine.Frame();
        Assert.False(canBuyHint.activeSelf);
    }

    [Fact]
    public void WatchingTheCarsAdRaisesTheCountAndUnlocksItAtTheMaximum()
    {
        Garage();
        // A count of 2 for car 3 means one more watched ad reaches the maximum of 3.
        PlayerPrefs.SetInt(GameSettings.Watch_Car_Count + "3", 2);
        for (int i = 0; i < 3; i++) garage.positiveCarIndex();
        U3dPlugin.statusReplies["54"] = "1";
        garage.WatchCarClick();
        Assert.Contains("U3dCallIOS(54,获取汽车次数,strNull)", U3dPlugin.calls);

        Host.Sdk("SDKCallU3D", "54");
        Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.Watch_Car_Count + "3"));
        Assert.Equal("3/3", garage.WatchedText.text);
        Engine.Run(0.5f);
        // The slider moves over time from two thirds toward full: after 0.5 seconds it is between
        // 0.75 and 0.9, and by 1.1 seconds the select panel replaces the watch panel.
        Assert.InRange(garage.WatchSlider.value, 0.75f, 0.9f);
        Assert.Equal("watch", Panel());
        Engine.Run(0.6f);
        Assert.Equal("select", Panel());
        // A further callback leaves the count at the maximum of 3.
        Host.Sdk("SDKCallU3D", "54");
        Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.Watch_Car_Count + "3"));
    }

    [Fact]
    public void AWatchedCarUnlocksNothingOnceAnotherCarIsShown()
    {
        Garage();
        PlayerPrefs.SetInt(GameSettings.Watch_Car_Count + "5", 4);
        garage.negativeCarIndex();
        garage.negativeCarIndex();
        // The callback still raises car 5's count from 4 to 5. Because car 6 is shown before the
        // delayed switch, car 6's buy panel is what remains.
        Host.Sdk("SDKCallU3D", "55");
        garage.positiveCarIndex();
        Engine.Run(1.1f);
        Assert.Equal("buy", Panel());
        Assert.Equal(5, PlayerPrefs.GetInt(GameSettings.Watch_Car_Count + "5"));
    }

    [Fact]
    public void TheCoinVideoAdds15000()
    {
        Garage();
        garage.GetCoinsButton();
        var button = Host.Make<Button>("GetCoinsVideo", garage.getCoinsMenu);
        // The frame lets UI_ADTrigger hook up to the button before it is clicked. The "57"
        // callback then raises 20000 to 35000.
        button.gameObject.AddComponent<UI_ADTrigger>();
        Engine.Frame();
        U3dPlugin.statusReplies["57"] = "1";
        button.onClick.Invoke();
        Engine.Frame();
        Assert.Contains("U3dCallIOS(57,获取金币,strNull)", U3dPlugin.calls);
        Host.Sdk("SDKCallU3D", "57");
        Assert.Equal(35000, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void FromTheThirdGarageEntryThe118AdIsAskedForASecondLater()
    {
        Host.Reset();
        U3dPlugin.statusReplies["118"] = "1";
        Host.OnLoad("PlayerSelect", () =>
        {
            // The kept objects persist across scenes, so they are only made on the first entry.
            if (SceneChangeManager.Instance == null) Host.Kept();
            Host.Make("LoadScene").AddComponent<LO_LoadScene>();
        });
        for (int entry = 1; entry <= 3; entry++)
        {
            SceneManager.LoadScene("PlayerSelect");
            Engine.Frame();
            Engine.Run(2f);
            // Only the third entry makes the id 118 call asking for a string back within 2
            // seconds.
            Assert.Equal(entry == 3, U3dPlugin.calls.Contains("U3dCallIOSBackString(118,118,strNull)"));
        }
        Assert.Contains("U3dCallIOS(118,,strNull)", U3dPlugin.calls);
    }
}
