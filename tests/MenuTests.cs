/*
 * Tests of the main menu scene that drive it the way a player would. Each test first calls
 * Play.Start, which clears the saved PlayerPrefs, loads the given values, sets Store.paid to false
 * and loads scene 0, so no test sees state left by an earlier one. Play.Do then runs click and
 * wait commands in order. The assertions read component state and PlayerPrefs. The static state is
 * shared, which is why Play.cs turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LevelButtonsUnlockFromCompletedAndOnlyUnlockedOnesSelect()
    {
        // With completed=3, Level4 is the highest button that unlocks, so Level5 stays locked and
        // clicking it must not select it.
        Play.Start(0, "completed=3");
        Play.Do("click Level5", "click Level4");
        // Selecting a level must leave the saved progress count unchanged.
        Assert.Equal(3, PlayerPrefs.GetInt("completed"));
        Assert.Equal("level_locked", Play.Get<Button>("Level5").image.sprite.name);
        Assert.False(Play.Get<Text>("Level5Label").enabled);
        Assert.False(Play.Get<LevelButton>("Level5").isSelected);
        Assert.True(Play.Get<LevelButton>("Level4").isSelected);
        Assert.Equal("level_pressed", Play.Get<Button>("Level4").image.sprite.name);
        Assert.True(Play.Get<Image>("ClickEffect").enabled);
        // Clicking another level deselects Level4, and 0.7 s is enough for the click effect to
        // end.
        Play.Do("click Level1", "wait 0.7");
        Assert.False(Play.Get<LevelButton>("Level4").isSelected);
        Assert.False(Play.Get<Image>("ClickEffect").enabled);
        // The effect's alpha is back at 1 after it is hidden, so it starts fully opaque on the
        // next click.
        Assert.Equal(1f, Play.Get<Image>("ClickEffect").color.a);
    }

    [Fact]
    public void FreshStartOpensOnlyLevelOne()
    {
        Play.Start(0);
        // Level2 is locked here, so PlayButton runs with no level selected and must not open the
        // vehicles panel.
        Play.Do("click Level2", "click PlayButton");
        Assert.False(Play.Get<LevelButton>("Level2").isSelected);
        Assert.False(Play.Get<CanvasGroup>("VehiclesPanel").blocksRaycasts);
        Assert.True(Play.Get<CanvasGroup>("LevelsPanel").blocksRaycasts);
        // Clicking must not write a completed key when there was none.
        Assert.False(PlayerPrefs.values.ContainsKey("completed"));
    }

    [Fact]
    public void PlayOpensTheVehiclesPanelOfTheSelectedLevel()
    {
        Play.Start(0, "completed=7", "Stars=42");
        Play.Do("click Level7", "click PlayButton");
        Assert.Equal(7, PlayerPrefs.GetInt("selected_level"));
        Assert.True(Play.Get<CanvasGroup>("VehiclesPanel").blocksRaycasts);
        Assert.False(Play.Get<CanvasGroup>("LevelsPanel").blocksRaycasts);
        // Expects label 0 to show the selected level 7, then 6, 8, 9 and 10, with the stars label
        // showing the saved 42.
        Assert.Equal("7 6 8 9 10 42", string.Join(" ", new[] { 0, 1, 2, 3, 4 }.Select(i => Play.Text("LevelLabel" + i)).Append(Play.Text("VehiclesStarsLabel"))));
        Assert.Equal("vehicle_pressed3", Play.Get<Button>("Vehicle1Button").image.sprite.name);
    }

    [Fact]
    public void SettingsSaveAndHighlightChoicesAndComeBack()
    {
        Play.Start(0);
        Play.Do("click SettingsButton", "click QualityLow", "click SoundOff", "click MusicOff");
        // Play.Do joins its non-empty outputs with newlines, so the prefs listing is flattened to
        // one line here.
        Assert.Equal("music=0 quality=0 sound=0", Play.Do("prefs").Replace("\n", " "));
        Assert.Equal("button_selected", Play.Get<Button>("QualityLow").image.sprite.name);
        Assert.Equal("button", Play.Get<Button>("QualityHigh").image.sprite.name);
        Assert.False(Play.Get<AudioSource>("MainMenu").isPlaying);
        // WebsiteButton must not change panels, so only SettingsBackButton decides where the menu
        // returns.
        Play.Do("click MusicOn", "click WebsiteButton", "click SettingsBackButton");
        Assert.True(Play.Get<AudioSource>("MainMenu").isPlaying);
        Assert.True(Play.Get<CanvasGroup>("LevelsPanel").blocksRaycasts);
        Assert.False(Play.Get<CanvasGroup>("SettingsPanel").blocksRaycasts);
    }

    [Fact]
    public void PurchaseButtonsChangeNothingWhileTheStoreAnswersUnpaid()
    {
        Play.Start(0, "completed=1", "Stars=10");
        Play.Do("click SettingsButton", "click RemoveAdsButton", "click RestorePurchasesButton", "click SettingsBackButton");
        Play.Do("click Level1", "click PlayButton", "click UpgradeV1Button", "click StarPack1", "click DisableAdsButton");
        // GetInt gives 0 for a key that was never saved, so this holds whether no_ads is missing
        // or was written as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("no_ads"));
        Assert.Equal(10, PlayerPrefs.GetInt("Stars"));
    }

    [Fact]
    public void PaidPurchasesSaveNoAdsAndAddThePacksStars()
    {
        Play.Start(0, "Stars=10");
        // Set after Play.Start, because Start resets the store to unpaid.
        Store.paid = true;
        Play.Do("click Level1", "click PlayButton", "click UpgradeV1Button", "click StarPack2", "click DisableAdsButton");
        // 10 saved plus StarPack2 gives 5010, so that pack adds 5000 stars.
        Assert.Equal(5010, PlayerPrefs.GetInt("Stars"));
        Assert.Equal("5010", Play.Text("UpgradeStarsLabel"));
        // Removing the key means only the restore below can set it to 1 again.
        PlayerPrefs.values.Remove("no_ads");
        Play.Do("click UpgradeBackButton", "click VehiclesBackButton", "click SettingsButton", "click RestorePurchasesButton");
        Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
        // Restoring purchases must not grant the star pack a second time.
        Assert.Equal(5010, PlayerPrefs.GetInt("Stars"));
    }

    [Fact]
    public void SecondVehicleIsBoughtWithStarsOrTheNotificationShows()
    {
        // 6999 is one star short of the 7000 price shown on the button.
        Play.Start(0, "completed=5", "Stars=6999");
        Play.Do("click Level6", "click PlayButton", "click Vehicle2Button", "click UpgradeV2Button");
        Assert.Equal("7000", Play.Text("UpgradeV2ButtonLabel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Vehicle4"));
        Assert.Equal(1, PlayerPrefs.GetInt("selected_vehicle"));
        CanvasGroup notice = Play.Find("VehiclesPanel").transform.Find("NoStarsNotificationPanel").GetComponent<CanvasGroup>();
        Assert.True(notice.blocksRaycasts);
        // The notification closes by itself after about 2 s, which this wait covers.
        Play.Do("wait 2.1");
        Assert.False(notice.blocksRaycasts);
        Assert.Equal("hide_panel", notice.GetComponent<Animation>().lastPlayed);

        // Exactly the price, so the purchase below leaves 7000 − 7000 = 0.
        PlayerPrefs.SetInt("Stars", 7000);
        Play.Do("click UpgradeV2Button", "click Vehicle2Button");
        Assert.Equal(0, PlayerPrefs.GetInt("Stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("Vehicle4"));
        Assert.Equal(2, PlayerPrefs.GetInt("selected_vehicle"));
        Assert.Equal("vehicle_pressed4", Play.Get<Button>("Vehicle2Button").image.sprite.name);
    }

    [Fact]
    public void UpgradesAreBoughtInOrderAtTheirPrices()
    {
        Play.Start(0, "Stars=6000");
        // Upgrade2 is refused while Upgrade1 is not bought.
        Play.Do("click Level1", "click PlayButton", "click UpgradeV1Button", "click Upgrade2");
        Assert.True(Play.Find("NoPreviousUpgradeNotificationPanel").GetComponent<CanvasGroup>().blocksRaycasts);
        Play.Do("click Upgrade1", "click Upgrade2", "click Upgrade3");
        // 6000 − 2500 means upgrades 1 and 2 cost 3500 together, and upgrade 3 then fails for lack
        // of stars, giving the flags 1, 1, 0.
        Assert.Equal(2500, PlayerPrefs.GetInt("Stars"));
        Assert.Equal("110", "" + PlayerPrefs.GetInt("Vehicle1Upgrade1") + PlayerPrefs.GetInt("Vehicle1Upgrade2") + PlayerPrefs.GetInt("Vehicle1Upgrade3"));
        Assert.True(Play.Find("UpgradePanel").transform.Find("NoStarsNotificationPanel").GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal("stars2", Play.Find("Upgrade2").transform.Find("CostImage").GetComponent<Image>().sprite.name);
        Play.Do("click UpgradeBackButton");
        Assert.Equal("2500", Play.Text("VehiclesStarsLabel"));
        Assert.Equal("upgrade_marker2", Play.Get<Image>("Vehicle1Upgrade2").sprite.name);
        Assert.Equal("upgrade_marker1", Play.Get<Image>("Vehicle1Upgrade3").sprite.name);
    }

    [Fact]
    public void StartShowsTheGroupsLogoThenLoadsTheLevel()
    {
        // completed=14 unlocks Level12.
        Play.Start(0, "completed=14");
        Play.Do("click Level12", "click PlayButton", "click StartButton");
        Assert.Equal("logo3", Play.Get<Image>("LoadingPanel").sprite.name);
        // The wait command's output reports the loaded scene.
        Assert.Equal("scene 12", Play.Do("wait 2"));
        Assert.NotNull(GameObject.Find("Boat1(Clone)"));
    }

    [Fact]
    public void MenuBackgroundDrifts()
    {
        Play.Start(0);
        Play.Do("wait 5");
        // Compared to two decimal places: the camera should reach z ≈ −9 after 5 s.
        Assert.Equal(1f, GameObject.Find("MenuCamera").transform.position.z + 10, 2);
        Assert.Equal(35f, GameObject.Find("Clouds").transform.position.z, 1);
    }
}
