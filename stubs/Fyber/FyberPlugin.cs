// Stand-in of the Fyber ad SDK (FyberPlugin): an offer wall that opens and closes, and a virtual-currency server.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { OFFER_WALL }
    public enum AdStatus { Closed, Error }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }
        internal Ad(AdFormat format) { AdFormat = format; }

        /// <summary>The wall opens and the player closes it.</summary>
        public void Start()
        {
            Engine.Print("Fyber: offer wall opens");
            Engine.Print("Fyber: offer wall closes");
            // In this stub the result comes at once inside Start, always with status Closed and no
            // wall shown. The Fyber SDK reports through AdFinished only after the player closes a
            // wall that was actually displayed.
            FyberCallback.Finished(new AdResult { AdFormat = AdFormat, Status = AdStatus.Closed, Message = "finished" });
        }
    }

    public class AdResult
    {
        public AdFormat AdFormat { get; internal set; }
        public AdStatus Status { get; internal set; }
        public string Message { get; internal set; }
    }

    public class RequestError
    {
        public string Description { get; internal set; }
    }

    public class VirtualCurrencyResponse
    {
        public double DeltaOfCoins { get; internal set; }
    }

    public class VirtualCurrencyErrorResponse { }

    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<AdResult> AdFinished;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void Raise<T>(Action<T> handlers, T arg) { if (handlers != null) handlers(arg); }
        internal static void Available(Ad ad) { Raise(AdAvailable, ad); }
        internal static void Finished(AdResult result) { Raise(AdFinished, result); }
        internal static void Fail(RequestError error) { Raise(RequestFail, error); }
        internal static void Currency(VirtualCurrencyResponse response) { Raise(VirtualCurrencySuccess, response); }
        internal static void CurrencyError(VirtualCurrencyErrorResponse error) { Raise(VirtualCurrencyError, error); }

        /// <summary>Drops every handler and the test delta (GooglePlayGames.StandIn.Reset calls it).</summary>
        internal static void Reset()
        {
            AdAvailable = null; AdNotAvailable = null; RequestFail = null; AdFinished = null;
            VirtualCurrencySuccess = null; VirtualCurrencyError = null;
            VirtualCurrencyRequester.deltaForTest = 0;
        }
    }

    public class OfferWallRequester
    {
        public static OfferWallRequester Create() { return new OfferWallRequester(); }

        /// <summary>An offer wall is available at once, unless there is no internet.</summary>
        public void Request()
        {
            // This stub never raises AdNotAvailable. An offer wall is available whenever the
            // device is reachable, unlike Fyber, which asks its server and can report none.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                FyberCallback.Fail(new RequestError { Description = "No internet connection." });
            else
                FyberCallback.Available(new Ad(AdFormat.OFFER_WALL));
        }
    }

    public class VirtualCurrencyRequester
    {
        /// <summary>The coins the server reports at the next request; 0 unless a test sets it. Reported once, then 0 again.</summary>
        public static double deltaForTest;

        public static VirtualCurrencyRequester Create() { return new VirtualCurrencyRequester(); }

        public void Request()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                FyberCallback.CurrencyError(new VirtualCurrencyErrorResponse());
                return;
            }
            double delta = deltaForTest;
            deltaForTest = 0;
            // No server is asked here. The delta is whatever deltaForTest holds.
            FyberCallback.Currency(new VirtualCurrencyResponse { DeltaOfCoins = delta });
        }
    }
}
