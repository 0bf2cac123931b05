// J20 interstitial ads, J21 remove-ads purchase, J22 rewarded video and J23 store screen, through the Intro
// builder (the menu holds the store); AdsController through the engine directly.
using System;
using System.Collections.Generic;
using System.Reflection;
using AltaDor.Platform;
using ChartboostSDK;
using Host;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Most tests start at Intro and reach the store from the main menu; the AdsController tests build
/// that component alone and call its handlers directly.
/// </summary>
public class StoreAndAdsTests : EngineTest
{
    public StoreAndAdsTests()
    {
        // What a new process would not have: the platform, the IAP manager and its handlers, the video handlers.
        ForgetStatics(typeof(Platform), typeof(PlatformManager), typeof(PlatformIAPManager), typeof(Chartboost));
        StoreVirtualizer.setTeeth(0);
        // A returning player, with lastMenu set, so that start-up is expected to open the main
        // panel.
        PlayerPrefs.SetInt("ReturningPlayer", 1);
        MenuControllerPersistent.instance.lastMenu = "MainMenuPanel";
    }

    /// <summary>The menu's main panel after start-up, with the remove-ads button moved in.</summary>
    static void StartMenu()
    {
        StartGame("Intro");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI Root/Camera/LoadingPanel") == null, 5));
        // 1.5 more seconds let the remove-ads button move in to x 500; once ads are paid for it
        // goes to x 800, as checked below.
        EngineLoop.Run(1.5f);
        Assert.Equal(500f, Game.Find("UI Root/Camera/AdsButton").transform.localPosition.x);
    }

    static AdsController Ads(List<string> ended)
    {
        var ads = new GameObject("Ads").AddComponent<AdsController>();
        // The listener is attached before the first frame, so it is already in place when the
        // component starts.
        ads.OnInstertitialEnded += () => ended.Add("ended");
        EngineLoop.Frame();
        return ads;
    }

    [Fact]
    public void InterstitialEndsAtOnceWithoutAnAdOrWithAdsRemoved()
    {
        var ended = new List<string>();
        AdsController ads = Ads(ended);
        // With no ad loaded, and again after showAds is set to 0, the end event is raised at once.
        ads.ShowInterstitial();
        Assert.Single(ended);
        PlayerPrefs.SetInt("showAds", 0);
        ads.ShowInterstitial();
        Assert.Equal(2, ended.Count);
        // One that nobody listens to ends as quietly.
        new GameObject("Ads2").AddComponent<AdsController>().ShowInterstitial();
    }

    [Fact]
    public void ALoadedInterstitialEndsWhenClosed()
    {
        var ended = new List<string>();
        AdsController ads = Ads(ended);
        // A failed load followed by a load and a show do not end the ad; only the close does.
        ads.onInterstitialFailedToLoad();
        ads.onInterstitialLoaded();
        ads.onInterstitialShown();
        Assert.Empty(ended);
        ads.onInterstitialClosed();
        Assert.Single(ended);
        // A clicked one ends once, at the click.
        ads.onInterstitialShown();
        // A click ends it, and the close that follows adds nothing more.
        ads.onInterstitialClicked();
        ads.onInterstitialClosed();
        Assert.Equal(2, ended.Count);
    }

    [Fact]
    public void RemoveAdsAnswersUnpaidAndAdsStay()
    {
        StartMenu();
        Game.Run("click UI Root/Camera/AdsButton");
        Assert.False(UnityEngine.Object.FindObjectOfType<RemoveAdsStoreController>().LoadingPanel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("showAds"));
        Assert.Equal(500f, Game.Find("UI Root/Camera/AdsButton").transform.localPosition.x);
    }

