/*
 * Keeps one ad component alive across scene loads and holds references for two banner views and
 * one interstitial, with a builder for the shared ad request. The only event handlers with a body
 * are the two failure handlers, which request the first and the second banner again.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour 
{
    private BannerView bannerView;
    private BannerView bannerView2;
    private InterstitialAd interstitial;

    void OnDestroy()
    {
    }

    void Awake()
    {
        // Marks this object to survive scene changes, so the banner and interstitial references
        // held here outlive the scene that created the component.
        DontDestroyOnLoad(this);
    }

	// Use this for initialization
	void Start () 
    {
	}

    public void Init()
    {
    }

	// Update is called once per frame
	void Update () 
    {
	}

    public void RequestBanner(bool init = false)
    {

    }

    public void RequestBanner2(bool init = false)
    {

    }

	public void ShowBanner1()
	{
	}

    public void ShowBanner2()
    {

    }

    public void DestroyBanner1()
    {
    }

    public void DestroyBanner2()
    {
    }

    public void DestroyInterstitial()
    {
    }

	public void HideBanner1()
	{
	}

    public void HideBanner2()
    {

    }


    public void HideInterstitial()
    {
    }

    public void RequestInterstitial()
    {
    }
	
	/// <summary>
	/// Builds a fresh request on each call: the running device's unique identifier is registered as
	/// a test device, so ads returned to it are test ads. Four fixed keywords are attached, gender
	/// is left unknown, the request is not tagged as child-directed, and an extra keyed color_bg is
	/// passed.
	/// </summary>
	AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                .AddTestDevice(SystemInfo.deviceUniqueIdentifier)
                .AddKeyword("game")
                .AddKeyword("action")
                .AddKeyword("demong")
                .AddKeyword("hunter")
                .SetGender(Gender.Unknown)
                .TagForChildDirectedTreatment(false)
                .AddExtra("color_bg", "9B30FF")
                .Build();
	}

    public void ShowInterstitial()
    {			
    }
	
    public void HandleAdLoaded (object sender, System.EventArgs args)
    {
    }

    public void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
    {
        // Each failed load of the first banner calls RequestBanner again at once with init set to
        // true, with no wait in between.
        RequestBanner(true);
    }

	public void HandleAdOpened (object sender, System.EventArgs args)
    {
	}

	void HandleAdClosing (object sender, System.EventArgs args)
    {
	}

	public void HandleAdClosed (object sender, System.EventArgs args)
    {
	}

	public void HandleAdLeftApplication (object sender, System.EventArgs args)
    {
	}


    public void HandleAdLoaded2(object sender, System.EventArgs args)
    {
    }

    public void HandleAdFailedToLoad2(object sender, AdFailedToLoadEventArgs args)
    {
        // Mirrors the first banner's failure handler for the second banner, calling RequestBanner2
        // with init set to true.
        RequestBanner2(true);
    }

    public void HandleAdOpened2(object sender, System.EventArgs args)
    {
    }

    void HandleAdClosing2(object sender, System.EventArgs args)
    {
    }

    public void HandleAdClosed2(object sender, System.EventArgs args)
    {
    }

    public void HandleAdLeftApplication2(object sender, System.EventArgs args)
    {
    }


    public void HandleInterstitialLoaded (object sender, System.EventArgs args)
    {
    }

    public void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleInterstitialOpened (object sender, System.EventArgs args)
    {
    }

    void HandleInterstitialClosing (object sender, System.EventArgs args)
    {
    }

    public void HandleInterstitialClosed (object sender, System.EventArgs args)
    {
    }

    public void HandleInterstitialLeftApplication (object sender, System.EventArgs args)
    {
    }
    
    
}
