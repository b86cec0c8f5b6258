/*
 * Shared helpers for the app: an ad-timing check against a static last-shown time, a network
 * check, and string storage in the "BookStore" shared preferences, from which the favourites and
 * recent-reading lists are read back as JSON.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace BookStoreUpdate
{
    public static class Common
    {
        public const int AddIntervalMinutes = 5;
        public static DateTime lastAdShownTime;

        public static bool applicableforshowingadd()
        {
            // The default lastAdShownTime makes this true at once; with the 5-minute interval, an
            // ad shown 4 minutes ago gives false and one shown 5 or more minutes ago gives true.
            return DateTime.Now - lastAdShownTime >= TimeSpan.FromMinutes(AddIntervalMinutes);
        }

        public static bool isOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        static ISharedPreferences Preferences => Application.Context.GetSharedPreferences("BookStore", FileCreationMode.Private);

        public static string GetData(string key)
        {
            return Preferences.GetString(key, null);
        }

        public static void SetData(string key, string value)
        {
            Preferences.Edit().PutString(key, value).Apply();
        }

        public static List<SubCategory> GetFovourites()
        {
            // A key never set reads as null, and the "[]" fallback turns that into an empty list.
            return JsonConvert.DeserializeObject<List<SubCategory>>(GetData("FovouritesBooks") ?? "[]");
        }

        public static List<SubCategory> GetRecentReading()
        {
            return JsonConvert.DeserializeObject<List<SubCategory>>(GetData("RecentReading") ?? "[]");
        }
    }
}
