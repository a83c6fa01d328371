/*
 * Tests drive the game with typed commands such as click, wait, hold and drag, then check the
 * printed screen and the console output. They cover the rating flow, sharing, leaderboard reports,
 * the frame-rate overlay, saves that persist between runs, and a few small components. Most tests
 * use the in-process helpers of GameTest. The saves test instead starts the example build twice as
 * a child process pointed at one saves folder, so whatever the second run shows must have come
 * from disk. Run treats a printed line starting with "field:" as the end of each screen.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Objects.FieldObjects.Blocks;
using Assets.Scripts.Utils.SaveSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rate us, share, the leaderboard, the FPS overlay, saves and the small parts.
    /// </summary>
    public class ExtrasTests : GameTest
    {
        [Fact]
        public void FourOrFiveStarsLeadToTheStorePageAndFewerCloseTheRating()
        {
            Assert.Contains("RateInfo: Do you like the game?", Type("click RateUs"));
            Assert.DoesNotContain("RateInfo", Type("click Star3"));

            var screen = Type("click RateUs", "click Star4");
            Assert.Contains("RateInfo: Leave a comment!", screen);
            Assert.Contains("RateInStore", screen);
            Assert.DoesNotContain("Star1", screen);

            Assert.DoesNotContain("RateInfo", Type("click RateInStore"));
            // The address is built from Application.identifier, which the stub fixes to one
            // string.
            Assert.Contains("open url: market://details?id=" + Application.identifier, Output.ToString());
            Assert.Equal(4, SaveHandler.Instance.GetInt("RateUS"));
        }

        [Fact]
        public void ShareSendsAScreenshotAndTheBestScoreToTheShareSheet()
        {
            SaveHandler.Instance.SetInt("MaxScore", 9);
            EndRun();

            Type("click Share", "wait 1.5");

            // The best score set above, 9, must appear in the share text.
            Assert.Contains("share: Jump | 9 мой новый рекорд в игре #JumpJunp", Output.ToString());
            var path = Path.Combine(Application.persistentDataPath, "Screenshot.png");
            // The expected size is read from the screenshot file on disk, so the share line must
            // report exactly the bytes the capture wrote.
            Assert.Contains("share file: Screenshot.png " + new FileInfo(path).Length + " bytes", Output.ToString());
        }

        [Fact]
        public void ScoresReachTheLeaderboardAsTheyAreMadeAndItsButtonShowsIt()
        {
            Type("click Play", "wait 1.5", "hold 0.6", "wait 1.5", "hold 0.8", "wait 1.5");
            var reports = Output.ToString().Split('\n').Where(l => l.StartsWith("leaderboard: YOUR_SCORE_LEADERBOARD_ID score ")).ToList();
            // Two held jumps should give two reports, one per score made, and the second must
            // carry a score of 2.
            Assert.Equal(2, reports.Count);
            Assert.StartsWith("leaderboard: YOUR_SCORE_LEADERBOARD_ID score 2 ", reports[1]);

            Host.Start();
            Type("click Leaderboard");
            Assert.Contains("leaderboard: shown", Output.ToString());
        }

        [Fact]
        public void TheOverlayShowsTheFrameTimeAndRate()
        {
            // The stub fixes deltaTime at 1/30 s, so the overlay must read 33.3 ms and 30 fps. The
            // game itself must set the target rate to 30.
            Assert.Contains("gui: 33.3 ms (30 fps)", Type("wait 2"));
            Assert.Equal(30, Application.targetFrameRate);
        }

        [Fact]
        public void CoinsBestScorePairsAndTheBoxTimerOutliveTheProgram()
        {
            // A fresh folder under the temp path, so the two runs share saves only with each
            // other.
            var saves = Path.Combine(Path.GetTempPath(), "game-saves-" + Guid.NewGuid());
            string first;
            using (var run = new Run(saves))
            {
                // The first jump is charged to clear the first pillar, whose height the screen shows.
                var pillar = run.Type("click Play", "wait 1.5").Split("| pillar ")[1].Split(" h")[1].Split(' ')[0];
                // The hold time grows with the pillar height and is capped at 1. For example, a
                // height of 1.8 gives (1.8 + 1.2) / 6 = 0.5.
                var hold = Math.Min(1, (float.Parse(pillar, CultureInfo.InvariantCulture) + 1.2f) / 6);
                first = run.Type("hold " + hold.ToString(CultureInfo.InvariantCulture), "wait 2.5", "hold 1", "wait 30", "click FreeBox",
                    "wait 3", "click CloseAward", "click PlayAgain", "click Store", "drag 0.25", "click BuyPair", "click SelectAndPlay");
            }
            var best = Last(first, "RecordScore: ");
            // The pair bought in the first run is expected to take 25 of the coins from the last
            // award.
            var coins = int.Parse(Last(first, "AwardCoins: ")) - 25;

            string second;
            using (var run = new Run(saves))
            {
                second = run.Type("click Store", "drag 0.25");
            }

            // The second run only opens the store, so these values must have been read back from
            // the saves folder.
            Assert.Contains("Coins: " + coins + "\n  BestScore: " + best + "\n  NextBoxIn: 59 min", second);
            Assert.Contains("avatars: RobotsFirst(Clone) on Part1, RobotsSecond(Clone) on Part2", second);
            Assert.Contains("PairName: Robots\n  PairIndex: 2", second);
            Assert.Contains("buttons: SelectAndPlay Back", second);
            Directory.Delete(saves, true);
        }

        private static string Last(string output, string prefix)
            => output.Split('\n').Last(l => l.Trim().StartsWith(prefix)).Trim().Substring(prefix.Length);

        /// <summary>The example run as its own program with the given saves folder.</summary>
        private sealed class Run : IDisposable
        {
            private readonly Process m_process;
            private readonly StringBuilder m_output = new StringBuilder();

            public Run(string saves)
            {
                // Starts the example build with dotnet from the test's own output folder. Both
                // standard streams are redirected so commands can be typed and screens read.
                var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                // The stub's persistentDataPath reads this variable, so the child keeps its saves
                // in the given folder.
                start.Environment["UNITY_PERSISTENT_DATA_PATH"] = saves;
                m_process = Process.Start(start);
                // Waits for the first screen so that commands are only typed once the game is
                // ready.
                ReadScreen();
            }

            /// <summary>Types each command and waits for the screen it prints; returns all printed so far.</summary>
            public string Type(params string[] commands)
            {
                foreach (var command in commands)
                {
                    m_process.StandardInput.WriteLine(command);
                    ReadScreen();
                }
                return m_output.ToString();
            }

            private void ReadScreen()
            {
                // Blocks until a "field:" line arrives or the output ends. If the child never
                // prints that line, this waits until the child exits.
                for (var line = m_process.StandardOutput.ReadLine(); line != null; line = m_process.StandardOutput.ReadLine())
                {
                    m_output.Append(line).Append('\n');
                    if (line.StartsWith("field:"))
                    {
                        return;
                    }
                }
            }

            public void Dispose()
            {
                // Quitting and waiting for the exit lets the next Run on the same folder see
                // whatever this run wrote before it closed.
                m_process.StandardInput.WriteLine("quit");
                m_process.WaitForExit();
                m_process.Dispose();
            }
        }

        [Fact]
        public void TheSmallPartsBehaveAsWritten()
        {
            var pillar = Field<BlockController>(Find<Assets.Scripts.Objects.FieldObjects.Block>(), "bottomBlock");
            // TempBlockController is expected to copy its height into the pillar it points at on
            // each update. The short waits let that update run.
            var temp = new GameObject("Temp").AddComponent<TempBlockController>();
            SetField(temp, "blockController", pillar);
            SetField(temp, "height", 3f);
            Type("wait 0.1");
            Assert.Equal(3f, pillar.BlockHeight);
            SetField(temp, "height", 4f);
            Type("wait 0.1");
            Assert.Equal(4f, pillar.BlockHeight);

            int reactions = 0;
            var comparer = new GameObject("Comparer").AddComponent<MComparer>();
            comparer.React.AddListener(() => reactions++);
            // Invoking React calls each added listener once.
            comparer.React.Invoke();
            Assert.Equal(1, reactions);

            var action = ScriptableObject.CreateInstance<MalbersAnimations.Action>();
            action.ID = 7;
            // Action converts implicitly to its ID. Converting a null Action throws
            // NullReferenceException.
            int id = action;
            Assert.Equal(7, id);
            Assert.Throws<NullReferenceException>(() => (int)(MalbersAnimations.Action)null);
        }
    }
}
