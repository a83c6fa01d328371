/*
 * Checks four utility behaviours against the game set up by GameTest: JSON save/load with a
 * bundled fallback, named wall-clock timers in TimeSystem, and BlockPool's prefab-indexed reuse.
 * Each fact writes through the real save and timer APIs, so later steps in one test depend on
 * earlier writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.FieldObjects;
using Assets.Scripts.Objects.FieldObjects.Managers;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.Utils.JSON;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.TimeSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UtilsTests : GameTest
    {
        [Fact]
        public void TheLongerOfTheSavedAndTheBundledListWinsAndTheSaveOnATie()
        {
            // The bundled "Avatars" data holds four pairs, and only "Classic" starts bought.
            var bundled = JSONManager.LoadObjectsData<AvatarsPairData>("Avatars");
            Assert.Equal(new[] { "Classic", "Robots", "Knights", "Aliens" }, bundled.Select(p => p.name));
            Assert.Equal(new[] { true, false, false, false }, bundled.Select(p => p.isAlreadyBought));

            // Saving a four-item list ties the bundled length, so the load reads the save and sees
            // the change.
            bundled[1].isAlreadyBought = true;
            JSONManager.SaveObjectsData("Avatars", bundled);
            Assert.True(JSONManager.LoadObjectsData<AvatarsPairData>("Avatars")[1].isAlreadyBought);

            // A two-item save is shorter than the four bundled items, so the bundled list is
            // loaded and index 1 is unbought again.
            JSONManager.SaveObjectsData("Avatars", bundled.Take(2).ToList());
            var loaded = JSONManager.LoadObjectsData<AvatarsPairData>("Avatars");
            Assert.Equal(4, loaded.Count);
            Assert.False(loaded[1].isAlreadyBought);
        }

        [Fact]
        public void OneObjectComesFromTheSaveElseFromTheBundledFileElseNowhere()
        {
            // Before any save of this object, the load falls back to the bundled file's four
            // items.
            Assert.Equal(4, JSONManager.LoadObjectData<LoadedData<AvatarsPairData>>("Avatars").items.Count);

            JSONManager.SaveObjectData("Avatars", new LoadedData<AvatarsPairData> { items = new List<AvatarsPairData> { new AvatarsPairData() } });
            Assert.Single(JSONManager.LoadObjectData<LoadedData<AvatarsPairData>>("Avatars").items);

            // A name with neither a save nor a bundled file makes the load throw.
            Assert.Throws<Exception>(() => JSONManager.LoadObjectData<LoadedData<AvatarsPairData>>("Missing"));
        }

        [Fact]
        public void TheBoxTimerRunsOnTheWallClockAndIsReadyWhenNeverSet()
        {
            var timer = Singleton<TimeSystem>.Instance;
            // A key that was never set reads as zero or less, meaning ready.
            Assert.True(timer.TimeLeft("BoxTime") <= 0);

            timer.TimeSet("BoxTime", 3600);
            // The range allows up to ten seconds to pass on the wall clock between set and read.
            Assert.InRange(timer.TimeLeft("BoxTime"), 3590, 3600);

            // A negative duration leaves the timer already expired.
            timer.TimeSet("BoxTime", -1);
            Assert.True(timer.TimeLeft("BoxTime") <= 0);
        }

        [Fact]
        public void ThePoolMarksEachCopyWithItsPrefabAndReusesWhatComesBack()
        {
            var prefab = Field<List<GameObject>>(Find<FieldManager>(), "_fieldBlockPrefabs")[0];
            var pool = new GameObject("Pool").AddComponent<BlockPool>();
            // Two copies of each of two prefabs give Index values 0, 0, 1, 1; Index is the
            // prefab's position in the list, and all copies start inactive.
            pool.GeneratePool(2, new List<GameObject> { prefab, prefab });
            var copies = pool.GetComponentsInChildren<Block>(true);
            Assert.Equal(new[] { 0, 0, 1, 1 }, copies.Select(b => b.Index).OrderBy(i => i));
            Assert.All(copies, b => Assert.False(b.gameObject.activeSelf));

            var single = new GameObject("Single").AddComponent<BlockPool>();
            single.GeneratePool(1, new List<GameObject> { prefab });
            var parent = new GameObject("Parent").transform;
            parent.position = new Vector3(3, 4, 0);
            // With one pooled copy, a second request while the first is still out still returns a
            // different Block.
            var first = single.GetFormPool(parent);
            var second = single.GetFormPool(parent);
            Assert.NotSame(first, second);
            Assert.Same(parent, first.transform.parent);
            Assert.Equal(new Vector3(3, 4, 0), first.transform.position);
            Assert.True(first.gameObject.activeInHierarchy);

            // Returning the block with its own Index deactivates it, and the next request hands
            // that same block back.
            single.ReturnToPool(first.gameObject, first.Index);
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, single.GetFormPool(parent));
        }
    }
}
