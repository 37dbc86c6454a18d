/*
 * Tests the engine parts the game builds on: screen switching, pointer edge detection, GUI hit
 * testing and layout, and the particle systems. The screen, input and GUI tests call the static
 * managers directly, so their state carries over between tests. The particle tests run their
 * bodies through the Run method of the shared fixture in the Game collection.
 */
using System;
using System.Collections.Generic;
using CALVOBEX.Monogame.ParticleSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PhantomEngine2D.GUI;
using PhantomEngine2D.InputManagers;
using PhantomEngine2D.ScreenManager;
using Xunit;
using static Color_Lines.Tests.GameFixture;

namespace Color_Lines.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// A screen that records the previous screen's name when it is activated and runs a hook on
        /// each update.
        /// </summary>
        class Probe : Screen
        {
            public string CameFrom;
            public Action OnUpdate;
            public Probe(string name) : base(name) { }
            public override bool OnActivateScreen()
            {
                // Read during activation, after ScreenManager has already stored the outgoing
                // screen's name.
                CameFrom = ScreenManager.GetPreviousScreenName();
                return base.OnActivateScreen();
            }
            public override void Update(GameTime gameTime)
            {
                OnUpdate?.Invoke();
            }
        }

        [Fact]
        public void A_screen_sees_the_previous_one_and_may_switch_from_inside_its_update()
        {
            // The names are distinct because ActivateScreenByName takes the first screen whose
            // name matches.
            var first = new Probe("ProbeFirst");
            var second = new Probe("ProbeSecond");
            ScreenManager.AddScreen(first);
            ScreenManager.AddScreen(second);
            ScreenManager.ActivateScreenByName("ProbeFirst");
            // Switching from inside first's Update must leave second active, with first recorded
            // as the previous screen.
            first.OnUpdate = () => ScreenManager.ActivateScreenByName("ProbeSecond");
            // Update does nothing until Initialize has been called.
            ScreenManager.Initialize();
            ScreenManager.Update(Frame);
            Assert.Same(second, ScreenManager.ActiveScreen);
            Assert.Equal("ProbeFirst", second.CameFrom);
            Assert.Equal("ProbeFirst", ScreenManager.GetPreviousScreenName());
        }

        [Fact]
        public void The_pointer_gives_one_down_and_one_up_edge_on_the_canvas()
        {
            InputManager.Initialize();
            // The screen point (540, 510) maps to ((540 - 0) × 480/1080, (510 - 60) × 480/1080) =
            // (240, 200) on the canvas.
            InputManager.shiftx = 0;
            InputManager.shifty = 60;
            InputManager.resize = 480.0 / 1080.0;
            InputManager.Update(true, new Point(540, 510));
            Assert.True(InputManager.IsMouseDown);
            Assert.Equal(new Point(240, 200), InputManager.MousePosition);
            // Holding the press gives neither edge; only a change of state does.
            InputManager.Update(true, new Point(540, 510));
            Assert.False(InputManager.IsMouseDown || InputManager.IsMouseUp);
            InputManager.Update(false, new Point(540, 510));
            Assert.True(InputManager.IsMouseUp);
            InputManager.Update(false, new Point(540, 510));
            Assert.False(InputManager.IsMouseUp);
            // Shift and scale are put back because InputManager is static and the other tests pass
            // canvas points directly.
            InputManager.shifty = 0;
            InputManager.resize = 1;
        }

        static ContentButton Button(GuiAlignment v, GuiAlignment h, int margin = 0)
        {
            return new ContentButton() { VAlignment = v, HAlignment = h, Width = 180, Height = 50, MarginVert = margin };
        }

        [Fact]
        public void A_button_clicks_when_a_press_ends_on_it_and_not_when_it_ends_elsewhere()
        {
            // Centred in 480 by 800, the button spans x 150 to 330 and y 375 to 425, so (240, 400)
            // is on it and (10, 10) is not.
            var button = Button(GuiAlignment.Center, GuiAlignment.Center);
            int clicks = 0;
            button.Click += (s, e) => clicks++;
            var gui = new GuiManager(new Rectangle(0, 0, 480, 800)) { RootElement = button };
            // Three presses: on and on, on then off, off then on; only the first must click.
            foreach (var (down, up) in new[] { (new Point(240, 400), new Point(240, 400)), (new Point(240, 400), new Point(10, 10)), (new Point(10, 10), new Point(240, 400)) })
            {
                InputManager.Update(true, down);
                gui.Update(Frame);
                InputManager.Update(false, up);
                gui.Update(Frame);
            }
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void A_container_places_children_by_alignment_and_a_stack_lines_them_up_with_margins()
        {
            var menu = Button(GuiAlignment.Near, GuiAlignment.Near, 15);
            var undo = Button(GuiAlignment.Near, GuiAlignment.Far, 15);
            var bar = new GuiContainer() { VAlignment = GuiAlignment.Stretch, HAlignment = GuiAlignment.Stretch };
            bar.AddElement(menu);
            bar.AddElement(undo);
            // Setting RootElement on a new GuiManager lays out the tree, so the bounds can be read
            // at once.
            new GuiManager(new Rectangle(0, 0, 480, 800)) { RootElement = bar };
            Assert.Equal(new Rectangle(0, 15, 180, 50), menu.Bounds);
            // Far alignment puts undo at 480 - 180 = 300; both buttons keep the 15-pixel margin at
            // the top.
            Assert.Equal(new Rectangle(300, 15, 180, 50), undo.Bounds);

            var column = new StackPanel() { Orientation = GuiOrientation.Vertical };
            var buttons = new List<ContentButton>();
            for (int i = 0; i < 3; i++)
            {
                buttons.Add(new ContentButton() { Width = 240, Height = 60, MarginVert = 30 });
                column.AddElement(buttons[i]);
            }
            var row = new StackPanel() { Orientation = GuiOrientation.Horizontal };
            var flag = new ContentButton() { Width = 64, Height = 40, MarginVert = 30, MarginHoriz = 15 };
            row.AddElement(flag);
            row.AddElement(new ContentButton() { Width = 64, Height = 40, MarginVert = 30, MarginHoriz = 15 });
            column.AddElement(row);
            var screen = new GuiContainer() { VAlignment = GuiAlignment.Stretch, HAlignment = GuiAlignment.Stretch };
            screen.AddElement(column);
            new GuiManager(new Rectangle(0, 0, 480, 800)) { RootElement = screen };
            // Each button takes 60 + 2 × 30 = 120 pixels, and the row takes 40 + 60 = 100, so the
            // column is 460 high. Centred in 800 it starts at 170, which puts the buttons at 200,
            // 320 and 440, with x = (480 - 240) / 2 = 120.
            Assert.Equal(new[] { new Rectangle(120, 200, 240, 60), new Rectangle(120, 320, 240, 60), new Rectangle(120, 440, 240, 60) }, buttons.ConvertAll(b => b.Bounds));
            // The row is 2 × (64 + 30) = 188 wide and centred at 146, so flag sits at x 146 + 15 =
            // 161 and y 170 + 360 + 30 = 560.
            Assert.Equal(new Rectangle(161, 560, 64, 40), flag.Bounds);
        }
    }

    /// <summary>
    /// The Game collection makes these tests share one GameFixture and keeps them from running in
    /// parallel with one another.
    /// </summary>
    [Collection("Game")]
    public class ParticleTests
    {
        readonly GameFixture game;

        public ParticleTests(GameFixture game)
        {
            this.game = game;
        }

        static ParticleSystem Burst(Texture2D texture, int fewest = 10, int most = 20)
        {
            // fewest and most bound the particle count of one burst: the tests expect 10 and 20 to
            // give 10 to 19 particles, and 1 and 1 to give exactly one.
            return new ParticleSystem(2, texture, fewest, most, 0.1f, 0.5f, 10f, 20f, 0f, 1f, 0f, 1f, 0.5f, 1f, false, Color.Red, 1f, 0f);
        }

        [Fact]
        public void A_burst_becomes_particles_at_its_point_that_age_out_and_switch_the_system_off()
        {
            game.Run(() =>
            {
                var manager = new ParticleSystemManager();
                manager.Add(new ParticleSystemHost("Emitter", Burst(ContentData.dot)));
                // Looked up as "emitter" though added as "Emitter", because keys ignore case.
                var system = manager["emitter"].ParticleSystem;
                system.AddParticles(new Vector2(100, 200));
                Assert.True(system.Enabled && system.Visible);
                Assert.InRange(system.TotalActive, 10, 19);
                var single = Burst(ContentData.dot, 1, 1);
                manager.Add(new ParticleSystemHost("Single", single));
                single.AddParticles(new Vector2(100, 200));
                Assert.Equal(1, single.TotalActive);
                // particles is private, so reflection reads it to check that every active particle
                // starts at the burst point.
                var particles = (Particle[])typeof(ParticleSystemBase).GetField("particles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(system);
                Assert.All(Array.FindAll(particles, p => p.Active), p => Assert.Equal(new Vector2(100, 200), p.position));
                // Twenty updated and drawn frames must age every particle out, after which the
                // system is both disabled and hidden.
                for (int i = 0; i < 20; i++)
                {
                    manager.Update(Frame);
                    manager.Draw(Frame, Matrix.Identity, Commons.SpriteBatch);
                }
                Assert.Equal(0, system.TotalActive);
                Assert.False(system.Enabled || system.Visible);
            });
        }

        [Fact]
        public void Keys_are_unique_ignoring_case_and_an_unknown_key_throws()
        {
            game.Run(() =>
            {
                var manager = new ParticleSystemManager();
                manager.Add(new ParticleSystemHost("Spark", Burst(ContentData.dot)));
                // A key that differs only in case throws IndexOutOfRangeException, a null key
                // throws InvalidOperationException, and an unknown key throws exactly Exception;
                // the first system stays the only one.
                Assert.Throws<IndexOutOfRangeException>(() => manager.Add(new ParticleSystemHost("SPARK", Burst(ContentData.dot))));
                Assert.Throws<InvalidOperationException>(() => manager.Add(new ParticleSystemHost(null, Burst(ContentData.dot))));
                Assert.Throws<Exception>(() => manager["Smoke"]);
                Assert.Equal(1, manager.Count);
            });
        }

        [Fact]
        public void A_flame_makes_its_system_emit_upwards_across_its_base_while_enabled()
        {
            game.Run(() =>
            {
                var smoke = Burst(ContentData.smoke);
                var manager = new ParticleSystemManager();
                manager.Add(new ParticleSystemHost("Smoke", smoke) { Effects = new List<object> { new fxFlame(50f, 10f, -90f, 30f, 100f) } });
                // Before any particle is added, the flame leaves the system undirected.
                manager.Update(Frame);
                Assert.False(smoke.IsDirectional);
                smoke.AddParticles(new Vector2(240, 400));
                manager.Update(Frame);
                Assert.True(smoke.IsDirectional);
                Assert.Equal(50f, smoke.SparkleBaseWidth);
                // The emit angle must lie within 10 degrees of the flame's -90, in radians, and
                // the speeds must equal its last two arguments.
                Assert.InRange(smoke.SparkleAngle, MathHelper.ToRadians(-100), MathHelper.ToRadians(-80));
                Assert.Equal((30f, 100f), (smoke.minInitialSpeed, smoke.maxInitialSpeed));
            });
        }
    }
}
