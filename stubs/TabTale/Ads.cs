// Stand-in for the publishing SDK's ads (rewarded video: IRewardedAds and its signals; interstitials: ILocationManager and its signals): nothing shows, results come on the next frames.
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum GameElementType { State }

    // Callers read only the key back.
    public class GameElementData
    {
        public string key { get; private set; }

        public GameElementData(GameElementType type, string key, int count = 0) { this.key = key; }
    }

    public class RequestRewardedAdsSignal : Signal<GameElementData> { }
    public class RewardedAdResultSignal : Signal<bool, GameElementData> { }
    public class RewardedAdReadySignal : Signal<bool> { }
}

// The publishing SDK's own types live in TabTale.Publishing.
namespace TabTale.Publishing
{
    public interface IRewardedAds
    {
        bool IsAdReady();
    }

    // An ad is always ready; a requested one is reported watched two frames later.
    public class RewardedAdsService : IRewardedAds
    {
        RequestRewardedAdsSignal request;

        [Inject] public RewardedAdResultSignal resultSignal { get; set; }

        [Inject] public RewardedAdReadySignal readySignal
        {
            get { return ready; }
            set { ready = value; GameApplication.Soon(() => ready.Dispatch(true)); }
        }
        RewardedAdReadySignal ready;

        [Inject] public RequestRewardedAdsSignal requestSignal
        {
            get { return request; }
            set { request = value; request.AddListener(OnRequest); }
        }

        public bool IsAdReady() { return true; }

        void OnRequest(GameElementData data)
        {
            Debug.Log("RewardedAds: showing a rewarded video for " + data.key);
            GameApplication.Soon(() =>
            {
                Debug.Log("RewardedAds: video watched for " + data.key);
                resultSignal.Dispatch(true, data);
            });
        }
    }

    public enum ApplicationLocation { SceneTransitions, Interstitial }

    public class LocationResult
    {
        public ApplicationLocation location;

        public LocationResult(ApplicationLocation location) { this.location = location; }
    }

    public class LocationClosedSignal : Signal<LocationResult> { }
    public class RequestInterstitialSignal : Signal { }

    public interface ILocationManager
    {
        bool IsReady(ApplicationLocation location);
        void Show(ApplicationLocation location);
    }

    // Every location is ready; showing one displays nothing and reports it closed on the next frames.
    public class LocationManager : ILocationManager
    {
        RequestInterstitialSignal request;

        [Inject] public LocationClosedSignal closedSignal { get; set; }

        [Inject] public RequestInterstitialSignal requestSignal
        {
            get { return request; }
            set { request = value; request.AddListener(OnRequest); }
        }

        public bool IsReady(ApplicationLocation location) { return true; }

        void OnRequest() { Show(ApplicationLocation.Interstitial); }

        public void Show(ApplicationLocation location)
        {
            Debug.Log("Interstitial: " + location + " (nothing shown)");
            GameApplication.Soon(() => closedSignal.Dispatch(new LocationResult(location)));
        }
    }
}
