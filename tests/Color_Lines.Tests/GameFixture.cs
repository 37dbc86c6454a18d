using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using PhantomEngine2D.GUI;
using PhantomEngine2D.InputManagers;
using PhantomEngine2D.ScreenManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Color_Lines.Tests
{
    /// <summary>
    /// One running Game1, shared by the tests that need a GraphicsDevice. The game lives on its own
    /// thread, which owns the GL context; tests hand it their work through Run. The Android host
    /// sets Game.Activity when it creates Activity1; here the fixture does.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(33));
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        internal Game1 Game;
        internal Activity1 Activity = new Activity1();
        internal string FirstScreen;

        public GameFixture()
        {
            foreach (string file in new[] { "save.sav", "score.sav", "nextids.sav", "lang.sav", "record.sav" })
                FileSystemUtils.DeleteFile(file);
            Microsoft.Xna.Framework.Game.Activity = Activity;
            new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = new Game1();
                Game.RunOneFrame();
                FirstScreen = ScreenManager.ActiveScreen.Name;
                InputManager.shiftx = 0;
                InputManager.shifty = 0;
                InputManager.resize = 1;
            });
        }

        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                done.Set();
            });
            done.Wait();
            error?.Throw();
        }

        /// <summary>Runs the active screen for the given time, drawing each frame.</summary>
        public static void Play(int milliseconds)
        {
            for (int t = 0; t < milliseconds; t += 33)
            {
                InputManager.Update(false, InputManager.MousePosition);
                ScreenManager.Update(Frame);
                ScreenManager.Draw(Frame);
            }
        }

        /// <summary>A press and a release at one point of the canvas, a frame each.</summary>
        public static void Tap(Point at)
        {
            InputManager.Update(true, at);
            ScreenManager.Update(Frame);
            InputManager.Update(false, at);
            ScreenManager.Update(Frame);
        }

        public static void Tap(string buttonText)
        {
            Tap(Elements(ScreenManager.ActiveScreen).OfType<ContentButtonWithText>().Single(b => b.Text == buttonText).Bounds.Center);
        }

        public static Point Cell(int x, int y)
        {
            return new Point(x * 53 + 26, 100 + y * 53 + 26);
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Every element of a screen's GUI, found through its GuiManager.</summary>
        internal static IEnumerable<GuiElement> Elements(Screen screen)
        {
            var pending = new Stack<GuiElement>();
            pending.Push(Field<GuiManager>(screen, "gm").RootElement);
            while (pending.Count > 0)
            {
                GuiElement element = pending.Pop();
                yield return element;
                if (element is GuiContainer)
                    foreach (GuiElement child in (List<GuiElement>)typeof(GuiContainer).GetField("Elements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(element))
                        pending.Push(child);
            }
        }

        /// <summary>
        /// A board in the save format, coloured so that no two neighbours share a colour and no
        /// line can form, with the given cells left free.
        /// </summary>
        internal static MemoryStream Board(params Point[] free)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
            writer.Write(9);
            writer.Write(9);
            writer.Write(81 - free.Length);
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    if (!free.Contains(new Point(x, y)))
                    {
                        writer.Write((x + 3 * y) % 7 + 1);
                        writer.Write(x);
                        writer.Write(y);
                    }
            return ms;
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
