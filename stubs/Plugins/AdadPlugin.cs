// Stand-in for the Adad banner ad plugin: only records whether the banner is shown.
using UnityEngine;

public class AdadPlugin {
	public static bool BannerShown;

	public void EnableBannerAds() { BannerShown = true; Debug.Log("Adad: banner shown"); }

	public void DisableBannerAds() { BannerShown = false; Debug.Log("Adad: banner hidden"); }
}
