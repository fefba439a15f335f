// Stand-in for the Appodeal ads SDK: Appodeal, which loads, shows and hides ads and reports to the game's listeners.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api {

    /// <summary>
    /// An ad type loads only once initialized, either by cache() or at once while auto-cache is on
    /// for it (on by default, as in the real SDK). Showing a loaded interstitial or rewarded video
    /// reports shown, (finished,) closed and unloads it; auto-cache then loads it again. Banners
    /// stay loaded; the top and bottom banner are shown and hidden apart. No reward is set up for
    /// rewarded videos, so they finish with amount 0 and an empty name.
    /// </summary>
    public class Appodeal {

        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int BANNER_TOP = 8;
        public const int REWARDED_VIDEO = 16;

        private static int s_initialized;
        private static int s_autoCache = INTERSTITIAL | BANNER | REWARDED_VIDEO;
        private static int s_loaded;
        private static int s_bannersShown;
        private static IInterstitialAdListener s_interstitialListener;
        private static IRewardedVideoAdListener s_rewardedVideoListener;

        public static void initialize(string appKey, int adTypes) {
            s_initialized |= adTypes;
            cache(adTypes & s_autoCache);
        }

        public static void disableNetwork(string network) {
            // The stand-in has no networks to choose from.
        }

        public static void disableLocationPermissionCheck() {
            // The stand-in asks for no permission.
        }

        public static void setAutoCache(int adTypes, bool autoCache) {
            s_autoCache = autoCache ? (s_autoCache | adTypes) : (s_autoCache & ~adTypes);
            if (autoCache) {
                cache(adTypes & s_initialized);
            }
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) {
            s_interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) {
            s_rewardedVideoListener = listener;
        }

        public static void cache(int adTypes) {
            foreach (int type in new int[] { INTERSTITIAL, BANNER, REWARDED_VIDEO }) {
                if ((adTypes & type) == 0) {
                    continue;
                }
                bool loaded = (s_initialized & type) != 0;
                if (loaded) {
                    s_loaded |= type;
                }
                if (type == INTERSTITIAL && s_interstitialListener != null) {
                    if (loaded) s_interstitialListener.onInterstitialLoaded(); else s_interstitialListener.onInterstitialFailedToLoad();
                }
                if (type == REWARDED_VIDEO && s_rewardedVideoListener != null) {
                    if (loaded) s_rewardedVideoListener.onRewardedVideoLoaded(); else s_rewardedVideoListener.onRewardedVideoFailedToLoad();
                }
            }
        }

        public static bool isLoaded(int adTypes) {
            return (s_loaded & LoadType(adTypes)) != 0;
        }

        public static bool show(int adTypes) {
            if (!isLoaded(adTypes)) {
                return false;
            }
            if (adTypes == INTERSTITIAL) {
                s_loaded &= ~INTERSTITIAL;
                Console.WriteLine("[ad] interstitial shown");
                if (s_interstitialListener != null) {
                    s_interstitialListener.onInterstitialShown();
                    s_interstitialListener.onInterstitialClosed();
                }
            }
            else if (adTypes == REWARDED_VIDEO) {
                s_loaded &= ~REWARDED_VIDEO;
                Console.WriteLine("[ad] rewarded video shown");
                if (s_rewardedVideoListener != null) {
                    s_rewardedVideoListener.onRewardedVideoShown();
                    s_rewardedVideoListener.onRewardedVideoFinished(0, string.Empty);
                    s_rewardedVideoListener.onRewardedVideoClosed();
                }
            }
            else if (adTypes == BANNER_TOP || adTypes == BANNER_BOTTOM) {
                if ((s_bannersShown & adTypes) == 0) {
                    s_bannersShown |= adTypes;
                    Console.WriteLine("[ad] banner " + BannerName(adTypes) + " shown");
                }
                return true;
            }
            else {
                return false;
            }
            cache(adTypes & s_autoCache & ~s_loaded);
            return true;
        }

        public static void hide(int adTypes) {
            foreach (int banner in new int[] { BANNER_TOP, BANNER_BOTTOM }) {
                if ((adTypes & banner) != 0 && (s_bannersShown & banner) != 0) {
                    s_bannersShown &= ~banner;
                    Console.WriteLine("[ad] banner " + BannerName(banner) + " hidden");
                }
            }
        }

        // Banner positions load as the banner type.
        private static int LoadType(int adTypes) {
            return (adTypes & (BANNER_TOP | BANNER_BOTTOM)) != 0 ? (adTypes & ~(BANNER_TOP | BANNER_BOTTOM)) | BANNER : adTypes;
        }

        private static string BannerName(int banner) {
            return banner == BANNER_TOP ? "top" : "bottom";
        }
    }
}
