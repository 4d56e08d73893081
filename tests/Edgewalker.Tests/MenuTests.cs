/*
 * Checks the menus by pressing keys in the game through Play and reading its screen number, music
 * state and loaded text. Each script first presses M, which leaves the title at once for the main
 * menu (screen 1), so every key is tried from there. Quitting can only be seen from outside the
 * game: Run returns false when the game exits before the script ends.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Edgewalker.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuKeysOpenTheirScreensAndMComesBack()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return Play.Press(1, Keys.M);
                Assert.Equal(1, Play.Get<int>(game, "screen"));
                // Z, C and O each open their own screen, and M from any of them returns to the
                // main menu.
                foreach ((Keys key, int screen) in new[] { (Keys.Z, 2), (Keys.C, 3), (Keys.O, 5) })
                {
                    yield return Play.Press(1, key);
                    Assert.Equal(screen, Play.Get<int>(game, "screen"));
                    yield return Play.Press(1, Keys.M);
                    Assert.Equal(1, Play.Get<int>(game, "screen"));
                }
            }
        }

        [Fact]
        public void OptionsSSwitchesTheMusicOffAndOnAgain()
        {
            Assert.True(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return Play.Press(1, Keys.M);
                yield return Play.Press(1, Keys.O);
                // S on the options screen switches the music off and goes back to the main menu,
                // so switching it on again needs O pressed first.
                yield return Play.Press(1, Keys.S);
                Assert.Equal(1, Play.Get<int>(game, "screen"));
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                // with the music off, starting a level plays nothing either
                yield return Play.Press(1, Keys.G);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                // P and then M leaves the level for the main menu, from which options can be
                // opened again.
                yield return Play.Press(1, Keys.P);
                yield return Play.Press(1, Keys.M);
                yield return Play.Press(1, Keys.O);
                yield return Play.Press(1, Keys.S);
                // With the music switched back on, the menu song restarts.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal("Predestined_Fate", MediaPlayer.Queue.ActiveSong.Name);
            }
        }

        [Fact]
        public void LanguageFLoadsFrenchAndEEnglishBack()
        {
            Assert.True(Play.Run(Script));

            // line 30 of the text files is the options heading
            IEnumerable<object> Choose(Game1 game, Keys key, string file)
            {
                // L on the options screen opens the language screen. F or E then loads a text file
                // and returns to options, and both the options and main menu text change.
                yield return Play.Press(1, Keys.L);
                Assert.Equal(6, Play.Get<int>(game, "screen"));
                yield return Play.Press(1, key);
                Assert.Equal(5, Play.Get<int>(game, "screen"));
                Assert.Equal(File.ReadAllLines(file)[30], Play.Get<string[]>(game, "optionsText")[0]);
            }

            IEnumerable<object> Script(Game1 game)
            {
                yield return Play.Press(1, Keys.M);
                yield return Play.Press(1, Keys.O);
                yield return Choose(game, Keys.F, "Content/french.txt");
                Assert.Equal("Menu principal", Play.Get<string[]>(game, "mainMenuText")[0]);
                yield return Choose(game, Keys.E, "Content/english.txt");
                Assert.Equal("Main Menu", Play.Get<string[]>(game, "mainMenuText")[0]);
            }
        }

        [Fact]
        public void QQuitsFromTheMainMenu()
        {
            // Q makes the game exit before the ten waiting updates finish, so the script never
            // ends and Run returns false.
            Assert.False(Play.Run(Script));

            IEnumerable<object> Script(Game1 game)
            {
                yield return Play.Press(1, Keys.M);
                yield return Play.Press(1, Keys.Q);
                yield return Play.Wait(10);
            }
        }
    }
}
