/*
 * Drives the one shared game through the fixture's Run, so every step runs on the thread that owns
 * the graphics context, and checks screens, save streams and console output. The constructor puts
 * each test back on the main menu in English before it starts. Boards come from GameFixture.Board
 * and enter the game through Resume, which loads the board, the score and optional previews into
 * the GameScreen. A move is a tap on a ball's cell and then a tap on a free cell, followed by Play
 * so the move and the new balls can finish. Results are read back through the same Save,
 * _saveScore and SaveNextIds streams the game writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CALVOBEX.Monogame.ParticleSystem;
using Color_Lines.screens.GameScreen;
using Color_Lines.screens.HowToScreen;
using Microsoft.Xna.Framework;
using PhantomEngine2D.GUI;
using PhantomEngine2D.ScreenManager;
using Xunit;
using static Color_Lines.Tests.GameFixture;

namespace Color_Lines.Tests
{
    /// <summary>
    /// Joins the collection that shares the single GameFixture. Test parallelization is turned off
    /// for the assembly, so these tests run one after another against the same game and the same
    /// static state.
    /// </summary>
    [Collection("Game")]
    public class GameTests
    {
        readonly GameFixture game;

        public GameTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a new instance for each test, so this reset runs before every test. It
            // is needed because the culture and the active screen are static and keep whatever the
            // previous test left.
            game.Run(() =>
            {
                Strings.Culture = new CultureInfo("en-US");
                ScreenManager.ActivateScreenByName("MainScreen");
            });
        }

        /// <summary>
        /// The cast throws unless a GameScreen is active, so use this only after Resume or a Play
        /// tap.
        /// </summary>
        static GameScreen Screen => (GameScreen)ScreenManager.ActiveScreen;

        /// <summary>
        /// Reads the save format that Board writes: two ints, a count, then one (id, x, y) triple
        /// per ball. For example, a board with four free cells gives 77 triples.
        /// </summary>
        static List<(int id, int x, int y)> Balls(MemoryStream save)
        {
            // Reads from a copy of the bytes, so the position of the caller's stream is not moved.
            var reader = new BinaryReader(new MemoryStream(save.ToArray()));
            reader.ReadInt32();
            reader.ReadInt32();
            return Enumerable.Range(0, reader.ReadInt32()).Select(_ => (reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())).ToList();
        }

        /// <summary>Resumes a game from the given board, as Game1 does from the save files.</summary>
        static void Resume(MemoryStream board, long score, MemoryStream previews = null)
        {
            // Activates the screen first so the Screen cast works for the loads that follow.
            ScreenManager.ActivateScreenByName("GameScreen");
            Screen.Load(board);
            var ms = new MemoryStream();
            // The score is stored as a single Int64, which is 8 bytes.
            new BinaryWriter(ms).Write(score);
            Screen._LoadScore(ms);
            if (previews != null)
                Screen._LoadNextIds(previews);
            // Activates again once the board, score and previews are in place, so the activation
            // sees the loaded state.
            ScreenManager.ActivateScreenByName("GameScreen");
        }

        /// <summary>
        /// Console.SetOut is process-wide, so this also captures lines printed on the fixture's
        /// game thread. The finally block restores the real console even when an assertion inside
        /// fails.
        /// </summary>
        static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void Start_loads_the_content_and_opens_the_main_menu()
        {
            // The fixture records this after the first frame, before any test changes the screen.
            Assert.Equal("MainScreen", game.FirstScreen);
            Assert.Equal(29, ContentData.HeroBlueAnim3.Length);
            Assert.NotNull(ContentData.font_howto);
            game.Run(() =>
            {
                // Elements walks the tree with a stack, so siblings come out last-first. Reverse
                // puts the three text buttons back in list order.
                Assert.Equal(new[] { Strings.play, Strings.how_to_play_button, Strings.rate },
                    Elements(ScreenManager.ActiveScreen).OfType<ContentButtonWithText>().Select(b => b.Text).Reverse());
                // Six buttons in all: the three text buttons and three buttons without text, which
                // the language test orders by X.
                Assert.Equal(6, Elements(ScreenManager.ActiveScreen).OfType<ContentButton>().Count());
                Play(100);
            });
        }

        [Fact]
        public void Play_opens_a_new_board_with_five_balls_and_three_previews()
        {
            game.Run(() =>
            {
                Tap(Strings.play);
                Assert.Equal("GameScreen", ScreenManager.ActiveScreen.Name);
                var balls = Balls(Screen.Save());
                Assert.Equal(5, balls.Count);
                // Exactly one colour must have three or more balls, and at least one of those
                // balls must touch another of its colour, diagonals included.
                var three = balls.GroupBy(b => b.id).Single(g => g.Count() >= 3).ToList();
                Assert.Contains(three, a => three.Any(b => b != a && Math.Abs(a.x - b.x) <= 1 && Math.Abs(a.y - b.y) <= 1));
                // Each preview is an (id, x, y) triple. None of the three may sit on a cell that
                // already holds a ball.
                var previews = new BinaryReader(new MemoryStream(Screen.SaveNextIds().ToArray()));
                for (int i = 0; i < 3; i++)
                {
                    previews.ReadInt32();
                    var cell = (previews.ReadInt32(), previews.ReadInt32());
                    Assert.DoesNotContain(balls, b => (b.x, b.y) == cell);
                }
                Assert.Equal(0L, new BinaryReader(new MemoryStream(Screen._saveScore().ToArray())).ReadInt64());
                Play(100);
            });
        }

        [Fact]
        public void Undo_restores_board_score_and_previews_from_before_the_last_move()
        {
            game.Run(() =>
            {
                // Free cells are (0,0), (5,5), (6,5) and (7,5). The taps move the ball at (5,4),
                // colour (5+3·4)%7+1 = 4, into (5,5). The snapshots are taken before the move so
                // Undo can be compared byte for byte.
                Resume(Board(new Point(0, 0), new Point(5, 5), new Point(6, 5), new Point(7, 5)), 12);
                byte[] board = Screen.Save().ToArray(), score = Screen._saveScore().ToArray(), previews = Screen.SaveNextIds().ToArray();
                Tap(Cell(5, 4));
                Tap(Cell(5, 5));
                Play(1000);
                Assert.NotEqual(board, Screen.Save().ToArray());
                Tap(Strings.undo);
                Assert.Equal(board, Screen.Save().ToArray());
                Assert.Equal(score, Screen._saveScore().ToArray());
                Assert.Equal(previews, Screen.SaveNextIds().ToArray());
            });
        }

        [Fact]
        public void Menu_returns_to_the_main_menu_and_Play_there_starts_a_new_game()
        {
            game.Run(() =>
            {
                // One move is played so there is game state for the menu to leave behind. Play
                // from the menu must then start a fresh game whose Undo changes nothing: five
                // balls and a score of 0.
                Resume(Board(new Point(4, 4), new Point(4, 5), new Point(0, 0), new Point(8, 8), new Point(0, 8), new Point(8, 0)), 30);
                Tap(Cell(4, 6));
                Tap(Cell(4, 5));
                Play(1000);
                Tap(Strings.menu);
                Assert.Equal("MainScreen", ScreenManager.ActiveScreen.Name);
                Tap(Strings.play);
                byte[] board = Screen.Save().ToArray();
                Tap(Strings.undo);
                Assert.Equal(board, Screen.Save().ToArray());
                Assert.Equal(5, Balls(Screen.Save()).Count);
                Assert.Equal(0L, new BinaryReader(new MemoryStream(Screen._saveScore().ToArray())).ReadInt64());
            });
        }

        [Fact]
        public void A_full_board_ends_the_game_saves_the_record_and_OK_returns_to_the_menu()
        {
            string output = Printed(() => game.Run(() =>
            {
                FileSystemUtils.DeleteFile("record.sav");
                game.Activity.interstitialAd = null;
                // Three cells are free. Moving (1,0) into (0,0) keeps that count at three, and the
                // new balls fill them. The score of 42 should become the stored record.
                Resume(Board(new Point(0, 0), new Point(8, 8), new Point(4, 4)), 42);
                Tap(Cell(1, 0));
                Tap(Cell(0, 0));
                Play(1000);
                Assert.Equal("FinishScreen", ScreenManager.ActiveScreen.Name);
                Assert.Equal(42L, new BinaryReader(new MemoryStream(FileSystemUtils.load("record.sav").ToArray())).ReadInt64());
                Assert.Equal(2, Elements(ScreenManager.ActiveScreen).OfType<TextBlock>().Count(t => t.Text == "42"));
                // The particle manager is a private field, read through reflection.
                var fireworks = Field<ParticleSystemManager>(ScreenManager.ActiveScreen, "ParticleManager");
                Assert.True(fireworks["Emitter"].ParticleSystem.TotalActive > 0);
                Tap(Strings.ok);
                Assert.Equal("MainScreen", ScreenManager.ActiveScreen.Name);
                Assert.Null(game.Activity.interstitialAd);
            }));
            Assert.Single(output.Split('\n'), l => l == "interstitial shown");
        }

        [Fact]
        public void An_interstitial_is_preloaded_once_below_ten_free_cells_and_dropped_once_shown()
        {
            string output = Printed(() => game.Run(() =>
            {
                game.Activity.interstitialAd = null;
                // Frees the ten cells (i % 9, i / 9 · 8) for i = 0..9: all of row 0 plus (0,8).
                var free = Enumerable.Range(0, 10).Select(i => new Point(i % 9, i / 9 * 8)).ToArray();
                var previews = new MemoryStream();
                var writer = new BinaryWriter(previews);
                // Writes previews with ids 1, 2 and 3 at (6,0), (7,0) and (8,0), into cells left
                // free in row 0.
                for (int x = 6; x < 9; x++)
                {
                    writer.Write(x - 5);
                    writer.Write(x);
                    writer.Write(0);
                }
                Resume(Board(free), 0, previews);
                Tap(Cell(0, 1));
                Tap(Cell(0, 0));
                Play(1000);
                // After the first move no ad may be loaded yet. After the second one it must be.
                Assert.Null(game.Activity.interstitialAd);
                Tap(Cell(1, 1));
                Tap(Cell(1, 0));
                Play(1000);
                var ad = game.Activity.interstitialAd;
                Assert.NotNull(ad);
                // Preloading again must keep the same ad instead of replacing it, and showing it
                // must clear the field.
                game.Activity.PreloadInterstitialAd();
                Assert.Same(ad, game.Activity.interstitialAd);
                ad.Show(game.Activity);
                Assert.Null(game.Activity.interstitialAd);
            }));
            // Only one load line may appear across both moves and the extra preload.
            Assert.Single(output.Split('\n'), l => l.StartsWith("interstitial") && l.EndsWith("loaded"));
        }

        [Fact]
        public void How_to_play_runs_its_two_demos_in_turn_and_OK_goes_back()
        {
            game.Run(() =>
            {
                Tap(Strings.how_to_play_button);
                Assert.Equal("HowToScreen", ScreenManager.ActiveScreen.Name);
                // The tutorial board is a private field of the screen, read through reflection.
                var demo = Field<TutorialGameField>(ScreenManager.ActiveScreen, "TutorialGameField");
                Assert.Equal(1, demo.GetObjectIdByMapPos(2, 7));
                // Each demo takes about 3.5 s of 33 ms frames. The first raises the score to 5,
                // and the second to 10, at which point the starting cell holds id 1 again.
                Play(3500);
                Assert.Equal(5L, demo.GetScore);
                Assert.Equal(2, demo.GetObjectIdByMapPos(7, 0));
                Play(3500);
                Assert.Equal(10L, demo.GetScore);
                Assert.Equal(1, demo.GetObjectIdByMapPos(2, 7));
                Tap(Strings.ok);
                Assert.Equal("MainScreen", ScreenManager.ActiveScreen.Name);
            });
        }

        [Fact]
        public void A_flag_switches_every_text_at_once_and_the_saved_choice_is_restored()
        {
            game.Run(() =>
            {
                var menu = ScreenManager.ActiveScreen;
                // The flags are the buttons without text, ordered left to right. The second one
                // switches to German.
                Tap(Elements(menu).OfType<ContentButton>().Where(b => b is not ContentButtonWithText).OrderBy(b => b.Bounds.X).ElementAt(1).Bounds.Center);
                Assert.Equal("Spielen", Strings.play);
                Assert.Contains(Elements(menu).OfType<ContentButtonWithText>(), b => b.Text == Strings.how_to_play_button);
                // Clearing the culture and calling LoadLang again proves the choice was written to
                // lang.sav and can be read back.
                Strings.Culture = null;
                Commons.LoadLang();
                Assert.Equal("de-DE", Strings.Culture.Name);
                Tap(Elements(menu).OfType<ContentButton>().Where(b => b is not ContentButtonWithText).OrderBy(b => b.Bounds.X).ElementAt(2).Bounds.Center);
                Strings.Culture = null;
                Commons.LoadLang();
                Assert.Equal("uk-UA", Strings.Culture.Name);
                Assert.Contains(Elements(menu).OfType<ContentButtonWithText>(), b => b.Text == Strings.play);
                // Removes the saved language so later runs do not start in Ukrainian.
                FileSystemUtils.DeleteFile("lang.sav");
            });
        }

        [Fact]
        public void What_OnExiting_saves_during_a_game_is_the_game_that_the_next_start_loads()
        {
            game.Run(() =>
            {
                Resume(Board(new Point(2, 2), new Point(6, 6), new Point(6, 7), new Point(6, 8)), 17);
                Tap(Cell(2, 1));
                Tap(Cell(2, 2));
                Play(1000);
                // _OnExiting writes save.sav, score.sav and nextids.sav. A fresh GameScreen loads
                // them the same way a new start would, and must match the live screen.
                game.Game._OnExiting();
                var resumed = new GameScreen();
                resumed.Load(FileSystemUtils.load("save.sav"));
                resumed._LoadScore(FileSystemUtils.load("score.sav"));
                resumed._LoadNextIds(FileSystemUtils.load("nextids.sav"));
                resumed.OnActivateScreen();
                Assert.Equal(Screen.Save().ToArray(), resumed.Save().ToArray());
                Assert.Equal(Screen._saveScore().ToArray(), resumed._saveScore().ToArray());
                Assert.Equal(Screen.SaveNextIds().ToArray(), resumed.SaveNextIds().ToArray());
                // Deletes the save files so later tests and runs start without a saved game.
                foreach (string file in new[] { "save.sav", "score.sav", "nextids.sav" })
                    FileSystemUtils.DeleteFile(file);
            });
        }

        [Fact]
        public void Rate_opens_the_store_page_of_the_package()
        {
            string output = Printed(() => game.Run(() => Tap(Strings.rate)));
            // The rate button must print the view intent for the market URL built from the package
            // name.
            Assert.Contains("StartActivity android.intent.action.VIEW market://details?id=" + Android.App.Application.Context.PackageName, output);
        }
    }
}
