using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// Short name for the shared preferences object that both the tests and the game read and
    /// write.
    /// </summary>
    static GamePreferences P => GamePreferences.preferences;
    /// <summary>
    /// The right offset of a stat bar's rect is used as its drawn width; the assertions compare it
    /// in whole units.
    /// </summary>
    static float Width(string bar) => Get<RectTransform>("Canvas/Board/" + bar).offsetMax.x;

    /// <summary>Opens the garage with this much money saved.</summary>
    static void Garage(int coins, int gems, int vehicle = 0)
    {
        // Money and the vehicle index are saved before the scene loads, so the garage reads them
        // as it opens.
        P.SaveCoins(coins);
        P.SaveGems(gems);
        P.SetSelectedVehicle(vehicle);
        SceneManager.LoadScene("Garage");
        // Thirty frames let the scene settle before the caller checks or taps anything.
        Frames(30);
    }

    /// <summary>Shows the next vehicle and waits for its lock sign to settle.</summary>
    static void Next()
    {
        Tap("Canvas/Arrows/Right", 90);
    }

    /// <summary>From the garage: Choose, Start (no boosters), into the race.</summary>
    static void Race()
    {
        // Choose opens the booster dialogue, and Start with no pack taken goes on to the race; the
        // 90 frames cover the scene load.
        Tap("Canvas/Choose");
        Tap("Canvas/BoosterDialogue/Start", 90);
        // No test here changes the selected station, so the race is expected in the first
        // station's scene.
        Assert.Equal("Station-1", Scene);
    }

    /// <summary>
    /// Holds the front wheel inside the level's trap trigger and runs 440 frames, which the callers
    /// rely on to reach the failed panel they tap next.
    /// </summary>
    static void Trapped()
    {
        Stay(Find("Level/Trap"), Find("Vehicle/FrontWheel"));
        Frames(440);
    }

    /// <summary>
    /// A bare FadeScreenController on a new object is enough to call FormatMoney: 1234567 is split
    /// into groups of three from the right, and a number below 1000 gets no space.
    /// </summary>
    [Fact]
    public void J25_FormatMoneyGroupsDigitsBySpaces()
    {
        var any = new GameObject("any").AddComponent<FadeScreenController>();
        Assert.Equal("1 234 567", any.FormatMoney(1234567));
        Assert.Equal("12", any.FormatMoney(12));
    }

    // ---------------- J6 browse vehicles ----------------

    [Fact]
    public void J6_ArrowsBrowseVehiclesWithNameStatsAndLockPrice()
    {
        // Reaches the garage the way a player does, from the main menu through the map's Choose
        // button; the first vehicle shows no lock sign and engine bars of 160 and 40.
        Tap("Canvas/Play", 60);
        Tap("Canvas/Board/Buttons/Choose", 120);
        Assert.Equal("PICKUP", Text("Canvas/Board/VehicleName"));
        Assert.False(Shown("Canvas/Arrows/Left"));
        Assert.False(Shown("Canvas/VehicleLock/Sign"));
        Assert.Equal(160, Width("Engine/Bar/Potential"), 0);
        Assert.Equal(40, Width("Engine/Bar/Progress"), 0);

        // The jeep's lock shows its coin price with a thousands space, and Choose is hidden while
        // the shown vehicle is not owned.
        Next();
        Assert.Equal("JEEP", Text("Canvas/Board/VehicleName"));
        Assert.True(Shown("Canvas/Arrows/Left") && Shown("Canvas/Arrows/Right"));
        Assert.Equal("12 500", Text("Canvas/VehicleLock/Sign/Price"));
        Assert.Equal("coin", Get<Image>("Canvas/VehicleLock/Sign/Icon").sprite.name);
        Assert.False(Shown("Canvas/Choose"));

        // At the last vehicle the right arrow disappears, the price is in gems and the engine bars
        // are longer than the pickup's; browsing alone has already saved the shown index, 2.
        Next();
        Assert.Equal("MONSTER", Text("Canvas/Board/VehicleName"));
        Assert.False(Shown("Canvas/Arrows/Right"));
        Assert.Equal("150", Text("Canvas/VehicleLock/Sign/Price"));
        Assert.Equal("gem", Get<Image>("Canvas/VehicleLock/Sign/Icon").sprite.name);
        Assert.Equal(180, Width("Engine/Bar/Potential"), 0);
        Assert.Equal(80, Width("Engine/Bar/Progress"), 0);
        Assert.Equal(2, P.GetSelectedVehicleIndex());

        // Going back twice returns to the owned pickup, which shows Choose and no Unlock button.
        Tap("Canvas/Arrows/Left", 90);
        Tap("Canvas/Arrows/Left", 90);
        Assert.Equal("PICKUP", Text("Canvas/Board/VehicleName"));
        Assert.False(Shown("Canvas/Arrows/Left"));
        Assert.True(Shown("Canvas/Choose"));
        Assert.False(Shown("Canvas/VehicleLock/Unlock"));
    }

    [Fact]
    public void LockedUnlockedLockedWithinTheRevealDelayKeepsTheLock()
    {
        // Goes to the locked jeep, back with only 10 frames to spare, and forward again: after the
        // full wait the jeep still shows both its Unlock button and its price sign.
        Garage(0, 0);
        Next();
        Tap("Canvas/Arrows/Left", 10);
        Next();
        Assert.Equal("JEEP", Text("Canvas/Board/VehicleName"));
        Assert.True(Shown("Canvas/VehicleLock/Unlock") && Shown("Canvas/VehicleLock/Sign"));
        Assert.False(Shown("Canvas/Choose"));
    }

    [Fact]
    public void GarageOpensOnTheSavedLastVehicleWithItsLockAtOnce()
    {
        // Opening on a saved index shows that vehicle's lock without stepping through the arrows,
        // and the upgrade panel is not interactable for the monster, which is not owned.
        Garage(0, 0, vehicle: 2);
        Assert.Equal("MONSTER", Text("Canvas/Board/VehicleName"));
        Assert.False(Shown("Canvas/Arrows/Right"));
        Assert.True(Shown("Canvas/Arrows/Left"));
        Assert.Equal("150", Text("Canvas/VehicleLock/Sign/Price"));
        Assert.False(Shown("Canvas/Choose"));
        Assert.False(Get<CanvasGroup>("Canvas/Upgrades").interactable);
    }

    // ---------------- J7 unlock a vehicle ----------------

    [Fact]
    public void J7_UnlockWithEnoughCoinsPaysSavesAndRemovesTheFence()
    {
        // 13000 coins against the jeep's 12 500 leave 500 after buying, and the header shows the
        // same figure.
        Garage(13000, 0);
        Next();
        Tap("Canvas/VehicleLock/Unlock");
        Assert.Equal("JEEP", Text("Canvas/UnlockDialogue/Board/Title"));
        Assert.Equal("12 500", Text("Canvas/UnlockDialogue/Board/Price"));
        Tap("Canvas/UnlockDialogue/Buy", 90);
        Assert.Equal(500, P.GetCoinsEarned());
        Assert.Equal("500", Text("Canvas/Header/Coins/Amount"));
        Assert.True(P.IsVehiclePurchased("vehicle_jeep"));
        // Fence1 stands in front of the jeep in the showroom; once the jeep is bought the fence is
        // gone and Choose appears.
        Assert.False(Shown("Showroom/Fence1"));
        Assert.True(Shown("Canvas/Choose"));
        Assert.False(Shown("Canvas/UnlockDialogue"));
        // The next vehicle is still locked, so the purchase changed only the jeep.
        Next();
        Assert.Equal("150", Text("Canvas/VehicleLock/Sign/Price"));
        Assert.True(Shown("Canvas/VehicleLock/Unlock"));
        Assert.False(Shown("Canvas/Choose"));

        // Restart keeps the saved preferences, so the jeep stays owned and its fence stays away
        // when the garage opens on it again.
        Restart();
        Garage(500, 0, vehicle: 1);
        Assert.False(Shown("Showroom/Fence1"));
        Assert.True(Shown("Canvas/Choose"));
    }

    /// <summary>
    /// The gem ask is the coin shortfall over 125, rounded up: 12 500 − 12 499 = 1 gives 1; 2 500 /
    /// 125 = 20 exactly; 2 501 / 125 = 20.008 gives 21.
    /// </summary>
    [Theory]
    [InlineData(12499, "1")]
    [InlineData(10000, "20")]
    [InlineData(9999, "21")]
    public void MissingCoinsAskCeilOfMissingOver125GemsAndChargeNothing(int coins, string gems)
    {
        Garage(coins, 0);
        Next();
        Tap("Canvas/VehicleLock/Unlock");
        Tap("Canvas/UnlockDialogue/Buy");
        Assert.Equal("NOT ENOUGH COINS", Text("Canvas/MissingCoins/Title"));
        Assert.Equal(gems, Text("Canvas/MissingCoins/Gems"));
        // Neither the coins nor the purchase flag change while the shortfall dialogue is open.
        Assert.Equal(coins, P.GetCoinsEarned());
        Assert.False(P.IsVehiclePurchased("vehicle_jeep"));
    }

    [Fact]
    public void MissingCoinsWithTooFewGemsGoThroughTheShopAndThenBuyTheVehicle()
    {
        // 10000 coins leave 2 500 missing, so 20 gems are asked while none are held; Buy then
        // opens the shop instead of charging.
        Garage(10000, 0);
        Next();
        Tap("Canvas/VehicleLock/Unlock");
        Tap("Canvas/UnlockDialogue/Buy");
        Tap("Canvas/MissingCoins/Buy");
        Assert.Equal(0, P.GetGemsEarned());
        Assert.True(Shown("Canvas/Shop/Packs"));

        UnityPurchasing.PayNextPurchaseForTests();
        Tap("Canvas/Shop/Packs/Pack1");
        Assert.False(Shown("Canvas/Shop"));
        // After the pack the shop closes and the same dialogue changes from asking for coins to
        // confirming the unlock.
        Assert.Equal("UNLOCK JEEP?", Text("Canvas/MissingCoins/Title"));
        Tap("Canvas/MissingCoins/Buy", 60);
        // 430 gems left after the 20 spent means the pack gave 450, and the 10000 coins plus the 2
        // 500 the gems covered all went to the jeep.
        Assert.Equal(430, P.GetGemsEarned());
        Assert.Equal(0, P.GetCoinsEarned());
        Assert.True(P.IsVehiclePurchased("vehicle_jeep"));
        Assert.False(Shown("Showroom/Fence1"));
    }

    [Fact]
    public void GemPricedVehicleIsPaidInGemsNotCoins()
    {
        // 200 gems pay the monster's 150, leaving 50, while the 20000 coins stay untouched; Fence2
        // stands in front of the monster.
        Garage(20000, 200, vehicle: 2);
        Tap("Canvas/VehicleLock/Unlock");
        Tap("Canvas/UnlockDialogue/Buy", 60);
        Assert.True(P.IsVehiclePurchased("vehicle_monster"));
        Assert.Equal(20000, P.GetCoinsEarned());
        Assert.Equal(50, P.GetGemsEarned());
        Assert.False(Shown("Showroom/Fence2"));
    }

    // ---------------- J8 upgrade a part ----------------

    [Fact]
    public void J8_UpgradeShowsThePartPaysAndRaisesTheSavedLevel()
    {
        // The pickup's first engine level costs 400, so 1000 coins leave 600, and the next level's
        // price, 800, appears on the button.
        Garage(1000, 0);
        Tap("Canvas/Upgrades/Engine/Normal");
        Assert.Equal("ENGINE", Text("Canvas/UpgradeDialogue/Board/Title"));
        Assert.Equal("MAKES THE VEHICLE MORE POWERFUL\nAND INCREASES ACCELERATION", Text("Canvas/UpgradeDialogue/Board/Description"));
        Assert.Equal("400", Text("Canvas/UpgradeDialogue/Board/Price"));
        Tap("Canvas/UpgradeDialogue/Buy", 70);
        Assert.Equal(600, P.GetCoinsEarned());
        Assert.Equal(1, P.GetEngineUpgradeLevel("vehicle_pickup"));
        Assert.Equal("800", Text("Canvas/Upgrades/Engine/Normal/Price"));
        // The first engine level indicator switches to the on sprite, the second stays off, and
        // the board's engine bar grows from 40 to 55.
        Assert.Equal("indicator on", Get<Image>("Canvas/Upgrades/Engine/Normal/Progress/Indicator1").sprite.name);
        Assert.Equal("indicator off", Get<Image>("Canvas/Upgrades/Engine/Normal/Progress/Indicator2").sprite.name);
        Assert.Equal(55, Width("Engine/Bar/Progress"), 0);
        Assert.False(Shown("Canvas/UpgradeDialogue"));
    }

    [Fact]
    public void LastUpgradeWithTheExactPriceShowsTheMaxState()
    {
        // Tires are saved at level 2 before the garage opens, so the last level costs 1 500 and
        // the purchase exactly empties the 1500 coins.
        P.SaveTireUpgradeLevel(2, "vehicle_pickup");
        Garage(1500, 0);
        Assert.Equal("1 500", Text("Canvas/Upgrades/Tires/Normal/Price"));
        Tap("Canvas/Upgrades/Tires/Normal");
        Tap("Canvas/UpgradeDialogue/Buy", 70);
        Assert.Equal(0, P.GetCoinsEarned());
        Assert.Equal(3, P.GetTireUpgradeLevel("vehicle_pickup"));
        // Level 3 is the top: the Normal button gives way to the Max one, and the board's tire bar
        // shows its Max overlay fully opaque.
        Assert.True(Shown("Canvas/Upgrades/Tires/Max"));
        Assert.False(Shown("Canvas/Upgrades/Tires/Normal"));
        Assert.Equal(1, Get<CanvasGroup>("Canvas/Board/Tires/Bar/Max").alpha, 3);
    }

    [Fact]
    public void UpgradeShortfallIsBoughtWithGemsThenUpgrades()
    {
        // 100 coins against the 400 price leave 300 missing; 300 / 125 = 2.4 rounds up to 3 gems,
        // so 10 gems become 7 and the coins are spent to 0.
        Garage(100, 10);
        Tap("Canvas/Upgrades/Engine/Normal");
        Tap("Canvas/UpgradeDialogue/Buy");
        Assert.Equal("3", Text("Canvas/MissingCoins/Gems"));
        Tap("Canvas/MissingCoins/Buy", 60);
        Assert.Equal(7, P.GetGemsEarned());
        Assert.Equal(0, P.GetCoinsEarned());
        Assert.Equal(1, P.GetEngineUpgradeLevel("vehicle_pickup"));
    }

    [Fact]
    public void UpgradeIsSavedUnderTheShownVehiclesId()
    {
        // With the jeep owned and shown, its gearbox price of 700 is used and the level is saved
        // under vehicle_jeep, not the pickup's id.
        P.SaveVehiclePurchased("vehicle_jeep");
        Garage(700, 0, vehicle: 1);
        Assert.Equal("700", Text("Canvas/Upgrades/Gearbox/Normal/Price"));
        Tap("Canvas/Upgrades/Gearbox/Normal");
        Tap("Canvas/UpgradeDialogue/Buy", 70);
        Assert.Equal(1, P.GetGearboxUpgradeLevel("vehicle_jeep"));
        Assert.Equal(0, P.GetGearboxUpgradeLevel("vehicle_pickup"));
        // Back on the pickup, the gearbox still costs 350 and its first indicator is off.
        Tap("Canvas/Arrows/Left", 90);
        Assert.Equal("350", Text("Canvas/Upgrades/Gearbox/Normal/Price"));
        Assert.Equal("indicator off", Get<Image>("Canvas/Upgrades/Gearbox/Normal/Progress/Indicator1").sprite.name);
    }

    // ---------------- J9 gem shop ----------------

    [Fact]
    public void J9_PaidGemPackCreditsGemsRemovesAdsReportsAndCloses()
    {
        // Prices read LOADING on the first frame the shop shows, and the store's prices only after
        // 60 more frames.
        Garage(0, 0);
        Tap("Canvas/Header/Gems/Add", 1);
        string[] Prices() => Enumerable.Range(1, 4).Select(n => Text("Canvas/Shop/Packs/Pack" + n + "/Normal/Price")).ToArray();
        Assert.All(Prices(), price => Assert.Equal("LOADING", price));
        Frames(60);
        Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$9.99" }, Prices());
        UnityPurchasing.PayNextPurchaseForTests();
        Tap("Canvas/Shop/Packs/Pack2", 60);
        // Pack2 gives 1500 gems, removes ads and reports a single FirstGemPackPurchase event
        // carrying the pack number 2.
        Assert.Equal(1500, P.GetGemsEarned());
        Assert.Equal("1 500", Text("Canvas/Header/Gems/Amount"));
        Assert.True(P.IsAdsRemoved());
        var e = Assert.Single(Analytics.events);
        Assert.Equal("FirstGemPackPurchase", e.name);
        Assert.Equal(2, e.data["gemPack"]);
        Assert.False(Shown("Canvas/Shop"));
    }

    [Fact]
    public void UnpaidGemPackGivesNothingAndKeepsTheShopOpen()
    {
        // Without PayNextPurchaseForTests the purchase is not paid: nothing is credited or
        // reported and the packs stay shown.
        Garage(0, 0);
        Tap("Canvas/Header/Gems/Add");
        Tap("Canvas/Shop/Packs/Pack4", 60);
        Assert.Equal(0, P.GetGemsEarned());
        Assert.False(P.IsAdsRemoved());
        Assert.Empty(Analytics.events);
        Assert.True(Shown("Canvas/Shop/Packs"));
    }

    [Fact]
    public void UnconsumedPurchaseIsCreditedAtStart()
    {
        // A purchase left unconsumed in the store is credited during the restart, before any scene
        // with the shop loads; the garage header then shows the balance.
        UnityPurchasing.LeaveUnconsumedPurchaseForTests(Purchaser.consumableGems2);
        Restart();
        Frames(60);
        Assert.Equal(1500, P.GetGemsEarned());
        Assert.True(P.IsAdsRemoved());
        SceneManager.LoadScene("Garage");
        Frames(30);
        Assert.Equal("1 500", Text("Canvas/Header/Gems/Amount"));
    }

    // ---------------- J10 booster packs ----------------

    [Fact]
    public void J10_BoosterPackBoughtSkipsOthersAndRacesTheShownVehicle()
    {
        // The jeep is owned, so the next vehicle offers Choose and the race can use it.
        P.SaveVehiclePurchased("vehicle_jeep");
        Garage(0, 100);
        Next();
        Tap("Canvas/Choose");
        // The three packs cost 10, 18 and 25 gems; Pack2 takes 18 of 100, leaving 82, and 5 frames
        // later the other two packs show Skipped.
        Assert.Equal(new[] { "10", "18", "25" },
            Enumerable.Range(1, 3).Select(n => Text("Canvas/BoosterDialogue/Packs/Pack" + n + "/Normal/Cost")));
        Tap("Canvas/BoosterDialogue/Packs/Pack2/Normal", 5);
        Assert.Equal(82, P.GetGemsEarned());
        Assert.True(Shown("Canvas/BoosterDialogue/Packs/Pack1/Skipped") && Shown("Canvas/BoosterDialogue/Packs/Pack3/Skipped"));
        Assert.True(Shown("Canvas/BoosterDialogue/Packs/Pack2/Activated"));
        // Pack2 buys two boosters, kept in the preferences and then in the race's booster count.
        Assert.Equal(2, P.boostersPurchased);
        Frames(90);
        Assert.Equal("Station-1", Scene);
        // The race uses the vehicle shown in the garage: index 1 is saved, and both the selected
        // prefab and the spawned vehicle are the jeep.
        Assert.Equal(1, P.GetSelectedVehicleIndex());
        Assert.Equal("JEEP", P.selectedVehicle.GetComponent<VehicleMeta>().vehicleName);
        Assert.Equal("JEEP", Get<VehicleMeta>("Vehicle").vehicleName);
        Assert.Equal(2, VehicleBooster.boostersCount);
        // After a failed run, restarting and skipping the extra boost respawns the same jeep.
        Trapped();
        Tap("HUD/Finished/Failed/Restart");
        Tap("HUD/ExtraBoost/Skip", 120);
        Assert.Equal("JEEP", Get<VehicleMeta>("Vehicle").vehicleName);
    }

    [Fact]
    public void BoosterPackWithTooFewGemsAsksForGemsAndChargesNothing()
    {
        // 5 gems cannot buy the 10-gem Pack1: the dialogue asks for gems, nothing is charged and
        // the packs stay as they were.
        Garage(0, 5);
        Tap("Canvas/Choose");
        Tap("Canvas/BoosterDialogue/Packs/Pack1/Normal");
        Assert.Equal("NOT ENOUGH GEMS", Text("Canvas/MissingCoins/Title"));
        Assert.Equal("5", Text("Canvas/MissingCoins/Gems"));
        Assert.Equal(5, P.GetGemsEarned());
        Assert.True(Shown("Canvas/BoosterDialogue/Packs/Pack2/Normal"));
        // Opening the shop and closing it without buying returns to a dialogue offering the
        // booster, still in the garage with no boosters bought.
        Tap("Canvas/MissingCoins/Buy");
        Tap("Canvas/Shop/Close");
        Assert.Equal("BUY BOOSTER X1?", Text("Canvas/MissingCoins/Title"));
        Assert.Equal("Garage", Scene);
        Assert.Equal(0, P.boostersPurchased);
    }

    // ---------------- J11 interstitial ads ----------------

    [Fact]
    public void J11_InterstitialOnTheMapAfterACompletedRun()
    {
        // A completed run in the first station followed by Next shows one interstitial as the map
        // opens.
        Tap("Canvas/Play", 60);
        Tap("Canvas/Board/Buttons/Choose", 60);
        Race();
        CrossFinish();
        Tap("HUD/Finished/Completed/Next", 90);
        Assert.Equal("Map", Scene);
        Assert.Equal(1, Appodeal.shownInterstitials);
    }

    [Fact]
    public void NoInterstitialAfterTheDoubleCoinsVideo()
    {
        // Watching the rewarded video that doubles the coins keeps the following map from showing
        // an interstitial.
        Garage(0, 0);
        Race();
        CrossFinish();
        Tap("HUD/Finished/Completed/DoubleCoins");
        Assert.Equal(1, Appodeal.shownRewardedVideos);
        Tap("HUD/Finished/Completed/Next", 90);
        Assert.Equal("Map", Scene);
        Assert.Equal(0, Appodeal.shownInterstitials);
    }

    [Fact]
    public void NoInterstitialOnceAdsAreRemoved()
    {
        // The removal is saved first and read by the restart, so a completed run then shows no
        // interstitial.
        P.SetAdsRemoved();
        Restart();
        Garage(0, 0);
        Race();
        CrossFinish();
        Tap("HUD/Finished/Completed/Next", 90);
        Assert.Equal("Map", Scene);
        Assert.Equal(0, Appodeal.shownInterstitials);
    }

    [Fact]
    public void GarageInterstitialAfterAFailedRunOnlyFromTheFifthGarageOrMapStart()
    {
        Tap("Canvas/Play", 60);                       // map: 1
        Tap("Canvas/Board/Buttons/Choose", 60);       // garage: 2
        Tap("Canvas/Header/Back", 60);                // map: 3
        Tap("Canvas/Board/Buttons/Choose", 60);       // garage: 4
        Race();
        Trapped();
        Tap("HUD/Finished/Failed/Garage", 90);        // checked at 4
        Assert.Equal("Garage", Scene);
        Assert.Equal(0, Appodeal.shownInterstitials);
        Race();
        Trapped();
        Tap("HUD/Finished/Failed/Garage", 90);        // checked at 5
        Assert.Equal(1, Appodeal.shownInterstitials);
        Race();
        Trapped();
        // Tapping DoubleCoins on the failed panel counts as the watched video that holds back the
        // next interstitial.
        Tap("HUD/Finished/Failed/DoubleCoins");
        Tap("HUD/Finished/Failed/Garage", 90);        // checked at 6, but the video was watched
        Assert.Equal(1, Appodeal.shownInterstitials);
    }
}