    [Fact]
    public void APaidRemoveAdsStopsAdsAndHidesTheButton()
    {
        StartMenu();
        // TestPaid is reset in finally, so a failing click cannot leave purchases paid for the
        // tests that follow.
        UnityPurchasing.TestPaid = true;
        try
        {
            Game.Run("click UI Root/Camera/AdsButton");
        }
        finally
        {
            UnityPurchasing.TestPaid = false;
        }
        // One second lets the button move out to its hidden position.
        EngineLoop.Run(1);
        Assert.Equal(0, PlayerPrefs.GetInt("showAds", 1));
        Assert.Equal(800f, Game.Find("UI Root/Camera/AdsButton").transform.localPosition.x);
    }

    [Fact]
    public void NoVideoKeepsItsButtonHiddenAndAShownVideoAddsTeeth()
    {
        StartMenu();
        Game.Run("click UI Root/Camera/TeethCounter");
        Assert.Null(GameObject.Find("UI Root/Camera/Store/Video"));

        // The rewarded-video callback is a private static delegate on Chartboost; it is read
        // through reflection and invoked as though a video had been shown, and with the store open
        // it adds 100 to BISON_DOLAR.
        var shown = (Action<CBLocation>)typeof(Chartboost).GetField("didDisplayRewardedVideo", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        shown(CBLocation.Default);
        Assert.Equal(100, VirtualCurrencyStorage.GetBalance(StoreAssets.BISON_DOLAR));

        // Back in the menu later: only the store on screen rewards the next video.
        Host.Game.Load("Intro");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI Root/Camera/LoadingPanel") == null, 5));
        Game.Run("click UI Root/Camera/TeethCounter");
        // Read again after the reload, so the handler invoked is whichever one is registered at
        // that point.
        shown = (Action<CBLocation>)typeof(Chartboost).GetField("didDisplayRewardedVideo", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        shown(CBLocation.Default);
        Assert.Equal(200, VirtualCurrencyStorage.GetBalance(StoreAssets.BISON_DOLAR));
    }

    [Fact]
    public void StoreTabsSwitchItemsBuyByTheirIdsAndTheTeethLabelFollows()
    {
        StartMenu();
        var cancelled = new List<string>();
        // Collects the item ids of cancelled purchases; the real-money pack is expected to come
        // back cancelled.
        StoreEvents.OnMarketPurchaseCancelled = item => cancelled.Add(item.ItemId);
        // With 260, the first RareGem costs 250 and leaves 10; the second is 250 short and logs an
        // error, leaving the gem count at 1.
        VirtualCurrencyStorage.SetBalance(StoreAssets.BISON_DOLAR, 260);
        Game.Run("click UI Root/Camera/TeethCounter");
        Assert.NotNull(GameObject.Find("UI Root/Camera/Store/RealMoneyPanel"));
        Game.Run("click UI Root/Camera/Store/RealMoneyPanel/TenEuro");
        Assert.Equal(new[] { "ten_euro_pack" }, cancelled);

        Game.Run("click UI Root/Camera/Store/VirtualMoneyTab");
        Assert.Null(GameObject.Find("UI Root/Camera/Store/RealMoneyPanel"));
        Game.Run("click UI Root/Camera/Store/VirtualMoneyPanel/RareGem");
        Game.Run("click UI Root/Camera/Store/VirtualMoneyPanel/RareGem");
        Assert.Equal(10, VirtualCurrencyStorage.GetBalance(StoreAssets.BISON_DOLAR));
        Assert.Equal(1, VirtualCurrencyStorage.GetBalance(StoreAssets.GEM_RARE_PACK));
        Assert.Contains(EngineLoop.Errors, e => e.Contains("short of 250"));

        Game.Run("click UI Root/Camera/Store/VirtualMoneyPanel/MyGems");
        Game.Run("click UI Root/Camera/Store/Gems/Back");
        Assert.NotNull(GameObject.Find("UI Root/Camera/Store/RealMoneyPanel"));
        StoreVirtualizer.setTeeth(75);
        // The counter label is expected to follow a change of teeth made outside the store.
        Assert.Equal("75", Game.Find("UI Root/Camera/TeethCounter/Label").GetComponent<UILabel>().text);
    }
}
