/*
 * Links the Fyber offer wall to the game's coins. It keeps the latest offer-wall ad the SDK
 * reports, shows it on request, and polls for virtual-currency rewards, crediting positive amounts
 * through DataScript.EarnCoin. Polling starts when the Main scene loads, repeats every 5 seconds,
 * and also runs when any ad finishes. The object survives scene loads.
 */
using UnityEngine;
using FyberPlugin;


public class FyberScript : MonoBehaviour {

    public Ad offerWall = null;

    /// <summary>
    /// Set by each Awake; a later copy replaces it.
    /// </summary>
    public static FyberScript instance = null;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == (int)GameController.Scenes.Main)
        {
            FetchOfferWall();
            // First check after 1 second, then every 5; this line runs each time Main loads.
            InvokeRepeating("CheckForVirtualCurrencyReward", 1.0f, 5.0f);
        }
    }

    /// <summary>
    /// Handlers are added on enable and removed in OnDisable, so a disabled object gets no Fyber
    /// callbacks.
    /// </summary>
    void OnEnable()
    {
        // Listening to rewarded events
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdFinished += OnAdFinished;
        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
    }

    void OnDisable()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdFinished -= OnAdFinished;
        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
    }

    void OnAdAvailable(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.OFFER_WALL:
                // Kept until it is shown or until the SDK reports no offer wall available.
                offerWall = ad;

                Debug.Log("Fyber Offerwall available!");
                break;
            default:
                break;
        }
    }

    void OnAdNotAvailable(AdFormat adFormat)
    {
        switch (adFormat)
        {
            case AdFormat.OFFER_WALL:
                offerWall = null;

                Debug.Log("Fyber Offerwall not available.");
                break;
            default:
                break;

        }
    }

    void OnRequestFail(RequestError error)
    {
        Debug.Log("Fyber Offerwall request failed. " + error.Description);
    }

    void OnAdFinished(AdResult result)
    {
        switch (result.AdFormat)
        {
            case AdFormat.OFFER_WALL:
                Debug.Log("Ofw closed with result: " + result.Status + "and message: " + result.Message);
                break;
            default:
                break;

        }
        // Any finished ad, not only the offer wall, triggers a reward check.
        CheckForVirtualCurrencyReward();
    }

    void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        // Only positive deltas credit coins; EarnCoin adds and saves them, and doubles them while
        // double coins run.
        if (response.DeltaOfCoins > 0)
        {
            DataScript.instance.EarnCoin((int)response.DeltaOfCoins, true);
        }
    }

    void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
	{
        Debug.Log("Error while getting currency.");
    }

	void CheckForVirtualCurrencyReward()
    {
		VirtualCurrencyRequester.Create().Request();
	}

    public void FetchOfferWall()
    {
        Debug.Log("Attempting to fetch Fyber Offer Wall.");
        OfferWallRequester.Create().Request();
    }

    public void ShowOfferWall()
    {
        if (offerWall!=null)
        {
            // The stored ad is used once: it is cleared and a new offer wall is requested right
            // after starting it. Without one, the call only logs.
            offerWall.Start();
            offerWall = null;
            FetchOfferWall();
            Debug.Log("Showing Fyber Offer Wall.");
        }
        else
        {
            Debug.Log("Need to fetch Offer Wall first.");
        }
    }
}
