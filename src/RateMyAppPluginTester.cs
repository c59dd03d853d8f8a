/*
 * Draws a debug IMGUI button that finds the scene's RateMyApp and asks it to show the review
 * popup, labelled with the last status passed to OnRateMyAppButtonResult.
 */
using UnityEngine;

public class RateMyAppPluginTester : MonoBehaviour
{
    private string message = "click to show rate popup";

    public void OnRateMyAppButtonResult(string _message)
    {
        message = _message;
    }

    protected void OnGUI()
    {
        // A null or empty status hides the button.
        if (!string.IsNullOrEmpty(message))
        {
            if (GUI.Button(new Rect(100, 200, 400, 50), "rate my app status: " + message))
            {
                RateMyApp rma = (RateMyApp)FindObjectOfType(typeof(RateMyApp));
                rma.ShowReviewPopup("RateMyAppPluginTester");
            }
        }
    }
}
