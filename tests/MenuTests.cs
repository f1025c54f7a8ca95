/*
 * Drives the menu scene through the shop, reward-video and buddy scripts and checks PlayerPrefs,
 * on-screen text and which objects are active. MenuWithoutVideo stops any video from being ready
 * until a test calls HZIncentivizedAd.Fetch, so the tests can check how the buttons behave both
 * before and after a video arrives. Prices and cash limits depend on the completed-day count and
 * the cash that the tests set.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    static MenuControl Shop => Get<MenuControl>("Shop");

    static void Menu()
    {
        Scenes.Menu();
        Engine.Run(0);
    }

    /// <summary>
    /// Loads the menu with no video to be had until the test fetches one.
    /// </summary>
    static void MenuWithoutVideo()
    {
        Scenes.Menu();
        // These steps run before any frame does, because the callers only run the engine
        // afterwards.
        Get<GameManager>("GameManager").enabled = false;
        HZIncentivizedAd.SetDisplayListener(null);
        HZIncentivizedAd.Show();
    }

    [Fact]
    public void FreshSaveIsSeededAndSavedGameKeepsItsValues()
    {
        Menu();
        // A new save starts with 1 grenade, weapon list "1" and 20 cash.
        Assert.Equal(1, PlayerPrefs.GetInt("grenades"));
        Assert.Equal("1", PlayerPrefs.GetString("weapons"));
        Assert.Equal("Cash: 20 $", Text("cash"));

        PlayerPrefs.SetInt("grenades", 4);
        PlayerPrefs.SetInt("cash", 50);
        PlayerPrefs.SetInt("FirstMonthCompleted", 6);
        Menu();
        Assert.Equal("Cash: 50 $", Text("cash"));
        Assert.Equal("4", Text("GrenAmountShop"));
        // With 6 days completed, a grenade costs 20, the same as in the price table below.
        Assert.Equal(20, Shop.grenPrize);
        Assert.Equal("20 $", Text("GrenPrize"));
    }

    [Fact]
    public void ShopAndLevelsPanelsSlideIn()
    {
        Menu();
        Shop.ShowHideShop();
        Shop.ShowLevels();
        Assert.True(Saw("Main Camera: trigger showShop") && Saw("shoppi: trigger sho"));
        Assert.True(Saw("Main Camera: trigger showPlay") && Saw("LevelsPanel: trigger show"));
    }

    [Fact]
    public void BuyingAWeaponChargesAndEquipsIt()
    {
        Menu();
        Shop.ActivateConfirm(2);
        Assert.True(Find("Confirm").activeSelf);
        // Hammers cost 10, so buying them brings cash from 20 to 10 and adds "2" to the weapon
        // list.
        Assert.Equal("Buy hammers for 10 $", Text("AskText"));
        Assert.Equal(2, PlayerPrefs.GetInt("buy"));
        Shop.BuyStuff();
        Assert.Equal(10, PlayerPrefs.GetInt("cash"));
        Assert.True(PlayerPrefs.HasKey("hammers"));
        Assert.True(Find("HammerEqu").activeSelf);
        Assert.Equal("12", PlayerPrefs.GetString("weapons"));
        Assert.Equal("Cash: 10$", Text("cash"));
        Shop.ActivateGrenadeConfirm(0);
        // Cancel closes both the weapon and the grenade confirm dialogs.
        Shop.Cancel();
        Assert.False(Find("Confirm").activeSelf || Find("ConfirmGren").activeSelf);
    }

    [Fact]
    public void BuyingGrenadesChargesPriceTimesAmount()
    {
        Menu();
        Shop.ActivateGrenadeConfirm(0);
        Assert.True(Find("ConfirmGren").activeSelf);
        Shop.Increase();
        Shop.Increase();
        Shop.Decrease();
        // Up twice and down once gives 2 grenades at 5 each, 10 in all. Cash goes from 20 to 10
        // and grenades from 1 to 3.
        Assert.Equal("2", Text("GrenAmount"));
        Assert.Equal("10$", Text("GrenCost"));
        Shop.BuyStuff();
        Assert.Equal(10, PlayerPrefs.GetInt("cash"));
        Assert.Equal(3, PlayerPrefs.GetInt("grenades"));
        Assert.Equal("3", Text("GrenAmountShop"));
    }

    [Fact]
    public void GrenadeVideoGivesTheAnnouncedGrenadesTwice()
    {
        Menu();
        Engine.Run(2);
        for (int watched = 1; watched <= 2; watched++)
        {
            int before = PlayerPrefs.GetInt("grenades");
            // The number of grenades promised is read from the button text, so the test follows
            // whatever the menu announced.
            int announced = Get<Text>("GrenButText").text.Contains("3") ? 3 : 2;
            Get<AppodealRewards>("Rewards").ShowReward();
            Assert.Equal(before + announced, PlayerPrefs.GetInt("grenades"));
            Assert.Equal("+" + announced + " Grenades", Text("ShowReward"));
            Assert.True(Find("ShowReward").activeSelf);
            Assert.Equal((before + announced).ToString(), Text("GrenAmountShop"));
            // The reward button is hidden only after the second video.
            Assert.Equal(watched < 2, Find("RewButton").activeSelf);
        }
    }

    [Fact]
    public void BuddyVideoGivesTheBuddyInMenuAndLevel()
    {
        Menu();
        Get<AppodealRewards>("Rewards").ShowRewardBuddy();
        Assert.True(GameManager.isBuddy);
        Assert.False(Find("BuddyButton").activeSelf);
        Assert.True(Find("BuddyImg").activeSelf);

        GameManager.isBuddy = false;
        Scenes.Level();
        Engine.Run(0);
        // In the level, the buddy appears only once the buddy reward arrives.
        Assert.False(Find("Buddy").activeSelf);
        Get<AppodealRewards>("Rewards").ShowRewardBuddy();
        Assert.True(Find("Buddy").activeSelf);
    }

    [Fact]
    public void BuddyButtonWaitsForAVideoAndGoesOnceTheBuddyIsHad()
    {
        MenuWithoutVideo();
        Engine.Run(1);
        // With no video ready, the buddy button's image, its click and its label are all off.
        // After Fetch they are all back within 0.6 s.
        Assert.False(Get<Image>("BuddyButton").enabled || Get<Button>("BuddyButton").enabled || Find("BuddyLabel").activeSelf);
        HZIncentivizedAd.Fetch();
        Engine.Run(0.6f);
        Assert.True(Get<Image>("BuddyButton").enabled && Get<Button>("BuddyButton").enabled && Find("BuddyLabel").activeSelf);

        GameManager.isBuddy = true;
        Menu();
        // A buddy that is already owned shows its picture instead of the button.
        Assert.True(Find("BuddyImg").activeSelf);
        Assert.False(Find("BuddyButton").activeSelf);
    }

    [Fact]
    public void RewardButtonShowsOnceAVideoIsAvailable()
    {
        MenuWithoutVideo();
        Engine.Run(2);
        Assert.False(Find("RewButton").activeSelf);
        HZIncentivizedAd.Fetch();
        Engine.Run(1.6f);
        Assert.True(Find("RewButton").activeSelf);
    }

    [Fact]
    public void GrenadePriceFollowsCompletedDays()
    {
        foreach ((int days, int price) in new[] { (3, 15), (4, 15), (5, 5), (6, 20), (8, 35), (11, 50) })
        {
            PlayerPrefs.SetInt("grenades", 1);
            PlayerPrefs.SetInt("FirstMonthCompleted", days);
            Menu();
            Assert.Equal(price + " $", Text("GrenPrize"));
        }
    }

    [Fact]
    public void ConfirmSkipsOwnedWeaponsAndGatesByDayBeforeCash()
    {
        Menu();
        // Owned hammers make ActivateConfirm(2) do nothing. Item 3 first asks for day 4 without a
        // funds warning. Once day 4 is done, it costs more than the 20 cash, so the funds warning
        // plays and the confirm dialog stays closed.
        PlayerPrefs.SetString("hammers", "hammers");
        Shop.ActivateConfirm(2);
        Shop.ActivateConfirm(3);
        Assert.Equal("Complete day 4 to unlock", Text("CompleteLevels"));
        Assert.False(Saw("noFunds"));
        PlayerPrefs.SetInt("FirstMonthCompleted", 4);
        Shop.ActivateConfirm(3);
        Assert.True(Saw("noFunds: animation") && Saw("Main Camera: sound noFunds"));
        Assert.False(Find("Confirm").activeSelf);
    }

    [Fact]
    public void GrenadeAmountStopsWhereCashEndsAndAtOne()
    {
        Menu();
        Shop.ActivateGrenadeConfirm(0);
        for (int i = 0; i < 5; i++)
        {
            Shop.Increase();
        }
        // At 5 each, 4 grenades cost 20, which is all the cash, so the count stops at 4. Lowering
        // it stops at 1.
        Assert.Equal("4", Text("GrenAmount"));
        Assert.Equal("20$", Text("GrenCost"));
        for (int i = 0; i < 5; i++)
        {
            Shop.Decrease();
        }
        Assert.Equal("1", Text("GrenAmount"));
        Assert.Equal("5$", Text("GrenCost"));
    }
}
