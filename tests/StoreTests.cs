/*
 * Walks through the store by typed clicks and drags, checking the shown pair, its price and
 * buttons, purchases and the selection that later runs use. The scroll snaps to five slots, the
 * four pairs and a last one that isn't for sale. The theory builds a platform by hand, wires a
 * panel's index callback to a list and feeds it mouse swipes frame by frame; the last test calls
 * SwipeSystem directly with set touches and mouse input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Store;
using Assets.Scripts.UI.Store.MovingPlatform;
using Assets.Scripts.Utils.InputSystem;
using Assets.Scripts.Utils.JSON;
using Assets.Scripts.Utils.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The store typed into the example; the swipe platform, with the test as its
    /// caller; then the rules they rest on.
    /// </summary>
    public class StoreTests : GameTest
    {
        private static int Coins => SaveHandler.Instance.GetInt("Coins");

        [Fact]
        public void TheStoreBrowsesThePairsBuysOneSelectsItAndPlaysWithIt()
        {
            SaveHandler.Instance.SetInt("Coins", 300);
            Host.Start();
            var screen = Type("click Store");
            // Pair indexes are shown counting from 1 out of 4.
            Assert.Contains("PairName: Classic\n  PairIndex: 1\n  PairCount: 4", screen);
            Assert.Contains("buttons: SelectAndPlay Back", screen);

            // Five slots sit at 0, 0.25, 0.5, 0.75 and 1; a drag of 0.3 snaps to the nearest,
            // 0.25, the second pair.
            screen = Type("drag 0.3");
            Assert.Contains("PairName: Robots\n  Price: 25\n  PairIndex: 2", screen);
            Assert.Contains("buttons: BuyPair Back", screen);
            Assert.Equal(0.25f, Find<ScrollRect>().horizontalNormalizedPosition);

            screen = Type("click BuyPair");
            // 300 less the price of 25 leaves 275.
            Assert.Equal(275, Coins);
            Assert.Contains("Coins: 275", screen);
            // Robots is index 1 in the saved list, the same index stored as the selection below.
            Assert.True(JSONManager.LoadObjectsData<AvatarsPairData>("Avatars")[1].isAlreadyBought);

            screen = Type("click SelectAndPlay");
            Assert.Contains("buttons: Play ", screen);
            Assert.Equal(1, SaveHandler.Instance.GetInt("SelectedAvatar"));
            Assert.Contains("avatars: RobotsFirst(Clone) on Part1, RobotsSecond(Clone) on Part2", Type("click Play", "wait 1.5"));

            Host.Start();
            // A drag of 1 reaches the last slot, which has no pair to sell.
            Assert.Contains("PairName: COMING SOON", Type("click Store", "drag 1"));
            Assert.Contains("buttons: Play ", Type("click Back"));
        }

        [Fact]
        public void TheStoreScrollSnapsToASlotAndItsIndexStaysWithinBothEnds()
        {
            Type("click Store");
            var scroll = Find<ScrollRect>();

            Assert.Contains("PairName: Robots", Type("drag 0.35"));
            Assert.Equal(0.25f, scroll.horizontalNormalizedPosition);
            // Drags past either end clamp to 0 or 1.
            Assert.Contains("PairName: Classic", Type("drag -2"));
            Assert.Equal(0f, scroll.horizontalNormalizedPosition);
            Assert.Contains("PairName: COMING SOON", Type("drag 3"));
            Assert.Equal(1f, scroll.horizontalNormalizedPosition);
        }

        [Fact]
        public void BuyingWithTooFewCoinsChangesNothing()
        {
            // 24 is one coin below the price of 25.
            SaveHandler.Instance.SetInt("Coins", 24);
            Host.Start();

            var screen = Type("click Store", "drag 0.25", "click BuyPair");

            Assert.Equal(24, Coins);
            Assert.False(JSONManager.LoadObjectsData<AvatarsPairData>("Avatars")[1].isAlreadyBought);
            Assert.Contains("Price: 25", screen);
        }

        [Theory]
        [InlineData(typeof(StoreScrollPanel))]
        [InlineData(typeof(StoreAvatarsPlatform))]
        public void SidewaysSwipesMoveThePlatformAndReportTheIndexWhileUpAndDownDoNot(Type panelType)
        {
            // Reuses the store's private avatar wrapper, so the hand-built platform has avatars to
            // move.
            var store = Field<StoreController>(Find<InterfaceManager>(), "storeController");
            var wrapper = Field<GameObject>(Field<StoreScrollPlatform>(store, "avatarsPlatform"), "_avatarsWrapper");
            var holder = new GameObject("Platform");
            var platform = holder.AddComponent<AvatarsPlatform>();
            // Each slot is two units apart, so one step moves the holder by 2.
            SetField(platform, "offestBetweenObjs", 2f);
            SetField(platform, "speedPerFrame", 0.5f);
            SetField(platform, "tuningSpeed", 6f);
            SetField(platform, "avatarsWrapper", wrapper);
            var panel = holder.AddComponent(panelType);
            SetField(panel, "movingPaltform", platform);
            var reported = new List<int>();
            // Binds the panel's public OnChangeIndex field to the list's Add, so every index it
            // reports is recorded in order.
            SetField(panel, "OnChangeIndex", Delegate.CreateDelegate(panel.GetType().GetField("OnChangeIndex").FieldType, reported, "Add"));
            panelType.GetMethod("Initialize").Invoke(panel, new object[] { Find<AvatarsManager>().AvatarsPair });
            float rest = holder.transform.position.x;

            // An upward swipe reports nothing and leaves the holder where it was.
            Swipe(new Vector2(0, 30));
            Assert.Empty(reported);
            Assert.Equal(rest, holder.transform.position.x, 3);

            // A leftward swipe moves to index 1 and shifts the holder two units left.
            Swipe(new Vector2(-30, 0));
            Assert.Equal(new[] { 1 }, reported);
            Assert.Equal(1, platform.CurrIndex);
            Assert.Equal(rest - 2, holder.transform.position.x, 3);

            Swipe(new Vector2(30, 0));
            Assert.Equal(new[] { 1, 0 }, reported);
            Assert.Equal(rest, holder.transform.position.x, 3);

            // A rightward swipe at index 0 reports nothing and leaves the holder in place, so the
            // first slot is an end.
            Swipe(new Vector2(30, 0));
            Assert.Equal(new[] { 1, 0 }, reported);
            Assert.Equal(rest, holder.transform.position.x, 3);
        }

        /// <summary>Presses the mouse, moves it by the step for four frames, releases, and lets the platform settle.</summary>
        private static void Swipe(Vector2 step)
        {
            // The first frame with the button down records the start point; four frames of 30
            // units each then make a move of 120.
            Input.mousePosition = new Vector3(500, 500, 0);
            Input.SetMouseButton(true);
            Engine.Frame();
            for (int i = 0; i < 4; i++)
            {
                Input.mousePosition += (Vector3)step;
                Engine.Frame();
            }
            Input.SetMouseButton(false);
            // Two further frames let the platform settle on its slot after release.
            Example.Host.Frames(2);
        }

        [Fact]
        public void ASwipeIsTheMoveSinceTheLastFrameOnOneAxisFromTheTouchElseTheMouse()
        {
            IInputSystem swipe = new SwipeSystem();
            Vector2 Touch(TouchPhase phase, float x, float y)
            {
                Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
                swipe.DetectInput();
                return swipe.CurrDirection;
            }

            // Began gives no direction; each later direction is the move since the previous
            // position.
            Assert.Equal(Vector2.zero, Touch(TouchPhase.Began, 0, 0));
            // A move of (-30, 10) is mostly across, so it reads as left.
            Assert.Equal(Vector2.left, Touch(TouchPhase.Moved, -30, 10));
            Assert.Equal(Vector2.up, Touch(TouchPhase.Moved, -30, 50));
            // A move of (30, 30) is equal on both axes and gives no direction.
            Assert.Equal(Vector2.zero, Touch(TouchPhase.Moved, 0, 80));
            Assert.Equal(Vector2.down, Touch(TouchPhase.Moved, 0, 40));
            // Ended at the same spot still reports down, with the last length 40, the size of the
            // previous move.
            Assert.Equal(Vector2.down, Touch(TouchPhase.Ended, 0, 40));
            Assert.Equal(40, swipe.LastVectorLength, 3);

            // With no touches the mouse is used: pressed at 0, then moved 25 right, it reads
            // right; released, it reads nothing.
            Input.touches = new Touch[0];
            Input.mousePosition = Vector3.zero;
            Input.SetMouseButton(true);
            swipe.DetectInput();
            Engine.Frame();
            Input.mousePosition = new Vector3(25, 0, 0);
            swipe.DetectInput();
            Assert.Equal(Vector2.right, swipe.CurrDirection);
            Input.SetMouseButton(false);
            Engine.Frame();
            swipe.DetectInput();
            Assert.Equal(Vector2.zero, swipe.CurrDirection);
        }
    }
}
