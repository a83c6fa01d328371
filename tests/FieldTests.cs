/*
 * Tests check the field of pillars by reading FieldManager's private _fieldBlocks list through
 * reflection. They cover the starting layout, the recycling of the oldest pillar, how the gaps
 * narrow as more pillars are made, and that no pillar is added after the game ends. The row starts
 * with five pillars.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.FieldObjects;
using Assets.Scripts.Objects.FieldObjects.Managers;
using Xunit;

namespace Tests
{
    public class FieldTests : GameTest
    {
        /// <summary>
        /// Looked up again on each access, never cached.
        /// </summary>
        private static FieldManager m_field => Find<FieldManager>();

        /// <summary>
        /// A copy of the list, so a test must read it again after each CreateBlock.
        /// </summary>
        private static List<Block> Blocks => Field<LinkedList<Block>>(m_field, "_fieldBlocks").ToList();

        [Fact]
        public void TheFieldIsBuiltAsARowOfRisingPillarsWithOpeningGapsOverThem()
        {
            var blocks = Blocks;

            Assert.Equal(5, blocks.Count);
            for (int i = 1; i < blocks.Count; i++)
            {
                // Pillars stand 2.5 apart, and each is at least 0.1 taller than the one before it.
                Assert.Equal(blocks[i - 1].transform.position.x + 2.5f, blocks[i].transform.position.x, 3);
                Assert.True(blocks[i].CurrHeight >= blocks[i - 1].CurrHeight + 0.1f);
            }
            // The top block over pillar i hangs a gap above pillar i + 2: 5 first, then steps of
            // (5 - 1) / 5 toward the players' height.
            Assert.Equal(5f, blocks[0].TopBlockHeight - blocks[2].CurrHeight, 3);
            Assert.Equal(4.2f, blocks[1].TopBlockHeight - blocks[3].CurrHeight, 3);
        }

        [Fact]
        public void TheOldestPillarGoesBackToThePoolAndIsReused()
        {
            var first = Blocks[0];
            for (int i = 0; i < 4; i++)
            {
                m_field.CreateBlock();
            }
            // Five plus four gives nine, the longest the row gets. One more call drops the oldest
            // pillar and deactivates it. The call after that brings the same object back at the
            // end of the row, active again.
            Assert.Equal(9, Blocks.Count);
            Assert.Same(first, Blocks[0]);

            m_field.CreateBlock();

            Assert.Equal(9, Blocks.Count);
            Assert.DoesNotContain(first, Blocks);
            Assert.False(first.gameObject.activeSelf);
            m_field.CreateBlock();
            Assert.Same(first, Blocks.Last());
            Assert.True(first.gameObject.activeSelf);
        }

        [Fact]
        public void GapsNarrowFastToTheEarlyFloorThenSlowlyToTheLastOne()
        {
            // Narrowing starts once the row is longer than 9; four steps of 0.05 meet the early
            // floor of 1.5 x 0.6 at once.
            for (int i = 0; i < 4; i++)
            {
                m_field.CreateBlock();
            }
            Assert.Equal(1f, m_field.MinDistanceBetweenBlocks, 3);
            m_field.CreateBlock();
            Assert.Equal(0.9f, m_field.MinDistanceBetweenBlocks, 3);

            // The early phase lasts 50 calls of CreateBlock, 4 of them made at the start.
            for (int i = 0; i < 41; i++)
            {
                m_field.CreateBlock();
            }
            Assert.Equal(0.9f, m_field.MinDistanceBetweenBlocks, 3);
            m_field.CreateBlock();
            // After the early phase each call narrows the gap by 0.025. Ten calls take it from
            // 0.85 to the last floor of 0.6.
            Assert.Equal(0.85f, m_field.MinDistanceBetweenBlocks, 3);
            for (int i = 0; i < 10; i++)
            {
                m_field.CreateBlock();
            }
            Assert.Equal(0.6f, m_field.MinDistanceBetweenBlocks, 3);
        }

        [Fact]
        public void ALandingBuildsNoPillarOnceTheGameHasEnded()
        {
            // After the game ends, a landing that asks for a pillar followed by CreateBlock(false)
            // must leave the row at its five pillars.
            Find<GameManager>().EndGame();

            Blocks[2].NeedToCreateBlock();
            m_field.CreateBlock(false);

            Assert.Equal(5, Blocks.Count);
        }
    }
}
