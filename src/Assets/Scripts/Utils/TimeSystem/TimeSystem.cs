using System;
using System.Globalization;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SaveSystem;

namespace Assets.Scripts.Utils.TimeSystem
{
    /// <summary>
    /// Named timers on the wall clock, kept in the saves so they run on while the game is closed.
    /// </summary>
    public sealed class TimeSystem : Singleton<TimeSystem>
    {
        /// <summary>
        /// Saves the moment, seconds from now, at which the timer runs out.
        /// </summary>
        public void TimeSet(string key, float seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            SaveHandler.Instance.SetString(key, end.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Seconds until the timer runs out; 0 or less once it has, or when it was never set.
        /// </summary>
        public double TimeLeft(string key)
        {
            if (!long.TryParse(SaveHandler.Instance.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ticks))
            {
                return 0;
            }
            return (new DateTime(ticks, DateTimeKind.Utc) - DateTime.UtcNow).TotalSeconds;
        }
    }
}
