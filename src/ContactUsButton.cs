/*
 * Clicking opens a mail composer addressed to support, with a body built by GetBodyNew. The body
 * holds a header with purchase tier, platform and language, then an encrypted JSON snapshot of a
 * fresh MyDeviceData. MyDeviceData reads its values from the singletons at construction time.
 */
using UnityEngine;
using Welrinor;
using System;
using Newtonsoft.Json;

public class ContactUsButton : WelrinorButtonInteractable {

    public class MyDeviceData {

        public MyDeviceData() {
            AdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId;
            tier = WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase();
            data = WelrinorSingleton<LocalAnalytics>.Instance.LocalData;
            gameStore = new GameStoreData();
            gameStore.Initialize();
            // When no BillingManager instance exists, purchasedIds and awardedIds stay null.
            if( WelrinorSingleton<BillingManager>.HasInstance ) {
                purchasedIds = BillingManager.Instance.purchasedTransactions;
                awardedIds = BillingManager.Instance.awardedTransactions;
            }
        }

        public long tier { get; private set; }
        public string AdvId { get; private set; }
        public LocalAnalytics.Data data { get; private set; }
        public GameStoreData gameStore { get; private set; }
        public System.Collections.Generic.HashSet<string> purchasedIds { get; private set; }
        public System.Collections.Generic.HashSet<string> awardedIds { get; private set; }

    }

    /// <summary>
    /// Works as the line break because it is the only separator the mail body uses between
    /// sections.
    /// </summary>
    public const string NL = "<br/>";

    protected override void OnClick() {
        // The parent click handling runs before the mail is composed.
        base.OnClick();
        UM_ShareUtility.SendMail("Baby Bubble Bird Feedback ", GetBodyNew(), "support@publisher.example");
    }

    string GetHeader() {
        string currentTier = string.Empty;
        // The tier stays empty at zero or below, giving a header like "[] Android : English",
        // while 5 gives "[5] Android : English".
        if (WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase() > 0)
        {
            currentTier = WelrinorSingleton<LocalAnalytics>.Instance.GetDollarsInAppPurchase().ToString();
        }
        return string.Format("[{0}] {1} : {2}", currentTier, Application.platform, Application.systemLanguage);
    }

    string GetBodyNew() {

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("------------------------------------------");
        sb.Append(GetHeader());
        sb.Append("------------------------------------------");
        // No break is appended between the dashes and the header, so the first line reads dashes,
        // header, dashes.
        sb.Append(NL);

        // we'll send serialized json - and keep 'less' of a blob to support read
        sb.Append(WelrinorCrypter.Encrypt(WelrinorJsonConvert.SerializeObjectIgnoreNull(new MyDeviceData(),Newtonsoft.Json.Formatting.Indented,System.String.Empty), System.String.Empty));
        sb.Append(NL);

        sb.Append("------------------------------------------");

        // just pad a bit for response?
        for(int idx = 0; idx < 25; idx++) {
            // Adds 25 HTML breaks after the closing dashes.
            sb.Append(NL);
        }
        return sb.ToString();
    }

}
