/*
 * A demo purchase handler that accepts only one test SKU, finishes each result it receives and
 * posts a success message to the demo script.
 */
using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler
{
    private readonly string[] validSkus =
        new string[] { "android.test.purchased" };

    public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
    {
        result.FinishPurchase();
        GoogleMobileAdsDemoScript.OutputMessage =
                "Purchase Succeeded! Credit user here.";
    }

    public bool IsValidPurchase(string sku)
    {
        // Comparison is exact and case-sensitive, and any other SKU returns false.
        foreach (string validSku in this.validSkus)
        {
            if (sku == validSku)
            {
                return true;
            }
        }
        return false;
    }

    public string AndroidPublicKey
    { get { return null; } }
}
