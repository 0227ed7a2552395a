// Stand-in for the publishing SDK's billing (TabTale.IBillingService, BillerInitDoneSignal, BillerErrors, IAPConfigModel): nothing is owned.
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum BillerErrors { NoError }

    public class BillerInitDoneSignal : Signal<BillerErrors> { }

    public interface IBillingService
    {
        bool IsInitialised { get; }
        bool IsPurchased(string iapId);
    }

    // Answers unpaid for every product. Only a test's own MarkPurchasedForTest call makes one owned.
    public class BillingService : IBillingService
    {
        static readonly HashSet<string> purchasedForTest = new HashSet<string>();

        static BillingService() { EngineLoop.Resetting += ClearForTest; }

        public static void MarkPurchasedForTest(string productId) { purchasedForTest.Add(productId); }

        public static void ClearForTest() { purchasedForTest.Clear(); }

        BillerInitDoneSignal initDone;

        [Inject] public BillerInitDoneSignal initDoneSignal
        {
            get { return initDone; }
            set { initDone = value; GameApplication.Soon(() => initDone.Dispatch(BillerErrors.NoError)); }
        }

        public bool IsInitialised { get { return true; } }

        public bool IsPurchased(string iapId) { return iapId != null && purchasedForTest.Contains(iapId); }
    }

    // No store configuration here: the store id is the bundle id.
    public class IAPConfigModel
    {
        public string GetIAPId(string bundleId) { return bundleId; }
    }
}
