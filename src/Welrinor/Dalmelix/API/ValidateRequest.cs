/*
 * Builds the JSON body that describes a store purchase for receipt validation. The base class
 * holds the purchase fields common to every store. Set fills them from the caller, the current UTC
 * offset and the identifier and API singletons. The Apple and Google subclasses add receipt data
 * and read a device identifier from the singletons when their full constructor runs. ToJson first
 * turns empty strings into null, so that serializing with NullValueHandling.Ignore leaves those
 * fields out instead of sending blank values.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Welrinor.Dalmelix.API
{
    public class ValidateRequest
    {
        /// <summary>
        /// Leaves every field at its default, so Set can fill the request in afterwards.
        /// </summary>
        public ValidateRequest ()
        {
        }

        /// <summary>
        /// advertiserId lands in advId and maxValidDays in maxDays. store, origAdvId and identifier
        /// are not set here and stay null unless assigned later.
        /// </summary>
        public ValidateRequest (string transactionId, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string dalmelixUserId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null)
        {
            this.transactionId = transactionId;
            this.productId = productId;
            this.productName = productName;
            this.amount = amount;
            this.currency = currency;
            this.advId = advertiserId;
            this.gameId = gameId;
            this.dalmelixUserId = dalmelixUserId;
            this.offset = offset;
            this.maxDays = maxValidDays;
            this.level = level;
            this.maxLevel = maxLevel;
        }

        /// <summary>
        /// Nothing in this file assigns store, so ToJson leaves it out unless a caller sets it.
        /// </summary>
        public string store { get; set; }
        public string gameId { get; set; }
        public string transactionId { get; set; }
        public string productId { get; set; }
        public string productName { get; set; }
        public double amount { get; set; }
        public string currency { get; set; }
        public string advId { get; set; }
        public string origAdvId { get; set; }
        public string identifier { get; set; }
        public string dalmelixUserId { get; set; }
        /// <summary>
        /// Hours from UTC, fractional where needed. For example, UTC+5:30 gives 5.5, and zones west
        /// of UTC are negative.
        /// </summary>
        public double? offset { get; set; }
        public int? maxDays { get; set; }
        public int? level { get; set;  }
        public int? maxLevel { get; set;  }

        /// <summary>
        /// Only string fields are normalized here. amount is a plain double, so a value of 0 is
        /// still serialized, while the nullable numbers are dropped only when they are null.
        /// </summary>
        void Clean ()
        {
            if (string.IsNullOrEmpty (store))
                store = null;
            if (string.IsNullOrEmpty (gameId))
                gameId = null;
            if (string.IsNullOrEmpty (transactionId))
                transactionId = null;
            if (string.IsNullOrEmpty (productId))
                productId = null;
            if (string.IsNullOrEmpty (productName))
                productName = null;
            if (string.IsNullOrEmpty (currency))
                currency = null;
            if (string.IsNullOrEmpty (advId))
                advId = null;
            if (string.IsNullOrEmpty (origAdvId))
                origAdvId = null;
            if (string.IsNullOrEmpty (identifier))
                identifier = null;
            if (string.IsNullOrEmpty (dalmelixUserId))
                dalmelixUserId = null;
        }

        public string ToJson ()
        {
            // This changes the instance itself: empty strings stay null after the call, not just
            // in the output.
            Clean ();
            // Property names are written exactly as declared, in lowercase camel form, because no
            // naming settings are passed.
            return JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public void Set (string transactionId, string productId, string productName, double amount, string currency, int? level = null, int? maxLevel = null)
        {
            // If the time zone lookup throws, the exception is logged and the request is still
            // built with an offset of 0.
            double offset = 0;
            try {
                offset = System.TimeZone.CurrentTimeZone.GetUtcOffset (System.DateTime.UtcNow).TotalHours;
            } catch (System.Exception e) {
                WelrinorLog.Exception (e, null);
            }

            this.transactionId = transactionId;
            this.productId = productId;
            this.productName = productName;
            this.amount = amount;
            this.currency = currency;
            this.level = level;
            this.maxLevel = maxLevel;
            
            // advId takes WelrinorAdvertiserId and origAdvId takes AdvertiserId, so the two fields
            // may carry different identifiers.
            advId = WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId;
            origAdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AdvertiserId;
            identifier = WelrinorSingleton<WelrinorIdentifiers>.Instance.GetIdentifier ();
            gameId = WelrinorSingleton<DalmelixAPI>.Instance.DalmelixGameId;
            this.offset = offset;
            // Set always sets maxDays to 1, replacing any value passed to the constructor earlier.
            maxDays = 1;
        }
    }

    public class ValidateRequestApple : ValidateRequest
    {
        public ValidateRequestApple ()
        {
        }

        public ValidateRequestApple (string transactionId, string receipt, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string userId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null)
        : base(transactionId, productId, productName, amount, currency, advertiserId, gameId, userId, offset, maxValidDays, level, maxLevel)
        {
            this.receipt = receipt;
            // The vendor id comes from the singleton rather than a parameter, so the parameterless
            // constructor leaves it null.
            this.iosVendorId = WelrinorSingleton<WelrinorIdentifiers>.Instance.IosVendorId;
        }

        public string receipt { get; set; }

        public string iosVendorId { get; set; }
    }

    public class ValidateRequestGoogle : ValidateRequest
    {
        public ValidateRequestGoogle ()
        {
        }

        public ValidateRequestGoogle (string transactionId, string purchaseData, string signature, string productId, string productName, double amount, string currency, string advertiserId, string gameId, string gpBillingKey = null, string userId = null, double? offset = null, int? maxValidDays = null, int? level = null, int? maxLevel = null)
        : base(transactionId, productId, productName, amount, currency, advertiserId, gameId, userId, offset, maxValidDays, level, maxLevel)
        {
            // gpBillingKey is optional. If it is null or empty, it is left out of the JSON, and
            // androidId is read from the singleton.
            this.purchaseData = purchaseData;
            this.signature = signature;
            this.gpBillingKey = gpBillingKey;
            this.androidId = WelrinorSingleton<WelrinorIdentifiers>.Instance.AndroidId;
        }

        public string purchaseData { get; set; }

        public string signature { get; set; }

        public string gpBillingKey { get; set; }

        public string androidId { get; set; }
    }
}
