/*
 * Plays runs through typed commands and checks the menu, the scoring, the water and how a run
 * ends, then sets up positions and frames by hand to test the rules behind them. Commands such as
 * hold and wait go through the host, while Engine.Frame advances one frame at a time where a test
 * samples a value per frame. Parts are moved directly with their transforms to build landings,
 * collisions and water gaps that real jumps would reach only by chance.
 */
using System.Linq;
using Assets.Scripts.Objects.FieldObjects;
using Assets.Scripts.Objects.FieldObjects.Blocks;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Enums;
using Assets.Scripts.Objects.Water;
using Assets.Scripts.UI;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SaveSystem;
using Assets.Scripts.Utils.TimeSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu and the run typed into the example, then the rules they rest on. With seed 1,
    /// holds of 0.6 and 0.8 seconds land the first two jumps.
    /// </summary>
    public class RunTests : GameTest
    {
        private static PlayerController Players => Find<PlayerController>();

        private static PlayerPart Part(int index) => Players.PlayerParts[index];

        private static float WaterLevel
        {
            get
            {
                // The water's top is its position plus its world height scale, so scaling it
                // raises the level.
                var water = Find<WaterController>().transform;
                return water.position.y + water.lossyScale.y;
            }
        }

        /// <summary>
        /// The ?. skips sources with no clip; First throws if no source plays the named clip.
        /// </summary>
        private static AudioSource Source(string clip) => AudioManager.Instance.GetComponents<AudioSource>().First(s => s.clip?.name == clip);

        [Fact]
        public void TheMenuShowsTheBestScoreAndTheBoxCountdownTurnsTheCameraAndPlaysMusicAndWater()
        {
            SaveHandler.Instance.SetInt("MaxScore", 7);
            // 3725 seconds is one hour, two minutes and five seconds, shown only as 1 h.
            Singleton<TimeSystem>.Instance.TimeSet("BoxTime", 3725);
            Host.Start();

            var screen = Type("wait 1");
            Assert.Contains("BestScore: 7", screen);
            Assert.Contains("NextBoxIn: 1 h", screen);
            Assert.Contains("HelpInfo:", Type("click Help"));
            Assert.DoesNotContain("HelpInfo:", Type("click CloseHelp"));
            // The camera turns about twenty degrees of yaw in one second of menu.
            var yaw = Find<Camera>().transform.eulerAngles.y;
            Type("wait 1");
            Assert.InRange(Find<Camera>().transform.eulerAngles.y - yaw, 19, 21);
            Assert.True(Source("music").isPlaying && Source("music").loop);
            Assert.True(Source("water").isPlaying && Source("water").loop);
        }

        [Fact]
        public void PlayBringsTheGameInAndTheCharacterJumpsInTurnsScoringEachLanding()
        {
            // Ten seconds of waiting on the menu shows no score; only Play starts a run.
            Assert.DoesNotContain("Score:", Type("wait 10", "click Play"));
            var screen = Type("wait 3");
            Assert.Contains("Score: 0", screen);
            Assert.Contains("Hint: Hold to jump", screen);

            Type("hold 0.6");
            Assert.Contains("released at indicator 0.60", Output.ToString());
            Assert.Equal("Sound", Source("voice").outputAudioMixerGroup.name);
            // The turn passes to the other part as soon as a jump is launched, before it lands.
            Assert.Same(Part(1), Players.CurrPlayerPart);
            screen = Type("wait 1.5");
            Assert.Contains("Score: 1", screen);
            Assert.DoesNotContain("Hint:", screen);
            Assert.Contains("leaderboard: YOUR_SCORE_LEADERBOARD_ID score 1", Output.ToString());
            // The first landing leaves six blocks in the scene.
            Assert.Equal(6, Object.FindObjectsOfType<Block>().Length);

            Assert.Contains("Score: 2", Type("hold 0.8", "wait 1.5"));
            Assert.Same(Part(0), Players.CurrPlayerPart);
            Assert.False(Find<GameManager>().IsGameEnd);
        }

        [Fact]
        public void APressWhileThePartInTurnStillFliesStartsItsChargeWhenItLands()
        {
            Type("click Play", "wait 1.5", "hold 0.6");
            // Hands the turn back to Part(0) while it is still in the air from its jump.
            Players.ChangePlayerPart();
            Assert.True(Part(0).IsNowJumping);

            // A press during flight is only recorded; the tap state stays End until the part
            // lands.
            Players.TapStart();
            Assert.True(Part(0).JumpWasPressed);
            Assert.Equal(TapState.End, Field<TapState>(Find<Assets.Scripts.Objects.Players.Abilities.AbilityJump>(), "m_tapState"));
            Type("wait 1.5");

            Assert.False(Part(0).IsNowJumping);
            // On landing the recorded press becomes a started charge, and the height indicator
            // appears.
            Assert.Equal(TapState.Start, Field<TapState>(Find<Assets.Scripts.Objects.Players.Abilities.AbilityJump>(), "m_tapState"));
            Assert.True(Find<HeightIndicatorController>().gameObject.activeSelf);
        }

        [Fact]
        public void APartPassingACoinCollectsIt()
        {
            Type("click Play", "wait 1.5");
            var coinPrefab = Field<GameObject>(Find<TopBlockController>(), "coinPrefab");
            // The coin sits two units above Part(0), in the path of the 0.6-second jump, which
            // reaches it within half a second.
            var coin = Object.Instantiate(coinPrefab, Part(0).transform.position + new Vector3(0, 2, 0), Quaternion.identity);

            var screen = Type("hold 0.6", "wait 0.5");

            Assert.False(coin.activeSelf);
            Assert.Contains("Coins: 1", screen);
            Assert.Equal(1, SaveHandler.Instance.GetInt("Coins"));
            Assert.Equal(1, Find<GameManager>().Coins);
        }

        [Fact]
        public void TheWaterRisesOnceBothPartsHaveJumpedAndDrownsThem()
        {
            Type("click Play", "wait 1.5", "hold 0.6", "wait 1.5");
            // Until both parts have jumped, the water stays at -2.
            Assert.Equal(-2f, WaterLevel, 3);

            // Half a second after the second jump the level is already above -1; ten more seconds
            // drown the parts and end the run.
            Type("hold 0.8", "wait 0.5");
            Assert.True(WaterLevel > -1);
            var screen = Type("wait 10");

            Assert.True(Part(0).GetComponentInChildren<Assets.Scripts.Objects.Players.PlayerParts.DrownTrigger>().IsAlreadyDrowned);
            Assert.True(Find<GameManager>().IsGameEnd);
            Assert.Contains("PlayAgain", screen);
        }

        [Fact]
        public void TheEndOfARunShowsTheScoreAgainstTheBestOrTheNewRecordAndSavesTheBest()
        {
            // A run of score 1 against a best of 5 shows the score and the best, with no record,
            // and leaves the saved best unchanged.
            SaveHandler.Instance.SetInt("MaxScore", 5);
            Host.Start();
            var screen = Type("click Play", "wait 1.5", "hold 0.6", "wait 1.5", "hold 0.1", "wait 1.5");
            Assert.Contains("RunScore: 1", screen);
            Assert.Contains("BestOfAll: 5", screen);
            Assert.DoesNotContain("NEW RECORD", screen);
            Assert.Contains("RowName: YouMax", screen);
            Assert.Contains("buttons: FreeBox PlayAgain", screen);
            Assert.Equal(5, SaveHandler.Instance.GetInt("MaxScore"));
            // The avatar's animator runs at normal speed after the run ends.
            Assert.Equal(1, ((PlayerAvatar)Part(1).Avatar).Animator.speed);

            // Resetting the best to 0 lets the next run's score of 1 become a new record, which is
            // saved.
            SaveHandler.Instance.SetInt("MaxScore", 0);
            screen = Type("click PlayAgain", "click Play", "wait 1.5", "hold 0.6", "wait 1.5", "hold 0.1", "wait 1.5");
            Assert.Contains("NewRecord: NEW RECORD!", screen);
            Assert.Contains("RecordScore: 1", screen);
            Assert.DoesNotContain("RunScore", screen);
            Assert.Equal(1, SaveHandler.Instance.GetInt("MaxScore"));
        }
    
        /// <summary>
        /// Sorted left to right, so index 0 is the first pillar.
        /// </summary>
        private static Block[] Pillars => Object.FindObjectsOfType<Block>().OrderBy(b => b.transform.position.x).ToArray();

        private static bool IsGameEnd => Find<GameManager>().IsGameEnd;

        /// <summary>
        /// Places the part shortBy to the left of the pillar's centre, 0.05 below its top, as a
        /// landing that falls short.
        /// </summary>
        private static void MoveTo(PlayerPart part, Block pillar, float shortBy)
            => part.transform.position = new Vector3(pillar.transform.position.x - shortBy, pillar.CurrHeight - 0.05f, 0);

        [Fact]
        public void ALandingUpToHalfAUnitShortWalksOnAndAnyShorterEndsTheRun()
        {
            Type("click Play", "wait 1.5", "hold 0.6", "wait 1.5");
            var pillars = Pillars;

            // 0.35 short counts as a landing: the part walks on to within 0.1 to 0.21 of the
            // centre and the score goes up.
            MoveTo(Part(0), pillars[1], 0.35f);
            var screen = Type("wait 1");
            Assert.Contains("Score: 2", screen);
            Assert.False(IsGameEnd);
            Assert.InRange(pillars[1].transform.position.x - Part(0).transform.position.x, 0.1f, 0.21f);

            // 0.7 short ends the run and the part drops more than 0.2 below the top.
            MoveTo(Part(0), pillars[2], 0.7f);
            Type("wait 0.5");
            Assert.True(IsGameEnd);
            Assert.True(Part(0).transform.position.y < pillars[2].CurrHeight - 0.2f);
        }

        [Fact]
        public void ATopBlockOrTheOtherPartEndsTheRun()
        {
            Type("click Play", "wait 1.5");
            var pillar = Pillars[0];
            // Putting Part(1) at the first pillar's top block height ends the run within 0.1
            // seconds.
            Part(1).transform.position = new Vector3(pillar.transform.position.x, pillar.TopBlockHeight, 0);
            Type("wait 0.1");
            Assert.True(IsGameEnd);

            Host.Start();
            Type("click Play", "wait 1.5");
            // Part(1) placed 0.2 across and 0.5 up from Part(0) touches it, which also ends the
            // run.
            Part(1).transform.position = Part(0).transform.position + new Vector3(0.2f, 0.5f, 0);
            Assert.Contains("PlayAgain", Type("wait 0.1"));
        }

        [Fact]
        public void HoldingChargesTheJumpUpToItsCapAndAReleaseWithoutChargeLaunchesNothing()
        {
            // A hold of 0 charges nothing: no jump starts and the turn stays with Part(0).
            Type("click Play", "wait 1.5", "hold 0");
            Assert.Same(Part(0), Players.CurrPlayerPart);
            Assert.False(Part(0).IsNowJumping);

            // Holding 2 seconds caps the indicator at 1.00; the peak over 40 frames stays between
            // 6 and 6.3.
            Type("hold 2");
            Assert.Contains("released at indicator 1.00", Output.ToString());
            float top = 0;
            for (int i = 0; i < 40; i++)
            {
                Engine.Frame();
                top = Mathf.Max(top, Part(0).transform.position.y);
            }
            Assert.InRange(top, 6f, 6.3f);
        }

        [Fact]
        public void TheWaterRisesFasterTheFurtherBelowThePartsItIsAndSoundsLouderAsItNears()
        {
            Type("click Play", "wait 1.5", "hold 0.6", "wait 1.5", "hold 0.8", "wait 0.2");
            var water = Find<WaterController>().transform;
            float lowest = Players.PlayerParts.Min(p => p.transform.position.y);
            // Scales the water relative to the lowest part, lets one frame take effect, then
            // returns the rise over the next frame.
            float Rise(float below)
            {
                water.localScale = new Vector3(1, lowest - below + 3, 1);
                Engine.Frame();
                var level = WaterLevel;
                Engine.Frame();
                return WaterLevel - level;
            }

            var far = Rise(5.5f);
            var farVolume = Source("water").volume;
            // Gaps of 5.5 and 7 rise alike, so the rise stops growing once the water is far enough
            // below.
            Assert.Equal(far, Rise(7), 2);
            Assert.True(far > 3 * Rise(1));
            var nearVolume = Source("water").volume;
            Rise(0.1f);

            // (0.2 / 5 + 0.2) * 0.13 = 0.24 * 0.13 = 0.0312, the volume read after the far gap.
            Assert.Equal((0.2f / 5 + 0.2f) * 0.13f, farVolume, 3);
            Assert.InRange(nearVolume, farVolume, 0.13f);
            // At a gap of 0.1 the volume reaches its top of 0.13.
            Assert.Equal(0.13f, Source("water").volume, 3);
        }
    }
}
