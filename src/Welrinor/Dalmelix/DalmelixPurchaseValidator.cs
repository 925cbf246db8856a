/*
 * Sends store receipts to the backend for server-side validation and reports the outcome as a
 * DalmelixValidationResult. The Apple and Google entry points build a store-specific request,
 * serialize it and pass it to ValidatePurchase. ValidatePurchase picks the endpoint path by store
 * and starts DalmelixAPI.CallLambda as a coroutine on this component. Each call produces exactly
 * one result: parsed from the body on transport success, or carrying the error text otherwise. The
 * caller's myData is attached to it unchanged.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Welrinor.Dalmelix
{
    namespace API
    {
        public class DalmelixPurchaseValidator : WelrinorSingleton<DalmelixPurchaseValidator>
        {
            const string APPLE_PATH = "purchase/apple";
            const string GOOGLE_PATH = "purchase/google";

            public class DalmelixValidationResult
            {
                public int Status { get; set; }
                public string ErrorMessage { get; set; }
                public ServerData Data { get; set; }
                /// <summary>
                /// Excluded from JSON, so the caller's context is neither sent nor overwritten when
                /// the response body is parsed.
                /// </summary>
                [JsonIgnore]
                public object MyData { get; set; }

                public bool IsSuccess
                {
                    // A transport failure sets ErrorMessage but leaves Status at its default 0.
                    // The ErrorMessage check therefore marks it failed whatever value Success has.
                    get { return string.IsNullOrEmpty(ErrorMessage) && Status == (int)DalmelixServerCodes.Success; }
                }
                public bool IsTest
                {
                    // False when the body had no Data object.
                    get { return Data != null && Data.IsTest; }
                }

                public void FromJson(string json)
                {
                    // Fills this existing instance, so MyData set before the call survives and
                    // fields missing from the JSON keep their defaults.
                    WelrinorJsonConvert.PopulateObject(json, this);
                }

                public string ToJson()
                {
                    return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Newtonsoft.Json.Formatting.Indented);
                }

                public class ServerData
                {
                    public bool IsTest { get; set; }
                }
            }

            public enum STORE
            {
                APPLE,
                GOOGLE
            }
            // =================================================================================================
            public void Initialize()
            {

            }

            // =================================================================================================
            #region Purchase Validation
            // =================================================================================================
            public void ValidatePurchaseApple(string transactionId, string receipt,
                                    string productId, string productName, double amount,
                                    string currency, Action<DalmelixValidationResult> response,
                                    int? level = null, int? maxLevel = null, object myData = null)
            {
                ValidateRequestApple request = new ValidateRequestApple();
                // Set fills the fields both stores share; receipt is the Apple-specific part.
                request.Set(transactionId, productId, productName, amount, currency, level, maxLevel);
                request.receipt = receipt;
                ValidatePurchase(STORE.APPLE, request.ToJson(), response, myData);
            }

            public void ValidatePurchaseGoogle(string transactionId, string purchaseData, string signature,
                                    string productId, string productName, double amount,
                                    string currency, Action<DalmelixValidationResult> response,
                                    int? level = null, int? maxLevel = null, string gpBillingKey = null,
                                    object myData = null)
            {
                ValidateRequestGoogle request = new ValidateRequestGoogle();
                request.Set(transactionId, productId, productName, amount, currency, level, maxLevel);
                request.purchaseData = purchaseData;
                request.signature = signature;
                // Assigned only when a key is given; otherwise the request keeps whatever default
                // ValidateRequestGoogle has.
                if (gpBillingKey != null)
                {
                    request.gpBillingKey = gpBillingKey;
                }
                ValidatePurchase(STORE.GOOGLE, request.ToJson(), response, myData);
            }

            private string GetPath(STORE store)
            {
                if (store == STORE.APPLE)
                    return APPLE_PATH;
                if (store == STORE.GOOGLE)
                    return GOOGLE_PATH;

                // An unknown store logs an error and yields an empty path, which CallLambda
                // appends to its base URL as is.
                WelrinorLog.Error("Unsupported store: " + store);
                return string.Empty;
            }
            public void ValidatePurchase(STORE store, string json, Action<DalmelixValidationResult> response, object myData = null)
            {
                WelrinorLog.Info("Validating Purchase: " + json);

                string path = GetPath(store);
                StartCoroutine(WelrinorSingleton<DalmelixAPI>.Instance.CallLambda(path, json,
                    (bool success, string message) =>
                    {
                        DalmelixValidationResult result = new DalmelixValidationResult();
                        result.MyData = myData;
                        WelrinorLog.Warn("DalmelixPurchaseValidator: Success= " + success + " , message = " + message);

                        if (success)
                        {
                            result.FromJson(message);
                        }
                        else
                        {
                            result.ErrorMessage = message;
                            // Only transport failures and timeouts are reported to analytics here.
                            // A parsed non-success Status is left to the caller through IsSuccess.
                            WelrinorGoogleAnalytics.Client.SendEventHit("PurchaseValidation.ValidatePurchase", path,
                                    message, -1, json, null);
                            WelrinorLog.Warn("DalmelixPurchaseValidator: Failed: " + message);
                        }
                        response(result);
                    }
            ));
            }
            #endregion Purchase Validation
            // =================================================================================================
        }
    }
}
