// Stand-in for Steam's API (Steamworks): an achievement that is set is recorded here for the host to
// show; nothing is sent anywhere.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static List<string> achievements = new List<string>();

        public static bool SetAchievement(string name)
        {
            if (!achievements.Contains(name))
                achievements.Add(name);
            return true;
        }
    }
}
