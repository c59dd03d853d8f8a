/*
 * Keeps the app ids for rating, set in the Inspector and split into free and full builds for iOS,
 * Amazon and Google. Also holds a start-count threshold, plus a storage key and store link
 * prefixes as static strings shared by every instance.
 */
using UnityEngine;

public class RateMyApp : MonoBehaviour
{
    public int showRatePopupAfterNStarts = 10;

    public string appIdFreeIos = "YOUR_FREE_IOS_APP_ID";
    public string appIdFullIos = "YOUR_FULL_IOS_APP_ID";

    public string appIdFreeAmazon = "YOUR_FREE_AMAZON_APP_ID";
    public string appIdFullAmazon = "YOUR_FULL_AMAZON_APP_ID";

    public string appIdFreeGoogle = "YOUR_FREE_GOOGLE_APP_ID";
    public string appIdFullGoogle = "YOUR_FULL_GOOGLE_APP_ID";

    private static string key = "RateMyAppStarts";

    private static string urlIosOld = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
	private static string urlIos7 = "itms-apps://itunes.apple.com/app/id";
	private static string urlAmazon = "http://www.amazon.de/gp/aw/cr/";
	private static string urlGoogle = "https://play.google.com/store/apps/details?id=";

    private static string urlIos = string.Empty;

    /// <summary>
    /// The tester passes its own GameObject name here and has OnRateMyAppButtonResult, which takes
    /// a status string.
    /// </summary>
    public void ShowReviewPopup(string _receiverObjectName)
    {
        Application.OpenURL(urlGoogle + appIdFreeGoogle);
        GameObject.Find(_receiverObjectName).SendMessage("OnRateMyAppButtonResult", "review page opened");
    }
}
