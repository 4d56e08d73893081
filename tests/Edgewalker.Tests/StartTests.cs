/*
 * Checks start-up before any key is pressed: the window and screen size, the title music and text,
 * how long the title stays up, and the particle burst of the first respawn. Both scripts read
 * Game1's private fields through Play and count time in updates of 16 ms.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Edgewalker.Tests
{
    public class StartTests
    {
        [Fact]
        public void TitleFadesInWithMusicThenGivesWayToTheMainMenu()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                Assert.Equal(new Point(0, 0), game.Window.Position);
                Assert.Equal(new Rectangle(0, 0, 960, 640), game.GraphicsDevice.Viewport.Bounds);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal("Predestined_Fate", MediaPlayer.Queue.ActiveSong.Name);
                Assert.Equal(File.ReadAllLines("Content/english.txt")[0], Play.Get<string>(game, "gameTitle"));
                // an update is 1/60 s, counted as 16 ms, so 4000 ms take 250 updates
                yield return Play.Wait(249);
                // After 249 updates (3984 ms) the title is still shown. The 250th update reaches
                // 4000 ms and opens the main menu.
                Assert.Equal(0, Play.Get<int>(game, "screen"));
                yield return null;
                Assert.Equal(1, Play.Get<int>(game, "screen"));
            }
        }

        [Fact]
        public void RespawnBurstsParticlesFromThePlayerThatSpreadAndDie()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                // LoadContent's first map respawns the player; the first update takes no time
                ParticleEffect effect = Play.Get<ParticleEffect>(game, "pEffect");
                List<Particle> particles = Play.Get<List<Particle>>(effect, "_particles");
                // the player's centre on the half-size screen
                Vector2 spawn = Play.Get<Vector2>(game, "playerPos") / 2 + new Vector2(21);
                // Before any time has passed, the effect holds exactly one particle, sitting at
                // the spawn point.
                Assert.Equal(spawn, Play.Get<Vector2>(Assert.Single(particles), "_position"));
                yield return Play.Wait(8);
                // The average distance from spawn measures the spread. After 8 updates (128 ms)
                // more particles have been added.
                float early = particles.Average(p => Vector2.Distance(spawn, Play.Get<Vector2>(p, "_position")));
                Assert.True(particles.Count > 1);
                yield return Play.Wait(8);
                float later = particles.Average(p => Vector2.Distance(spawn, Play.Get<Vector2>(p, "_position")));
                // The average must grow between 128 ms and 256 ms and pass 5 pixels. The message
                // shows both values if it does not.
                Assert.True(later > early && later > 5, $"{early} then {later}");
                yield return Play.Wait(60); // past the 1000 ms life of the last one
                Assert.Empty(particles);
                // With no particle left, the effect reports that it is no longer alive.
                Assert.False(effect.IsAlive());
            }
        }
    }
}
