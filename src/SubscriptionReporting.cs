/*
 * Polls once a second until codeless IAP initialization is complete, then fetches the Apple
 * introductory-price dictionary and, two seconds later, walks every purchasable subscription
 * product that has a receipt. Receipts that pass a store-specific shape check get a
 * SubscriptionManager, and from its info the code works out how many whole billing periods have
 * elapsed. The gap between that count and the count kept in PlayerPrefs for the product is sent to
 * Tenjin as that many single-unit Android transactions. The stored count is then updated, so
 * cycles counted in an earlier run are subtracted rather than sent again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class SubscriptionReporting : MonoBehaviour
{
    IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Maps store-specific product ids to introductory price info strings; it is replaced by the
    /// Apple extension's dictionary once IAP is ready and may then be null, which the lookup in
    /// CheckSubscriptionStatus allows for.
    /// </summary>
    Dictionary<string, string> dict = new Dictionary<string, string>();
    // Start is called before the first frame update
    void Start()
    {
        // Invoke by name schedules the first initialization check one second after Start.
        Invoke("CheckForIAPInitialization", 1f);
    }


    void CheckForIAPInitialization()
    {
        if (CodelessIAPStoreListener.initializationComplete)
        {
            OnIAPInitialized();
        }
        else
        {
            // Reschedules itself every second with no retry limit, so polling continues until
            // initialization completes.
            Invoke("CheckForIAPInitialization", 1f);
        }
    }

    public void OnIAPInitialized()
    {
        // Relies on the store listener being initialized, which the poll checks before calling
        // this.
        m_AppleExtensions = CodelessIAPStoreListener.Instance.ExtensionProvider.GetExtension<IAppleExtensions>();
        dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
        // Status checking waits a further two seconds after the extension lookup.
        Invoke("CheckSubscriptionStatus", 2f);
    }

    void CheckSubscriptionStatus()
    {
        // Purchasable subscriptions are gathered first, then only those with a receipt are
        // examined; products of any other type are skipped.
        List<Product> availableSubscriptions = new List<Product>();
        foreach (Product p in CodelessIAPStoreListener.Instance.StoreController.products.all)
        {
            if(p.availableToPurchase && p.definition.type == ProductType.Subscription)
            {
                availableSubscriptions.Add(p);
            }
        }
        foreach (Product product in availableSubscriptions)
        {
            if (product.hasReceipt)
            {
                if (product.receipt != null)
                {
                    // Skips receipts that lack the wrapper fields or, for Google Play, the nested
                    // developer-payload flags checked in
                    // checkIfProductIsAvailableForSubscriptionManager.
                    if (checkIfProductIsAvailableForSubscriptionManager(product.receipt))
                    {
                        // Yields null when the dictionary is null or has no entry for this
                        // store-specific id, so the lookup never throws on a missing key.
                        string introductory_info_dict = dict == null || !dict.ContainsKey(product.definition.storeSpecificId) ? null : dict[product.definition.storeSpecificId];
                        SubscriptionManager subscriptionManager = new SubscriptionManager(product, introductory_info_dict);

                        ObserveSubscriptionStatus(product, subscriptionManager);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts whole billing periods elapsed since purchase after subtracting any free trial,
    /// measured up to now for an active paid subscription, up to expiry if expired, or up to
    /// cancellation if cancelled; any other state leaves cycles at 0.
    /// </summary>
    void ObserveSubscriptionStatus(Product product, SubscriptionManager subscriptionManager)
    {
        SubscriptionInfo info = subscriptionManager.getSubscriptionInfo();
        Debug.LogError(info.getPurchaseDate());
        double subscriptionPeriod = 0;
        double freeTrialPeriod = 0;
        double remainingTime = 0;
        int cycles = 0;
        // The branches are tried in order, so a subscription still in its free trial falls through
        // to the expired and cancelled checks.
        if ((info.isSubscribed() == Result.True) && (info.isFreeTrial() == Result.False))  // is subscribed and not in free trial
        {
            subscriptionPeriod = info.getSubscriptionPeriod().TotalDays;
            freeTrialPeriod = info.getFreeTrialPeriod().TotalDays;
            // Example: bought 65 days ago with a 3-day trial and a 30-day period gives 62 days,
            // which the next line truncates to 2 cycles.
            remainingTime = (DateTime.Now - info.getPurchaseDate()).TotalDays - freeTrialPeriod;
            // The int cast drops a partly elapsed period, so a cycle counts only once it has fully
            // passed.
            cycles = (int)(remainingTime / subscriptionPeriod);
        }
        else if (info.isExpired() == Result.True)   // expired
        {
            subscriptionPeriod = info.getSubscriptionPeriod().TotalDays;
            freeTrialPeriod = info.getFreeTrialPeriod().TotalDays;  // will be 0 if not in free trial
            remainingTime = (info.getExpireDate() - info.getPurchaseDate()).TotalDays - freeTrialPeriod;
            cycles = (int)(remainingTime / subscriptionPeriod);
        }

        else if (info.isCancelled() == Result.True)  // cancelled
        {
            subscriptionPeriod = info.getSubscriptionPeriod().TotalDays;
            freeTrialPeriod = info.getFreeTrialPeriod().TotalDays;  // will be 0 if not in free trial
            remainingTime = (info.getCancelDate() - info.getPurchaseDate()).TotalDays - freeTrialPeriod;
            cycles = (int)(remainingTime / subscriptionPeriod);
        }

        int numberOfCycles = PlayerPrefs.GetInt("reportedCycles_" + product.definition.id, 0);
        // Example: 2 stored and 3 counted sends 1; if fewer are counted than stored, the result is
        // negative and the reporting loop sends nothing.
        int numberOfCyclesToSend = cycles - numberOfCycles;

        ReportSubscriptionToTenjin(product, subscriptionManager, numberOfCyclesToSend);
        // Stored per product id after reporting, including when the report returns early on an
        // undecodable receipt.
        PlayerPrefs.SetInt("reportedCycles_" + product.definition.id, cycles);
    }

    /// <summary>
    /// Decodes the receipt wrapper and then its Payload to get the json receipt and signature, and
    /// sends one Transaction with quantity 1 per cycle.
    /// </summary>
    public void ReportSubscriptionToTenjin(Product product, SubscriptionManager subscriptionManager, int numberOfCycles)
    {

        string localizedPrice = product.metadata.localizedPriceString;
        string localizedCurrencyCode = product.metadata.isoCurrencyCode;
        Dictionary<string, object> storeSpecificMapping = MiniJson.JsonDecode(product.receipt) as Dictionary<string, object>;
        if (storeSpecificMapping == null)
        {
            return;
        }

        string payload = storeSpecificMapping["Payload"] as string;
        string productId = product.definition.id;
        double unitPrice = 0;   //google için 
        // TryParse leaves unitPrice at 0 when the localized string does not parse, for example
        // when it includes a currency symbol.
        double.TryParse(localizedPrice, out unitPrice);

        Dictionary<string, object> storeSpecificPayld = MiniJson.JsonDecode(payload) as Dictionary<string, object>;
        string receipt = storeSpecificPayld["json"] as string;
        string signature = storeSpecificPayld["signature"] as string;

        // Reports always go through the Android path, and a count of zero or below sends nothing.
        for (int i = 0; i < numberOfCycles; i++)
        {
            CompletedAndroidPurchase(productId, localizedCurrencyCode, 1, unitPrice, receipt, signature);
        }
    }

    // reports subscription to Tenjin if subscription is from google
    private static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
    {
        // gets the tenjin sdk current instance
        BaseTenjin instance = Tenjin.getInstance(TenjinController.Instance.APIKEY_GOOGLE);

        // reports the subscription to analytics
        instance.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
    }

    // reports subscription to Tenjin if subscription is from apple
    private static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
    {
        // gets the tenjin sdk current instance
        BaseTenjin instance = Tenjin.getInstance(TenjinController.Instance.APIKEY_IOS);

        // reports the subscription to analytics
        instance.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
    }

    /// <summary>
    /// Decodes the receipt wrapper and requires both Store and Payload. A Google Play payload must
    /// also hold json whose developerPayload decodes to an object with is_free_trial and
    /// has_introductory_price_trial. Apple, Amazon and Mac App Store receipts pass without nested
    /// checks, while any other store or a null payload fails.
    /// </summary>
    private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        // Staging receipts must contain a wrapper
        var receiptWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receiptWrapper.ContainsKey("Store") || !receiptWrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receiptWrapper["Store"];
        var payload = (string)receiptWrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                case GooglePlay.Name:
                    {
                        var payloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payloadWrapper.ContainsKey("json"))
                        {
                            return false;
                        }
                        var originalJsonPayloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payloadWrapper["json"]);
                        if (originalJsonPayloadWrapper == null || !originalJsonPayloadWrapper.ContainsKey("developerPayload"))
                        {
                            return false;
                        }
                        var developerPayloadJSON = (string)originalJsonPayloadWrapper["developerPayload"];
                        var developerPayloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        if (developerPayloadWrapper == null || !developerPayloadWrapper.ContainsKey("is_free_trial") || !developerPayloadWrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            return false;
                        }
                        return true;
                    }
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        return false;
    }


}
