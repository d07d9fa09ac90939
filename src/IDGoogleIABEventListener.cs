/*
 * Turns Google Play billing results from the Prime31 plugin into the full-version unlock. Handlers
 * on GoogleIABManager are added in OnEnable and removed in OnDisable, and Awake fills AndroidSKUS.
 * When billing support is reported, restorePurchases queries the inventory for those SKUs. Each
 * owned purchase returned, and each new successful purchase, runs purchaseAndroidProduct. That
 * sets GameSettings.fullVersion, turns off ads, raises noAdsPurchasedEvent and, if the player
 * pressed buy in the menu, reloads the menu through the Loading scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class IDGoogleIABEventListener : TSingleton<IDGoogleIABEventListener>
{
    /// <summary>
    /// Written only by the two billing-support handlers; restorePurchases called before support is
    /// reported shows a toast and returns false.
    /// </summary>
    public static bool billingSupported = false;
    public static event Action noAdsPurchasedEvent;
    public static string[] AndroidSKUS;

    /// <summary>
    /// Pairing these additions with the removals in OnDisable means a disabled listener gets no
    /// callbacks and re-enabling does not double-subscribe.
    /// </summary>
    void OnEnable()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }


    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    protected override void Awake()
    {
        base.Awake();

        AndroidSKUS = new string[]
        {
            "pl.lorlarix.canknockdown3full"
        };
    }
        
    /// <summary>
    /// Can run several times in a row, once per restored purchase plus on a new purchase; each step
    /// only sets flags, except the menu reload, which is guarded below.
    /// </summary>
    private void purchaseAndroidProduct()
    {

        GameSettings.fullVersion = true; // zaktywuj full version

        if (ReklamyManaga.instance)  // wyłącz reklamy
        {
            ReklamyManaga.instance.DisableAds();
        }

        if (noAdsPurchasedEvent != null) 
        {
            noAdsPurchasedEvent();
        }
        
        // buyPressed is cleared before loading, so later calls in the same restore do not reload
        // again; Loading.loadLevel is set to the menu scene before the Loading scene opens.
        if (MenuManager.instance && MenuManager.buyPressed) // wczytaj od nowa menu jezeli kupił
        {
            MenuManager.buyPressed = false;

            MenuManager.instance.EnableInput(false);

            GameSettings.instance.selectedWorld = 0;
            PlayerPrefs.SetInt("TitleScreen", 1);

            Loading.loadLevel = GameSettings.menuSceneName;
            Application.LoadLevel("Loading");
        }
    }


    #region Event Listeners

    void billingSupportedEvent()
    {
        // Querying at once unlocks items bought earlier as soon as billing is available.
        billingSupported = true;

        // z kupnionych itemów wyłącz reklamy
        restorePurchases();
    }

    void billingNotSupportedEvent( string error )
    {
        billingSupported = false;
    }

    public bool restorePurchases()
    {
        if (billingSupported)
        {
            GoogleIAB.queryInventory(AndroidSKUS);
        }
        else
        {
            EtceteraAndroid.showToast("Billing not supported!", false);
        }
        // Tells the caller whether the inventory query was actually sent.
        return billingSupported;
    }

    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
        // Every returned purchase triggers the unlock whatever its productId; an empty list leaves
        // the full-version flag untouched.
        foreach (GooglePurchase p in purchases) 
        { 
            purchaseAndroidProduct();
        }

    }

    void queryInventoryFailedEvent( string error )
    {
    }

    void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
    {
    }


    void purchaseSucceededEvent( GooglePurchase purchase )
    {
        // jest to, więc kupiłem produkt
        purchaseAndroidProduct();


        // Stores 1 under the purchased productId after the unlock has run.
        PlayerPrefs.SetInt(purchase.productId, 1); // zapisz że kupiłem dany item (je należy później z tego skorzystać aby odnowić rzeczy)
    }


    void purchaseFailedEvent( string error, int response )
    {
        // Only the already-owned error shows a toast pointing to restore; other failures are
        // silent.
        if( error.Contains( "Item Already Owned" ) )
        {
            EtceteraAndroid.showToast( "Item already owned. Try to restore transactions.", true );
        }
    }


    void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
    }


    void consumePurchaseFailedEvent( string error )
    {
    }

    #endregion

    /// <summary>
    /// Calls to Log are removed at compile time unless ENABLE_LOGS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    private void Log(string text)
    {
    }
}
