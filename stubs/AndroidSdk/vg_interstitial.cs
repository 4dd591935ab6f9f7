// Stand-in for the ad plugin's vg_interstitial class: only the app's bundle id, which is a setting here.
using System;

public static class vg_interstitial
{
    // The GAME_BUNDLE_ID environment variable, or a plain default.
    public static string GBundleId = Environment.GetEnvironmentVariable("GAME_BUNDLE_ID") ?? "com.obritra.game";
}
