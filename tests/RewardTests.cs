/*
 * Each test drives the example through GameTest's Type and EndRun, reads the screen text it
 * returns, and checks coins, timers and owned pairs through SaveHandler, TimeSystem and
 * JSONManager. Tests that need other starting saves write them first and then call Host.Start
 * again, so the run that follows reads those values. Some tests reach past the screen, reading
 * private fields by reflection or calling button and panel methods directly, to check a rule many
 * times over.
 */
using System.Linq;
using Assets.Scripts.Objects.FieldObjects.Blocks;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ScorePanel.Buttons;
using Assets.Scripts.Utils.JSON;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SaveSystem;
using Assets.Scripts.Utils.SoundSystem;
using Assets.Scripts.Utils.TimeSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The results panel's rewards and play again, then the rules they rest on.
    /// </summary>
    public class RewardTests : GameTest
    {
        /// <summary>
        /// Appends a space so that checks written as " Name " also match the last button on the
        /// line; First throws if the screen has no buttons line.
        /// </summary>
        private static string Buttons(string screen) => screen.Split('\n').First(l => l.StartsWith("buttons:")) + " ";

        private static int Coins => SaveHandler.Instance.GetInt("Coins");

        /// <summary>
        /// A countdown of 3600 seconds on BoxTime keeps the free box from being ready, so the
        /// results panel offers something else in its place.
        /// </summary>
        private static void BoxNotReady() => Singleton<TimeSystem>.Instance.TimeSet("BoxTime", 3600);

        [Fact]
        public void TheFreeBoxCreditsTwentyFiveToFortyNineCoinsAndStartsItsTimerAgain()
        {
            // Fresh saves leave BoxTime unset, so the free box is ready and takes the place of the
            // ad.
            var buttons = Buttons(EndRun());
            Assert.Contains(" FreeBox ", buttons);
            Assert.DoesNotContain("WatchAd", buttons);

            // The wait lets the box animation finish before the award panel is read.
            var screen = Type("click FreeBox", "wait 3");
            Assert.Contains("AwardTitle: FREE BOX", screen);
            Assert.InRange(Coins, 25, 49);
            Assert.Contains("AwardCoins: " + Coins, screen);
            Assert.Contains("Coins: " + Coins, screen);
            Assert.DoesNotContain(" FreeBox ", Buttons(screen));

            screen = Type("click CloseAward");
            Assert.DoesNotContain("AwardTitle", screen);
            Assert.Contains("PlayAgain", screen);
            // The timer starts over at an hour; the ten-second margin covers the time the waits
            // above let pass.
            Assert.InRange(Singleton<TimeSystem>.Instance.TimeLeft("BoxTime"), 3590, 3600);
            // About 3590 seconds left shows as 59 min, so the minutes are rounded down.
            Assert.Contains("NextBoxIn: 59 min", Type("click PlayAgain"));
        }

        [Fact]
        public void TheRandomBoxBuysAPairNotYetOwnedSelectsAndShowsItThenPlaysWithIt()
        {
            // 200 coins covers the price of 120, which the panel shows as -120, leaving 80 after
            // the purchase.
            SaveHandler.Instance.SetInt("Coins", 200);
            Host.Start();
            Assert.Contains(" RandomBox ", Buttons(EndRun()));

            var screen = Type("click RandomBox");
            Assert.Contains("BoxPrice: -120", screen);
            screen = Type("click BuyBox", "wait 2.5");

            Assert.Equal(80, Coins);
            var pairs = JSONManager.LoadObjectsData<AvatarsPairData>("Avatars");
            // Classic counts as owned from the start, so exactly one other pair owned means the
            // box bought one pair.
            var bought = pairs.Single(p => p.isAlreadyBought && p.name != "Classic");
            // The selection is saved as the pair's index in the JSON list.
            Assert.Equal(pairs.IndexOf(bought), SaveHandler.Instance.GetInt("SelectedAvatar"));
            Assert.Contains(bought.name + "First(Clone) on Part1", screen);
            // The new pair's first avatar is listed last, on Part1, as the one shown off.
            Assert.EndsWith(", " + bought.name + "First(Clone)", screen.Split('\n').First(l => l.StartsWith("avatars:")));
            Assert.Contains("PlayWithIt", Buttons(screen));

            screen = Type("click PlayWithIt");
            Assert.Contains("buttons: Play ", screen);
            Assert.Contains("avatars: " + bought.name + "First(Clone) on Part1, " + bought.name + "Second(Clone) on Part2", screen);
        }

        [Fact]
        public void AnAdGrantsEightToFifteenCoinsAtOnce()
        {
            BoxNotReady();
            Host.Start();
            Assert.Contains(" WatchAd ", Buttons(EndRun()));

            var screen = Type("click WatchAd");

            Assert.InRange(Coins, 8, 15);
            Assert.Contains("CoinsEarned: +" + Coins, screen);
            Assert.DoesNotContain("WatchAd", Buttons(screen));

            int coins = Coins;
            // A rewarded video shown and finished outside the results panel credits nothing more,
            // so the coins come from the WatchAd button alone.
            Singleton<AdMob>.Instance.ShowRewarded();
            Singleton<AdMob>.Instance.onRewardedVideoFinished(1, "plain");
            Assert.Equal(coins, Coins);
        }

        [Fact]
        public void TheDoubleAwardAddsTheRunsCoinsOnceMore()
        {
            BoxNotReady();
            Host.Start();
            Type("click Play", "wait 1.5");
            // coinPrefab is private on TopBlockController; the copy sits two units above the first
            // part, where the 0.6-second jump passes through it.
            var coinPrefab = Field<GameObject>(Find<TopBlockController>(), "coinPrefab");
            Object.Instantiate(coinPrefab, Find<PlayerController>().PlayerParts[0].transform.position + new Vector3(0, 2, 0), Quaternion.identity);
            // The 0.1-second hold is the weak jump that ends the run, so the run earns exactly the
            // one coin.
            var screen = Type("hold 0.6", "wait 1.5", "hold 0.1", "wait 1.5");
            Assert.Contains("CoinsEarned: +1", screen);
            Assert.Contains(" DoubleAward ", Buttons(screen));

            screen = Type("click DoubleAward");

            // The run's 1 coin plus the doubled 1 gives 2.
            Assert.Equal(2, Coins);
            Assert.Contains("CoinsEarned: +2", screen);
            Assert.DoesNotContain("DoubleAward", Buttons(screen));
        }

        [Fact]
        public void PlayAgainLoadsTheSceneAnewKeepingOneAudioManagerAndSoundSystemAndTheSaves()
        {
            // Taken before the restart, so the checks below can show the same instances survive
            // the reload.
            var audio = AudioManager.Instance;
            var sound = SoundSystem.Instance;
            SaveHandler.Instance.SetInt("Coins", 42);
            SaveHandler.Instance.SetInt("SelectedAvatar", 2);
            Host.Start();
            // scoreOne plays a run that scores 1, which becomes the best score shown after the
            // reload.
            EndRun(scoreOne: true);
            var oldGame = Find<GameManager>();

            var screen = Type("click PlayAgain");

            // Unity's overloaded == makes a destroyed object equal null, which Assert.Null would
            // not detect.
            Assert.True(oldGame == null);
            Assert.NotNull(Find<GameManager>());
            Assert.Same(audio, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
            Assert.Same(sound, Assert.Single(Object.FindObjectsOfType<SoundSystem>()));
            Assert.Contains("Coins: 42", screen);
            Assert.Contains("BestScore: 1", screen);
            Assert.Contains("avatars: KnightsFirst(Clone) on Part1", screen);
        }

        [Fact]
        public void TheResultsOfferTheReadyFreeBoxAloneElseADoubleAwardAboutSevenTimesInTenOrAnAd()
        {
            // With fresh saves the box is ready, so it is offered alone.
            EndRun();
            var buttons = Find<ButtonsController>();
            Assert.Equal(new[] { "FreeBox" }, Offered(buttons));

            BoxNotReady();
            Host.Start();
            EndRun();
            buttons = Find<ButtonsController>();
            int doubles = 0;
            // Over 300 draws a rate near seven in ten gives about 210; 180 to 240 accepts 60 to 80
            // percent.
            for (int i = 0; i < 300; i++)
            {
                // Deactivate before each Initialize so the buttons from the previous draw don't
                // linger into this one.
                buttons.Deactivate();
                buttons.Initialize(1);
                var offered = Offered(buttons);
                Assert.Single(offered);
                doubles += offered[0] == "DoubleAward" ? 1 : 0;
            }
            Assert.InRange(doubles, 180, 240);
            // With an argument of 0 the ad is offered on every one of 20 tries, never the double
            // award.
            for (int i = 0; i < 20; i++)
            {
                buttons.Deactivate();
                buttons.Initialize(0);
                Assert.Equal(new[] { "WatchAd" }, Offered(buttons));
            }
        }

        /// <summary>
        /// Lists active PanelButtons only, as GetComponentsInChildren skips inactive ones by
        /// default; the random box button is left out because its showing depends on coins, not on
        /// this draw.
        /// </summary>
        private static string[] Offered(ButtonsController buttons)
            => buttons.GetComponentsInChildren<PanelButton>().Where(b => !(b is OpenRandomBoxButton)).Select(b => b.name).ToArray();

        [Fact]
        public void TheRandomBoxNeedsItsPriceAndAPairToBuyAndNeverDrawsAnOwnedPair()
        {
            // 119 is one coin short of the price of 120.
            SaveHandler.Instance.SetInt("Coins", 119);
            Host.Start();
            Assert.DoesNotContain("RandomBox", Buttons(EndRun()));
            var randomBox = Field<OpenRandomBoxButton>(Find<ButtonsController>(), "_openRandomBoxButton");
            // 480 is four prices; Initialize checks again and shows the button.
            SaveHandler.Instance.SetInt("Coins", 480);
            randomBox.Initialize();
            Assert.True(randomBox.gameObject.activeSelf);

            Type("click RandomBox");
            var lootbox = Find<LootboxPanelController>();
            var avatars = Find<AvatarsManager>();
            // Three buys take the three pairs not yet owned, spending 360 and leaving 120.
            for (int i = 0; i < 3; i++)
            {
                lootbox.Buy();
            }
            Assert.Empty(avatars.AvailableAvatarPairs);
            Assert.All(avatars.AvatarsPair, p => Assert.True(p.Data.isAlreadyBought));
            Assert.Equal(120, Coins);

            // With 120 coins the price is met, so the button stays hidden only because no pair is
            // left to draw.
            randomBox.gameObject.SetActive(false);
            randomBox.Initialize();
            Assert.False(randomBox.gameObject.activeSelf);
        }
    }
}
