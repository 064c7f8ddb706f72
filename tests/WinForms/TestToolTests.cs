/*
 * Each test opens the screen test tool on its own STA thread through WithTool, which builds it
 * with Program.CreatInstance, takes the FrmMain from the tool's private field, shows the tool and
 * disposes both forms afterwards. The helpers reach private fields and handlers by reflection and
 * sample colours by rendering a control into a bitmap. The tests set controls on the tool or call
 * its handlers and then check FrmMain's bounds or painted pixels. The last test closes the tool
 * and checks that a fresh MainSetting and a second tool read back what was saved.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelreDor.BLL.Test;
using Xunit;

namespace Tests.WinForms
{
    /// <summary>
    /// The screen test tool as the main application opens it: Program.CreatInstance() gives the
    /// dialog FrmTestTool around a new FrmMain, which shows the test pictures.
    /// </summary>
    public class TestToolTests
    {
        /// <summary>
        /// Private and static members are included so that private fields and handlers can be found
        /// by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The name must match exactly; if no field has that name, GetField returns null and the
        /// GetValue call throws.
        /// </summary>
        static object Get(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        static T Get<T>(object o, string name) => (T)Get(o, name);
        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
        /// <summary>
        /// Handlers are called with a null sender and EventArgs.Empty, which fits the usual
        /// (object, EventArgs) signature.
        /// </summary>
        static void Click(object o, string handler) => Call(o, handler, null, EventArgs.Empty);
        /// <summary>
        /// Calling the protected OnKeyDown directly raises KeyDown without focus or a message loop.
        /// </summary>
        static void Key(Control c, Keys k) => Call(c, "OnKeyDown", new KeyEventArgs(k));

        static Color Pixel(Control c, int x, int y)
        {
            // A Bitmap created with only a size is 32bpp ARGB, so the alpha checked by the gray
            // tests is kept.
            using (var bmp = new Bitmap(c.Width, c.Height))
            {
                // DrawToBitmap renders the control itself rather than copying the screen, so
                // covered or off-screen windows still give their colours.
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                return bmp.GetPixel(x, y);
            }
        }

        /// <summary>Opens the tool on its own STA thread, runs the body and disposes both forms.</summary>
        static void WithTool(Action<FrmTestTool, FrmMain, TabControl> body)
        {
            // An exception on the UI thread would otherwise be lost, so it is stored here and
            // rethrown on the test thread.
            Exception err = null;
            var t = new Thread(() =>
            {
                try
                {
                    var tool = Program.CreatInstance();
                    var main = Get<FrmMain>(tool, "_frmMain");
                    try
                    {
                        tool.Show();
                        body(tool, main, Get<TabControl>(tool, "tabControl1"));
                    }
                    finally
                    {
                        tool.Dispose();
                        main.Dispose();
                    }
                }
                catch (Exception e) { err = e; }
            });
            // WinForms needs a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(60000), "the tool hung");
            // The UI-thread exception is wrapped as the inner exception, so its stack trace is
            // kept.
            if (err != null) throw new Exception("on the UI thread", err);
        }

        static void SetBounds(FrmTestTool tool, Rectangle r)
        {
            tool.SetLocation(r.Location);
            tool.SetSize(r.Size);
        }

        [Fact]
        public void DragAndResizeTestWindowWithMouse()
        {
            WithTool((tool, main, tabs) =>
            {
                SetBounds(tool, new Rectangle(50, 50, 256, 256));
                // The press at (100,100) and the move to (110,105) shift the window by (10,5),
                // from (50,50) to (60,55).
                Call(main, "MyMouseDown", main, new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
                Call(main, "MyMouseMove", main, new MouseEventArgs(MouseButtons.Left, 0, 110, 105, 0));
                Assert.Equal(new Point(60, 55), main.Location);

                // A press three pixels from the bottom-right corner, then a move of (20,10),
                // resizes the 256×256 window to 276×266 instead of moving it.
                Call(main, "MyMouseDown", main, new MouseEventArgs(MouseButtons.Left, 1, 253, 253, 0));
                Call(main, "MyMouseMove", main, new MouseEventArgs(MouseButtons.Left, 0, 273, 263, 0));
                Assert.Equal(new Size(276, 266), main.Size);
            });
        }

        [Fact]
        public void AutoGraySweepShowsEveryLevelOfEachChannelInTurn()
        {
            WithTool((tool, main, tabs) =>
            {
                SetBounds(tool, new Rectangle(0, 0, 64, 64));
                Click(tool, "btnAutoGray_Click");
                var gray = Get(tool, "_cGrayTest");
                // Stopping the timer leaves only the test's own calls to Engine_Action, so each
                // tick is one step.
                Call(gray, "Stop");
                Action tick = () => Call(gray, "Engine_Action", null, EventArgs.Empty);
                tick();
                // The level is shown as the alpha of a pure channel colour, so level 0 has alpha 0
                // whatever the channel.
                Assert.Equal(0, Pixel(main, 1, 1).A);           // red 0
                // Ticks 2 to 256 show red 1 to 255, so tick 257 is green 0.
                for (int i = 0; i < 256; i++) tick();
                Assert.Equal(0, Pixel(main, 1, 1).A);           // green starts at 0, not 1
                tick();
                // Tick 258 is green 1.
                Assert.Equal(Color.FromArgb(1, 0, 255, 0), Pixel(main, 1, 1));
                // Ticks 259 to 512 show green 2 to 255, 513 to 768 show blue 0 to 255, and 769
                // shows red 0 again.
                for (int i = 0; i < 511; i++) tick();           // ... blue 255, then red again
                Assert.Equal(0, Pixel(main, 1, 1).A);
                tick();
                // Tick 770 is red 1, so the sweep has wrapped around to red.
                Assert.Equal(Color.FromArgb(1, 255, 0, 0), Pixel(main, 1, 1));
            });
        }

        [Fact]
        public void SingleColourAtChosenLevel()
        {
            WithTool((tool, main, tabs) =>
            {
                tabs.SelectedIndex = 1;
                Get<RadioButton>(tool, "rbGreen").Checked = true;
                Get<NumericUpDown>(tool, "Gray_ColorValue").Value = 128;
                // The chosen level 128 becomes the alpha of pure green.
                Assert.Equal(Color.FromArgb(128, 0, 255, 0), Pixel(main, 1, 1));
            });
        }

        [Fact]
        public void GridLinesTakeDirectionColourSpacingAndScroll()
        {
            WithTool((tool, main, tabs) =>
            {
                SetBounds(tool, new Rectangle(0, 0, 256, 256));
                tabs.SelectedIndex = 2;
                // The line colour is taken from the button's BackColor.
                Get<Button>(tool, "btForeColor").BackColor = Color.Yellow;
                Get<CheckBox>(tool, "cbgridRow").Checked = false;
                Get<CheckBox>(tool, "cbgridleft").Checked = false;
                Get<CheckBox>(tool, "cbgridRight").Checked = false;
                Get<CheckBox>(tool, "cbgridCol").Checked = true;
                Get<NumericUpDown>(tool, "gradSpeed").Value = 5000;
                Get<NumericUpDown>(tool, "gridSpace").Value = 20;
                // With a spacing of 20 and only columns on, x=40 lies on a line, while x=30 and
                // the row y=40 do not.
                Assert.Equal(Color.Yellow.ToArgb(), Pixel(main, 40, 50).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), Pixel(main, 30, 50).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), Pixel(main, 50, 40).ToArgb());

                Get<CheckBox>(tool, "cbgridRow").Checked = true;
                Assert.Equal(Color.Yellow.ToArgb(), Pixel(main, 50, 40).ToArgb());

                Get<NumericUpDown>(tool, "gradSpeed").Value = 10;
                var until = DateTime.Now.AddSeconds(10);
                // DoEvents pumps messages on this thread so the tool's timer can run, for up to 10
                // seconds, until the line has moved off x=40.
                while (Pixel(main, 40, 50).ToArgb() == Color.Yellow.ToArgb() && DateTime.Now < until)
                    Application.DoEvents();
                Assert.NotEqual(Color.Yellow.ToArgb(), Pixel(main, 40, 50).ToArgb());
                tabs.SelectedIndex = 0;
            });
        }

        [Fact]
        public void NumberedCellsFollowCountsAndSizes()
        {
            WithTool((tool, main, tabs) =>
            {
                SetBounds(tool, new Rectangle(0, 0, 256, 256));
                tabs.SelectedIndex = 3;
                Get<Button>(tool, "Address_ForeColor").BackColor = Color.Lime;
                Get<NumericUpDown>(tool, "Address_ColPixel").Value = 40;
                Get<NumericUpDown>(tool, "Address_RowPixel").Value = 30;
                Get<NumericUpDown>(tool, "Adress_RowNum").Value = 1;
                Get<NumericUpDown>(tool, "Adress_ColNum").Value = 2;
                // With 2 columns of 40 and 1 row of 30, x=39 and x=79 are cell edges and y=29 is
                // the bottom edge.
                Assert.Equal(Color.Lime.ToArgb(), Pixel(main, 39, 15).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), Pixel(main, 79, 15).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), Pixel(main, 60, 29).ToArgb());
                // x=119 lies past the second column and y=59 below the only row, so both stay
                // black.
                Assert.Equal(Color.Black.ToArgb(), Pixel(main, 119, 15).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), Pixel(main, 60, 59).ToArgb());
            });
        }

        [Fact]
        public void GradationBarKeysAndStableRepaint()
        {
            WithTool((tool, main, tabs) =>
            {
                SetBounds(tool, new Rectangle(0, 0, 300, 100));
                Click(tool, "btnGrayBar_Click");
                Assert.Equal(Color.FromArgb(10, 0, 0), Pixel(main, 10, 5));
                // The same pixel is sampled twice, so the ramp must come out the same on every
                // paint.
                Assert.Equal(Color.FromArgb(10, 0, 0), Pixel(main, 10, 5));   // a repaint does not shift the ramp
                Key(main, Keys.Left);
                // The Left key raises the level at this point by one, from 10 to 11.
                Assert.Equal(Color.FromArgb(11, 0, 0), Pixel(main, 10, 5));
                Key(main, Keys.Space);
                // Space moves the ramp from red to green.
                Assert.Equal(Color.FromArgb(0, 10, 0), Pixel(main, 10, 5));
                Key(main, Keys.Escape);
                Assert.False(main.Visible);
            });
        }

        [Fact]
        public void FullScreenGradationOpensAndCloses()
        {
            WithTool((tool, main, tabs) =>
            {
                Click(tool, "btnShowPos_Click");
                Assert.False(main.Visible);
                // The full-screen window is found among the open forms by its Name.
                var screen = Application.OpenForms["LocationTest"];
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, screen.Size);
                Assert.Equal(Color.FromArgb(10, 0, 0), Pixel(screen, 10, 5));
                Key(screen, Keys.Space);
                Assert.Equal(Color.FromArgb(0, 10, 0), Pixel(screen, 10, 5));
                Key(screen, Keys.Escape);
                // Escape disposes the full-screen window rather than just hiding it.
                Assert.True(screen.IsDisposed);
            });
        }

        [Fact]
        public void PositionAndSizeBoxesMoveTestWindow()
        {
            WithTool((tool, main, tabs) =>
            {
                tabs.SelectedIndex = 4;
                Get<NumericUpDown>(tool, "Form_x").Value = 30;
                Get<NumericUpDown>(tool, "Form_y").Value = 40;
                Get<NumericUpDown>(tool, "Form_Width").Value = 300;
                Get<NumericUpDown>(tool, "Form_Height").Value = 200;
                Assert.Equal(new Rectangle(30, 40, 300, 200), main.Bounds);
                Click(tool, "btnDefault_Click");
                // The default button puts the window back at (0,0) with a size of 256×256.
                Assert.Equal(new Rectangle(0, 0, 256, 256), main.Bounds);
            });
        }

        [Fact]
        public void SettingsKeptOnCloseAndReadOnNextOpen()
        {
            int x = 0;
            WithTool((tool, main, tabs) =>
            {
                tabs.SelectedIndex = 4;
                // The value chosen always differs from the one an earlier run saved, so the
                // assertion cannot pass on stale data.
                x = main.Left == 33 ? 34 : 33;     // differs from what an earlier run saved
                Get<NumericUpDown>(tool, "Form_x").Value = x;
                Get<NumericUpDown>(tool, "Form_Width").Value = 123;
                // Closing the tool saves the settings.
                tool.Close();
                var type = typeof(FrmMain).Assembly.GetType("BelreDor.BLL.Test.MainSetting");
                // Passing true lets Activator use a non-public constructor, so a fresh MainSetting
                // reads what was just saved.
                var fresh = Activator.CreateInstance(type, true);
                Assert.Equal(x, (int)type.GetProperty("X").GetValue(fresh));
            });
            // A second tool opens with the saved left edge and width of 123.
            WithTool((tool, main, tabs) => Assert.Equal(new Point(x, 123), new Point(main.Left, main.Width)));
        }
    }
}
