/*
 * Drives the game through level 1 and later levels with held keys, then checks the player's
 * position, score, tiles, particles, level loading and screens by reading and setting Game1's
 * private fields through Play. Every script first yields StartLevel1, so each check starts from
 * level 1 loaded with the player at levelStart. Walking moves the player 10 pixels an update, so
 * while nothing blocks the way the expected X is 128 plus ten times the count of Right updates.
 * Setting loadingLevel directly makes the next update load the next level without walking to the
 * finish.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Edgewalker.Tests
{
    // Level 1 is a floor with the start at column 1, a sparkly at 4, a hazard at 8 and the finish
    // at 13. A tile is 128 pixels and the player 85, so standing on the floor its top is at 1067.
    public class LevelTests
    {
        /// <summary>
        /// Column 1 and row 8 of the 15-column map at 128 pixels a tile: 1 × 128 = 128 and 8 × 128
        /// = 1024. The player respawns here, 43 pixels above the floor top at 1067, and falls onto
        /// it.
        /// </summary>
        private static readonly Vector2 levelStart = new Vector2(128, 1024);

        // From the title into level 1; the game update that reads G does not move the player yet.
        private static IEnumerable<object> StartLevel1()
        {
            // M leaves the title before its fade ends, and G starts level 1 from the main menu.
            // Each key is held for one update and then released, so it is not held down into the
            // caller's next press.
            yield return Play.Press(1, Keys.M);
            yield return Play.Press(1, Keys.G);
        }

        [Fact]
        public void PlayerFallsOntoTheFloorRunsUntilAWallJumpsOnlyFromTheGroundAndFallsOffEdges()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return StartLevel1();
                // Ten updates are enough to fall from 1024 to 1067 and land, so grounded is set.
                yield return Play.Wait(10);
                Assert.Equal(new Vector2(128, 1067), Play.Get<Vector2>(game, "playerPos"));
                Assert.True(Play.Get<bool>(game, "grounded"));
                // The wall in column 0 ends at X 128, so five updates of Left leave the player
                // where it stood.
                yield return Play.Press(5, Keys.Left);
                Assert.Equal(128, Play.Get<Vector2>(game, "playerPos").X);
                // 128 + 10 × 10 = 228.
                yield return Play.Press(10, Keys.Right);
                Assert.Equal(228, Play.Get<Vector2>(game, "playerPos").X);
                // Up held through the rise: 23 + 22 + ... + 1 = 276 pixels, with no second jump
                yield return Play.Press(24, Keys.Up);
                Assert.Equal(new Vector2(228, 1067 - 276), Play.Get<Vector2>(game, "playerPos"));
                // Thirty updates are enough to come back down the 276 pixels to the floor and be
                // grounded again.
                yield return Play.Wait(30);
                Assert.Equal(new Vector2(228, 1067), Play.Get<Vector2>(game, "playerPos"));
                Assert.True(Play.Get<bool>(game, "grounded"));
                // level 2's hill: jump onto its second step, then walk off that step's edge
                Play.Set(game, "loadingLevel", true);
                // With currentLevel 1 and loadingLevel set, the first of these updates loads level
                // 2 at levelStart, and the rest let the player land.
                yield return Play.Wait(11);
                // Without anything in the way, 30 Right updates would reach 428. The jump starts
                // on the step that holds Right and Up together, and the step walls stop the later
                // steps, so X ends at 683 rather than 128 + 810.
                yield return Play.Press(30, Keys.Right);
                yield return Play.Press(1, Keys.Right, Keys.Up);
                yield return Play.Press(50, Keys.Right);
                // 811 is 1067 − 2 × 128, the top of a tile two rows above the floor.
                Assert.Equal(new Vector2(683, 811), Play.Get<Vector2>(game, "playerPos"));
                // 683 − 20 × 10 = 483 is past that step's edge, so the player drops to 939 = 1067
                // − 128, the top of the first step.
                yield return Play.Press(20, Keys.Left);
                yield return Play.Wait(20);
                Assert.Equal(new Vector2(483, 939), Play.Get<Vector2>(game, "playerPos"));
                Assert.True(Play.Get<bool>(game, "grounded"));
            }
        }

        [Fact]
        public void HazardRespawnsThePlayerAtTheStartWithABurstWhileTilesAnimate()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return StartLevel1();
                // The cels are read before moving, so the check after 81 updates shows that each X
                // has changed.
                int hazardCel = Play.Get<Rectangle>(game, "hazardCurrentCelLocation").X;
                int sparklyCel = Play.Get<Rectangle>(game, "sparklyCurrentCelLocation").X;
                // 128 + 81 × 10 = 938. The player's right side, 938 + 85 = 1023, is still short of
                // the hazard tile, which starts at 8 × 128 = 1024.
                yield return Play.Press(81, Keys.Right);
                Assert.Equal(938, Play.Get<Vector2>(game, "playerPos").X);
                Assert.NotEqual(hazardCel, Play.Get<Rectangle>(game, "hazardCurrentCelLocation").X);
                Assert.NotEqual(sparklyCel, Play.Get<Rectangle>(game, "sparklyCurrentCelLocation").X);
                // The list is empty before the hazard, so any particles found below come from
                // touching it.
                Assert.Empty(Play.Get<List<Particle>>(Play.Get<ParticleEffect>(game, "pEffect"), "_particles"));
                // one step more touches the hazard at 1024
                yield return Play.Press(1, Keys.Right);
                // The touch puts the player straight back at levelStart within the same update,
                // before it has fallen to the floor.
                Assert.Equal(levelStart, Play.Get<Vector2>(game, "playerPos"));
                // The burst appears only one update after the respawn, so the script waits once
                // before checking the particles.
                yield return null;
                Assert.NotEmpty(Play.Get<List<Particle>>(Play.Get<ParticleEffect>(game, "pEffect"), "_particles"));
            }
        }

        [Fact]
        public void SparklyAddsToTheScoreAndLeavesTheMap()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return StartLevel1();
                // 128 + 29 × 10 = 418, and 418 + 85 = 503 stays left of the sparkly's column at 4
                // × 128 = 512. The next step moves to 428, and 428 + 85 = 513 touches it.
                yield return Play.Press(29, Keys.Right);
                Assert.Equal(0, Play.Get<int>(game, "score"));
                yield return Play.Press(1, Keys.Right);
                Assert.Equal(1, Play.Get<int>(game, "score"));
                // Row 8, column 4 of the 15-wide map held the sparkly, and it is set to air once
                // taken.
                Assert.Equal((int)TileType.air, Play.Get<int[]>(game, "mapTiles")[8 * 15 + 4]);
                Assert.Equal(1, Play.Get<int[]>(game, "sparklysObtained")[1]);
                // touching the cleared tile again counts nothing
                yield return Play.Press(5, Keys.Left);
                Assert.Equal(1, Play.Get<int>(game, "score"));
            }
        }

        [Fact]
        public void FinishLoadsTheNextLevelOnTheNextUpdateOverThePreviousOne()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return StartLevel1();
                // run, collecting the sparkly, and jump the hazard from 808
                yield return Play.Press(67, Keys.Right);
                yield return Play.Press(1, Keys.Right, Keys.Up);
                // 808 + 77 × 10 = 1578. Its right side, 1578 + 85 = 1663, is one pixel short of
                // the finish tile at 13 × 128 = 1664.
                yield return Play.Press(77, Keys.Right);
                Assert.False(Play.Get<bool>(game, "loadingLevel"));
                // The map is read before the finish is touched, so it can be compared with bgMap
                // after level 2 loads.
                int[] level1 = Play.Get<int[]>(game, "mapTiles");
                // The step to 1588 touches the finish. That only sets loadingLevel, so
                // currentLevel still reads 1 until the next update.
                yield return Play.Press(1, Keys.Right);
                Assert.True(Play.Get<bool>(game, "loadingLevel"));
                Assert.Equal(1, Play.Get<int>(game, "currentLevel"));
                yield return null;
                Assert.Equal(2, Play.Get<int>(game, "currentLevel"));
                Assert.Equal(levelStart, Play.Get<Vector2>(game, "playerPos"));
                // the background is level 1 as it was left, without its collected sparkly
                Assert.Equal(level1, Play.Get<int[]>(game, "bgMap"));
                Assert.DoesNotContain((int)TileType.sparkly, level1);
            }
        }

        [Fact]
        public void LevelFiveGoesToAnEndingByScoreAndTheEndingBackToTheTitle()
        {
            Assert.True(Play.Run(Script));

            // finishing is set the way touching the finish sets it; a frame may be drawn before
            // the level loads, and from level 2 on it draws a background, which InitMap would have set
            IEnumerable<object> Finish(Game1 game, int level, int score)
            {
                Play.Set(game, "bgMap", Play.Get<int[]>(game, "mapTiles"));
                Play.Set(game, "currentLevel", level);
                Play.Set(game, "score", score);
                // loadingLevel alone triggers the load on the next update. currentLevel and score
                // are set first so that this load sees them.
                Play.Set(game, "loadingLevel", true);
                yield return null;
            }

            IEnumerable<object> Script(Game1 game)
            {
                // Both scores run in the same game. The second run starts from the title that the
                // first run's ending returned to.
                foreach (int score in new[] { 4, 5 })
                {
                    yield return StartLevel1();
                    yield return Finish(game, 4, score);
                    Assert.Equal(5, Play.Get<int>(game, "currentLevel"));
                    yield return Finish(game, 5, score);
                    // Finishing level 5 with a score under 5 goes to level 7 and one song, and a
                    // score of 5 goes to level 6 and another.
                    Assert.Equal(score < 5 ? 7 : 6, Play.Get<int>(game, "currentLevel"));
                    Assert.Equal(score < 5 ? "Presenting_VVVVVV" : "Popular_Potpourri", MediaPlayer.Queue.ActiveSong.Name);
                    yield return Play.Wait(10);
                    yield return Finish(game, Play.Get<int>(game, "currentLevel"), score);
                    // Finishing an ending resets the game to the title, level 1, score 0 and the
                    // starting sparklysObtained values.
                    Assert.Equal(0, Play.Get<int>(game, "screen"));
                    Assert.Equal(1, Play.Get<int>(game, "currentLevel"));
                    Assert.Equal(0, Play.Get<int>(game, "score"));
                    Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 1 }, Play.Get<int[]>(game, "sparklysObtained"));
                }
            }
        }

        [Fact]
        public void PauseResumesWhereThePlayerWasOrResetsToTheMenu()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return StartLevel1();
                // As in the sparkly test, 30 Right updates reach 428 and collect the sparkly.
                yield return Play.Press(30, Keys.Right);
                Assert.Equal(1, Play.Get<int>(game, "score"));
                yield return Play.Press(1, Keys.P);
                Assert.Equal(4, Play.Get<int>(game, "screen"));
                // While paused, Right moves nothing, so X stays at 428.
                yield return Play.Press(10, Keys.Right);
                Assert.Equal(428, Play.Get<Vector2>(game, "playerPos").X);
                // G leaves the pause for screen 7, where play goes on from 428 to 438 without
                // resetting the level.
                yield return Play.Press(1, Keys.G);
                Assert.Equal(7, Play.Get<int>(game, "screen"));
                yield return Play.Press(1, Keys.Right);
                Assert.Equal(438, Play.Get<Vector2>(game, "playerPos").X);
                yield return Play.Press(1, Keys.P);
                // P and then M quits to the main menu and resets level 1. The score, the sparkly
                // count and tile, the player's position and the menu music all go back to their
                // starting values.
                yield return Play.Press(1, Keys.M);
                Assert.Equal(1, Play.Get<int>(game, "screen"));
                Assert.Equal(0, Play.Get<int>(game, "score"));
                Assert.Equal(0, Play.Get<int[]>(game, "sparklysObtained")[1]);
                Assert.Equal((int)TileType.sparkly, Play.Get<int[]>(game, "mapTiles")[8 * 15 + 4]);
                Assert.Equal(levelStart, Play.Get<Vector2>(game, "playerPos"));
                Assert.Equal("Predestined_Fate", MediaPlayer.Queue.ActiveSong.Name);
            }
        }

        [Fact]
        public void EveryMapIs15By10WithOneStartAndAFinish()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                // A 15 × 10 image gives one pixel per tile, matching the 15-column indexing of
                // mapTiles.
                foreach (string name in new[] { "map", "map2", "map3", "map4", "map5", "map6a", "map6b" })
                {
                    Texture2D map = game.Content.Load<Texture2D>(name);
                    Color[] colors = new Color[map.Width * map.Height];
                    map.GetData(colors);
                    Assert.Equal((15, 10), (map.Width, map.Height));
                    Assert.Single(colors, c => c == new Color(254, 0, 254));
                    Assert.Contains(new Color(255, 242, 0), colors);
                }
                // The script yields no updates, so Play's first Update finds it finished and Run
                // returns true.
                yield break;
            }
        }
    }
}
