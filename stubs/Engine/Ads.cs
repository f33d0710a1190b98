// Stand-in for the Google Mobile Ads plug-in's in-app purchase API. The billing side answers unpaid:
// nothing here ever completes a purchase; only a test's own call hands a handler a finished one.
namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        string ProductId { get; }
        void FinishPurchase();
    }

    public interface IInAppPurchaseHandler
    {
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);
        bool IsValidPurchase(string sku);
        string AndroidPublicKey { get; }
    }

    /// <summary>A purchase result as the plug-in hands it in; FinishPurchase marks it consumed.</summary>
    public class InAppPurchaseResult : IInAppPurchaseResult
    {
        public InAppPurchaseResult(string productId) { ProductId = productId; }
        public string ProductId { get; private set; }
        public bool IsFinished { get; private set; }
        public void FinishPurchase() { IsFinished = true; }
    }
}

public static class GoogleMobileAdsDemoScript
{
    public static string OutputMessage;
}
