/*
 * Shows the time left until the free box under the shared BoxTime key, polling the time system
 * every frame. When the time is up it hides its own object, and since Update then stops running,
 * the panel reappears only when something else activates it.
 */
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.TimeSystem;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public sealed class NextRewardPanel : MonoBehaviour
    {
        private const string BoxTimerKey = "BoxTime";
        private const int TimoutInterval = 5;
        [Header("Links")]
        [SerializeField] private Text waitTimeText;

        private bool m_isReadyToOpen;

        private void Start()
        {
            ShowTimer();
        }


        private void ShowTimer()
        {
            // This is the same key GetFreeBoxButton sets when a box is opened, so both agree on
            // the cooldown.
            var timeLeft = Singleton<TimeSystem>.Instance.TimeLeft(BoxTimerKey);

            if (timeLeft > 0)
            {
                var timeSpan = TimeSpan.FromSeconds(Mathf.Max(0, (float)timeLeft));

                string text;
                // Only the largest nonzero unit is shown: 3725 seconds is 1 h 2 min 5 s and
                // displays as "1 h", while 45 seconds displays as "45 sec".
                if (timeSpan.Hours > 0)
                {
                    text = string.Format("{0} h", timeSpan.Hours);
                }
                else if (timeSpan.Minutes > 0)
                {
                    text = string.Format("{0} min", timeSpan.Minutes);
                }
                else
                {
                    text = string.Format("{0} sec", timeSpan.Seconds);
                }
                waitTimeText.text = text;

                gameObject.SetActive(true);
            }
            else
            {
                m_isReadyToOpen = true;
                gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            ShowTimer();
        }
    }
}
