/*
 * Opens the app's store page, either directly for rating or escaped and passed as the u or text
 * parameter of the Facebook sharer and the Twitter tweet intent.
 */
using UnityEngine;

public class Share : MonoBehaviour {

	public void shareFacebook()
    {
        string url = "http://m.facebook.com/sharer.php?u=" + System.Uri.EscapeUriString("https://play.google.com/store/apps/details?id=dalrovex.spacerancher");
        Application.OpenURL(url);
    }
    public void shareTwitter()
    {
        string url = "https://twitter.com/intent/tweet?text=" + System.Uri.EscapeUriString("https://play.google.com/store/apps/details?id=dalrovex.spacerancher");
        Application.OpenURL(url);
    }

    public void rateUS()
    {
        string url = "https://play.google.com/store/apps/details?id=dalrovex.spacerancher";
        Application.OpenURL(url);
    }
}
