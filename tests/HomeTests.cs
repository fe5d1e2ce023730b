/*
 * Drives the home scene through the Play helpers and checks what the player would see: the active
 * scene, the HomeUI animator's triggers, which objects are shown, button labels and sprites, and
 * the engine's event log. Load starts a fresh run, but Go only changes scene, so values written to
 * ZPlayerPrefs before a Go are read back by the reloaded scene. The static helpers read a panel's
 * UI text, the newest trigger and the active sprites of a star row.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class HomeTests
{
    /// <summary>
    /// Tests compare only the last entry, so each check sees the trigger fired by the step just
    /// before it.
    /// </summary>
    static System.Collections.Generic.List<string> Triggers() { return GameObject.Find("HomeUI").GetComponent<Animator>().triggers; }

    [Fact]
    public void PlayOpensLevelSelectAndBackReturnsHomeThenQuits()
    {
        Load("Home");
        Click("BUTTON_Play");
        Assert.Equal("toLevel", Triggers().Last());
        // The first Escape only goes from level select back to home; Quit is set only by the
        // second one.
        Escape();
        Assert.Equal("toHome", Triggers().Last());
        Assert.False(Engine.Quit);
        Escape();
        Assert.True(Engine.Quit);

        // Going Home from the pause menu inside a level opens home on the level-select page, so
        // its last trigger is toLevel and not toHome.
        Load("Level3.1");
        Click("BUTTON_Pause");
        Click("BUTTON_PauseHome");
        Frames(1);
        Assert.Equal("Home", Scene());
        Assert.Equal("toLevel", Triggers().Last());
    }

    [Fact]
    public void LevelSelectOpensUnlockedLevelsAndTurnsPages()
    {
        Load("Home");
        // On a fresh run slot 2 is locked, so tapping it loads no scene at all; slot 1 is open and
        // loads Level1 straight away.
        Click("BUTTON_Slot2");
        Assert.DoesNotContain(Engine.Events, e => e.StartsWith("loaded Level"));
        Click("BUTTON_Slot1");
        Assert.Equal("Level1", Scene());

        // Slots page six at a time: page 1 holds 1 to 6, page 2 holds 7 to 12, and page 3 holds
        // 13, 14 and the two-line Endless label, with slots 4 to 6 hidden.
        Load("Home", unlockAll: true);
        Click("BUTTON_Slot3");
        Assert.True(Shown("SubLevelPanel"));
        Click("BUTTON_Next");
        Assert.Equal("7", Text("BUTTON_Slot1"));
        Click("BUTTON_Next");
        Assert.Equal("13", Text("BUTTON_Slot1"));
        Assert.Equal("14", Text("BUTTON_Slot2"));
        Assert.Equal("End\nless", Text("BUTTON_Slot3"));
        Assert.False(Shown("BUTTON_Slot4"));
        Click("BUTTON_Previous");
        Assert.Equal("7", Text("BUTTON_Slot1"));
        Assert.True(Shown("BUTTON_Slot6"));
    }

    [Fact]
    public void SubLevelPanelShowsStarsHintsAndOpensUnlockedSubLevels()
    {
        Load("Home");
        // Scene LevelN.s saves under the key level(N-1).s, so these keys belong to slot 3. Go then
        // rebuilds home so the values are read.
        ZPlayerPrefs.SetInt("level2Unlock", 1);
        ZPlayerPrefs.SetInt("level2.1Unlock", 1);
        ZPlayerPrefs.SetInt("level2.1Star", 2);
        Go("Home");
        Click("BUTTON_Slot3");
        // level2.1Star = 2 gives row 1 two star sprites and one grey one; sub-levels with no
        // stored stars show all grey.
        Assert.Equal(new[] { "star", "star", "grey" }, Row("Row1"));
        Assert.Equal(new[] { "grey", "grey", "grey" }, Row("Row2"));
        Assert.False(Shown("TEXT_Star"));
        Click("BUTTON_CloseSubLevel");
        Assert.False(Shown("SubLevelPanel"));
        // The flag is set with no scene reload, and slot 4 then opens its panel.
        ZPlayerPrefs.SetInt("level3Unlock", 1);
        Click("BUTTON_Slot4");
        Assert.Equal("LEVEL 4", PanelText("TEXT_Level"));
        Assert.Equal(new[] { "grey", "grey", "grey" }, Row("Row1"));
        Click("BUTTON_CloseSubLevel");
        Click("BUTTON_Slot3");
        Click("BUTTON_SubLevel2");
        // A locked sub-level only logs the error event, and the scene stays Home.
        Assert.Contains("error: Not Unlocked..,", Engine.Events);
        Assert.Equal("Home", Scene());
        Click("BUTTON_SubLevel1");
        Assert.Equal("Level3.1", Scene());

        Load("Home", unlockAll: true);
        Click("BUTTON_Play");
        Click("BUTTON_Next");
        Click("BUTTON_Slot2");
        // Page 2, slot 2 is level 8, whose panel shows the star goal needed to unlock the next
        // level.
        Assert.Equal("Get 4 star to unlock next level", PanelText("TEXT_Star"));
        Click("BUTTON_Back");
        Escape();
        Assert.True(Engine.Quit);
    }

    static string PanelText(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    static string[] Row(string row)
    {
        Transform t = GameObject.Find(row).transform;
        // Inactive children are skipped, so the array lists only the icons that are shown, in
        // child order.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(s => s.gameObject.activeSelf)
            .Select(s => s.GetComponent<UnityEngine.UI.Image>().sprite.name).ToArray();
    }

    [Fact]
    public void SoundToggleSilencesClicksAndLasts()
    {
        Load("Home");
        Click("BUTTON_Sound");
        Assert.Equal("sound_off", Sprite("BUTTON_Sound"));
        // The sound setting survives a scene reload in the same run. The event log is then
        // cleared, so the check sees only the click from the next tap.
        Go("Home");
        Assert.Equal("sound_off", Sprite("BUTTON_Sound"));
        Engine.Events.Clear();
        Click("BUTTON_Play");
        Assert.DoesNotContain("played click", Engine.Events);
    }

    [Fact]
    public void NoAdsPurchaseTurnsAdsOffOnlyWhenPaidAndValid()
    {
        Load("Home");
        Click("BUTTON_NoAds");
        Click("BUTTON_Buy");
        // Until UnityPurchasing.paid is set, a Buy ends in a declined payment and ads stay on.
        Assert.Contains(Engine.Events, e => e.StartsWith("store: payment declined"));
        Assert.True(LevelPass.singleton.ShowAds);
        var forged = new Product(new ProductDefinition("com.example.traingame.noads", ProductType.NonConsumable), "forged");
        // A product passed straight to ProcessPurchase with the receipt "forged" still returns
        // Complete, yet ShowAds stays true.
        Assert.Equal(PurchaseProcessingResult.Complete, Object.FindObjectOfType<InAppManager>().ProcessPurchase(new PurchaseEventArgs(forged)));
        Assert.True(LevelPass.singleton.ShowAds);

        UnityPurchasing.paid = true;
        Click("BUTTON_Buy");
        Assert.False(LevelPass.singleton.ShowAds);
        Go("Level3.1");
        Click("BUTTON_Pause");
        Click("BUTTON_PauseHome");
        // With ads off, going home from the pause menu shows no interstitial.
        Assert.DoesNotContain(Engine.Events, e => e.StartsWith("interstitial shown"));
    }

    [Fact]
    public void RestoreHidesTheRestoreButtonOnAnApplePlatformOnly()
    {
        Load("Home");
        Click("BUTTON_NoAds");
        // The restore button is the third child of PANEL_Offer and starts inactive, so the test
        // turns it on before tapping it.
        GameObject.Find("PANEL_Offer").transform.GetChild(2).gameObject.SetActive(true);
        Click("BUTTON_Restore");
        Assert.True(Shown("BUTTON_Restore"));

        // On the IPhonePlayer runtime platform the same tap hides the restore button.
        Load("Home", setup: () => Application.platform = RuntimePlatform.IPhonePlayer);
        Click("BUTTON_NoAds");
        GameObject.Find("PANEL_Offer").transform.GetChild(2).gameObject.SetActive(true);
        Click("BUTTON_Restore");
        Assert.False(Shown("BUTTON_Restore"));
    }

    [Fact]
    public void SpriteFitterSizesTheSpriteAndCropsTheCamera()
    {
        Load("Home");
        SpriteFitter fitter = GameObject.Find("Background").GetComponent<SpriteFitter>();
        // At load the background scale is 2.8125 by 5, a 9:16 ratio; Resize(true) makes both axes
        // 5, and FitCamera keeps that.
        Assert.Equal(2.8125f, fitter.transform.localScale.x, 4);
        Assert.Equal(5f, fitter.transform.localScale.y, 4);
        fitter.Resize(true);
        Assert.Equal(5f, fitter.transform.localScale.x, 4);
        Assert.Equal(5f, fitter.transform.localScale.y, 4);
        fitter.FitCamera();
        Assert.Equal(5f, fitter.transform.localScale.x, 4);
        Screen.width = 1200;
        Screen.height = 1600;
        fitter.UpdateCrop();
        // At 1200 by 1600 the camera rect is 0.75 wide and centred, so x = (1 − 0.75) / 2 = 0.125,
        // at full height.
        Assert.Equal(new Rect(0.125f, 0, 0.75f, 1), Camera.main.rect);
    }

    [Fact]
    public void ScreenBorderShowsCentredAndTurnedOnlyOnAnIpad()
    {
        Load("Home");
        Assert.False(Shown("ScreenBorder"));
        // Only with this device model is ScreenBorder shown, at the origin and turned 180 degrees.
        Load("Home", setup: () => SystemInfo.deviceModel = "iPad7,5");
        Transform border = GameObject.Find("ScreenBorder").transform;
        Assert.Equal(180f, border.eulerAngles.z);
        Assert.Equal(0f, border.position.x, 4);
        Assert.Equal(0f, border.position.y, 4);
    }

    static double Angle()
    {
        Vector3 p = GameObject.Find("Orbiter").transform.position;
        // Atan2 gives the Orbiter's angle about the world origin in −180 to 180 degrees, so a
        // difference taken across that wrap would not read 45.
        return System.Math.Atan2(p.y, p.x) * 180 / System.Math.PI;
    }

    [Fact]
    public void HomeTrainOrbiterEndlessLabelAndPrivacyPolicy()
    {
        Load("Home");
        Click("BUTTON_PrivacyPolicy");
        Assert.Equal("opened https://example.com/privacy-policy", Engine.Events.Last());
        HomeTrain train = GameObject.Find("HomeTrain").GetComponent<HomeTrain>();
        SpriteRenderer head = GameObject.Find("Head").GetComponent<SpriteRenderer>();
        // Twenty calls are enough to see each head colour; the distinct names are sorted so the
        // comparison does not depend on the order they were drawn in.
        var seen = Enumerable.Range(0, 20).Select(_ => { train.RandomizeTrain(); return head.sprite.name; }).Distinct().OrderBy(s => s);
        Assert.Equal(new[] { "head_blue", "head_green", "head_red" }, seen);

        double before = Angle();
        Seconds(1);
        // One second is 50 frames of 0.02, over which the orbiter turns 45 degrees.
        Assert.Equal(45, Angle() - before, 2);

        // Setting slot 3's label to "15" is rewritten to the one-line "Endless" within a frame.
        GameObject.Find("BUTTON_Slot3").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "15";
        Frames(1);
        Assert.Equal("Endless", Text("BUTTON_Slot3"));
    }
}
