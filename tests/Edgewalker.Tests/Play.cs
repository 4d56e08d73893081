using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Edgewalker.Tests
{
    // Runs the real Game1 as Program does, with a component that walks a test's script: each
    // yield waits for the game's next Update, and keys go into the list that DesktopGL's
    // Keyboard.GetState reads. The game exits when the script ends.
    public class Play : GameComponent
    {
        // set anew by each game's platform
        private static List<Keys> keyboard => (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        private readonly Stack<IEnumerator<object>> steps = new Stack<IEnumerator<object>>();
        private bool done;

        // Disposing a game quits SDL, and Mesa's GLX crashes when the next game starts it again,
        // so finished games are kept, undisposed, until the test run ends.
        private static readonly List<Game1> finished = new List<Game1>();

        // Returns true if the script ran to its end, false if the game exited first. A script
        // yields null to wait one update, or another script to run it in place.
        public static bool Run(Func<Game1, IEnumerable<object>> script)
        {
            Game1 game = new Game1();
            finished.Add(game);
            Play play = new Play(game);
            play.steps.Push(script(game).GetEnumerator());
            game.Components.Add(play);
            game.Run();
            keyboard.Clear();
            return play.done;
        }

        private Play(Game1 game) : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            while (steps.Count > 0)
            {
                if (!steps.Peek().MoveNext())
                {
                    steps.Pop();
                }
                else if (steps.Peek().Current is IEnumerable<object> inner)
                {
                    steps.Push(inner.GetEnumerator());
                }
                else
                {
                    return;
                }
            }
            done = true;
            Game.Exit();
        }

        // Holds the keys down for the given number of updates.
        public static IEnumerable<object> Press(int updates, params Keys[] keys)
        {
            keyboard.AddRange(keys);
            for (int i = 0; i < updates; i++)
            {
                yield return null;
            }
            keyboard.Clear();
        }

        public static IEnumerable<object> Wait(int updates)
        {
            return Press(updates);
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }
    }
}
