/*
 * Plays a list of Flash movies or external programs inside a borderless window whose position and
 * size come from messenger messages. A "PlayerChanged" message goes to SetPlayMode, which picks
 * the starting item and calls PlayItem. A one-second Forms timer then counts seconds in LoopTick
 * and moves through the list, wrapping at the end. Flash items play in the hosted ActiveX control;
 * program items start through one reused Process, and the window hides while they run. A second
 * timer swaps the system cursors while the pointer is over the window, and a window hook answers
 * hit tests so the window can be dragged or resized from any point. Size and position changes are
 * sent back on "PlayerWindowCallBack".
 */
using BelreDor.BLL.Test;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using SoldeTia.Interaction;
using ObnoVan.Interaction;
using FormsTimer = System.Windows.Forms.Timer;
using Point = System.Drawing.Point;
using Process = System.Diagnostics.Process;
using ProcessWindowStyle = System.Diagnostics.ProcessWindowStyle;

namespace BridaTro.Interaction
{
    /// <summary>
    /// PlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerWindow : Window
    {
        /// <summary>
        /// 播放循环计时器
        /// </summary>
        private System.Windows.Forms.Timer tmrPlayLoop;
        /// <summary>
        /// 隐藏光标计时器
        /// </summary>
        private System.Windows.Forms.Timer tmrHideCursor;
        /// <summary>
        /// 仅exe播放
        /// </summary>
        private Process p;
        /// <summary>
        /// True only between starting a program in PlayItem and the next CloseExe, so CloseExe
        /// calls Kill only after a program was actually started.
        /// </summary>
        private bool isPlayExe;
        /// <summary>
        /// Player rectangle copied from the last PlayerChanged message; the delayed thread in
        /// PlayItem reads it to place the program's window.
        /// </summary>
        private PlayerModel player;
        //枚举变量，表示不同的区域
        public enum HitTest
        {
            //错误
            HTERROR = -2,
            //透明
            HTTRANSPARENT = -1,
            //未知区域
            HTNOWHERE = 0,
            //客户区域
            HTCLIENT = 1,
            //标题栏
            HTCAPTION = 2,
            //窗体菜单
            HTSYSMENU = 3,
            //缩放GROW按钮
            HTGROWBOX = 4,
            /// <summary>
            /// Alias of HTGROWBOX; both names map to 4.
            /// </summary>
            HTSIZE = 4,
            //菜单
            HTMENU = 5,
            //水平滚动条
            HTHSCROLL = 6,
            //垂直滚动条
            HTVSCROLL = 7,
            //最小化
            HTMINBUTTON = 8,
            HTMAXBUTTON = 9,
            //左侧边界
            HTLEFT = 10,
            //右侧边界
            HTRIGHT = 11,
            //上侧边界
            HTTOP = 12,
            //左上角
            HTTOPLEFT = 13,
            //右上角
            HTTOPRIGHT = 14,
            //下侧边界
            HTBOTTOM = 15,
            //左下角
            HTBOTTOMLEFT = 16,
            //右下角
            HTBOTTOMRIGHT = 17,
            //边界
            HTBORDER = 18,
            /// <summary>
            /// Alias names: HTREDUCE and HTZOOM equal the minimize and maximize codes, and
            /// HTSIZEFIRST and HTSIZELAST bound the edge and corner range 10 to 17.
            /// </summary>
            HTREDUCE = HTMINBUTTON,
            HTZOOM = HTMAXBUTTON,
            HTSIZEFIRST = HTLEFT,
            HTSIZELAST = HTBOTTOMRIGHT,
            //对象
            HTOBJECT = 19,
            //关闭
            HTCLOSE = 20,
            //帮助,?标志
            HTHELP = 21
        }
        //捕获消息
        private const int WM_NCHITTEST = 0x0084;

        //定义一些变量用于定位鼠标的活动
        readonly int agWidth = 12;
        /// <summary>
        /// The corner zone (agWidth, 12) and the edge zone (4) are measured inward from each border
        /// in WndProc; corners are tested first, so a point within 12 of two borders counts as a
        /// corner, not an edge.
        /// </summary>
        readonly int bThickness = 4;
        /// <summary>
        /// Replaced as a whole on every PlayerChanged message; playIndex indexes into it, so the
        /// list must be non-empty wherever flashList[playIndex] is read.
        /// </summary>
        private List<FlashModel> flashList;

        /// <summary>
        /// Index of the current item; it keeps its previous value when a requested item is not
        /// found in a new list, unless that list is too short for it, which brings it back to 0.
        /// </summary>
        private int playIndex;

        /// <summary>
        /// Seconds the current item should run (PlayTime minutes times 60), and seconds it has run
        /// so far, counted one per loop-timer tick.
        /// </summary>
        private int totalLoopTimes;
        private int currLoopTimes;
        /// <summary>
        /// Reused by WndProc to hold the decoded screen point of each hit-test message.
        /// </summary>
        private Point mousePoint = new Point();


        /// <summary>
        /// Places the window at the rectangle in view.PlayerList.PlayerInfo and registers the
        /// messenger handlers. The timers those handlers use are created only in Window_Loaded, so
        /// messages that start or stop playback must not arrive before the window has loaded.
        /// </summary>
        public PlayerWindow(List<object> obj, PlayerViewModel view)
        {
            InitializeComponent();
            // One Process object serves every program item; PlayItem changes only FileName before
            // each Start.
            p = new System.Diagnostics.Process();
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            axFlashPlayer.BackgroundColor = 0x000000;
            axFlashPlayer.ScaleMode = 0;
           

            this.DataContext = view;
            Left = view.PlayerList.PlayerInfo.LocationX;
            Top = view.PlayerList.PlayerInfo.LocationY;
            Width = view.PlayerList.PlayerInfo.PlayerWidth;
            Height = view.PlayerList.PlayerInfo.PlayerHeight;
            // Moves the system cursor to the sent screen coordinates, so the synthesized click
            // below lands at that point.
            Messenger.Default.Register<Point>(this, "RefreshCursorPoint", (param) =>
            {
                System.Windows.Forms.Cursor.Position = new System.Drawing.Point(param.X, param.Y);
                //左键按下并抬起
                NativeMethods.mouse_event(6, param.X, param.Y, 0, 0);
            });
            // Forwards a string into the running movie as a call to its toswfString function. Any
            // failure, such as no loaded movie or a disposed control, is swallowed, so this
            // message never throws.
            Messenger.Default.Register<string>(this, "ShockwaveCall", (param) =>
            {
                try
                {
                    string methodname = "toswfString";
                    var data = EncodeInvoke(methodname, param);
                    axFlashPlayer.CallFunction(data);
                }
                catch (Exception)
                {

                }
            });
            // Moves a running program's window first, then this window, to the new rectangle. The
            // program moves only when the current item is a program, the cursor timer is on
            // (StopPlay turns it off) and the program has a main window handle. flashList must
            // already have been set by a PlayerChanged message.
            Messenger.Default.Register<PlayerListModel>(this, "LocationChanged", (param) =>
            {
                if (flashList.Count != 0 && flashList[playIndex].IsExeFile && tmrHideCursor.Enabled)
                {
                    if (p != null)
                    {
                        if (p.MainWindowHandle != IntPtr.Zero)
                        {
                            NativeMethods.MoveWindow(p.MainWindowHandle, param.PlayerInfo.LocationX, param.PlayerInfo.LocationY, param.PlayerInfo.PlayerWidth, param.PlayerInfo.PlayerHeight, false);
                        }
                    }
                }
                Left = param.PlayerInfo.LocationX;
                Top = param.PlayerInfo.LocationY;
                Width = param.PlayerInfo.PlayerWidth;
                Height = param.PlayerInfo.PlayerHeight;
            });
            Messenger.Default.Register<PlayerListModel>(this, "PlayerChanged", (param) =>
            {
                SetPlayMode(param);
            });
            // Stops the timers, the Flash control and any program before closing, so nothing keeps
            // running after the window is gone.
            Messenger.Default.Register<bool>(this, "ClosePlayerWindow", (param) =>
            {
                StopPlay();
                Close();
            });
            // Each message type and token pair is unregistered on its own, because Unregister with
            // a token removes only the handlers for that type and token.
            Unloaded += (sender, e) => Messenger.Default.Unregister<Point>(this, "RefreshCursorPoint");
            Unloaded += (sender, e) => Messenger.Default.Unregister<string>(this, "ShockwaveCall");
            Unloaded += (sender, e) => Messenger.Default.Unregister<PlayerListModel>(this, "LocationChanged");
            Unloaded += (sender, e) => Messenger.Default.Unregister<PlayerListModel>(this, "PlayerChanged");
            Unloaded += (sender, e) => Messenger.Default.Unregister<bool>(this, "ClosePlayerWindow");
        }


        /// <summary>
        /// 窗体加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handle exists by Loaded because OnSourceInitialized has already run; it is
            // passed to BorderHelper.SetWindowNoBorder.
            var wih = new WindowInteropHelper(this);
            BorderHelper.SetWindowNoBorder((IntPtr)(wih.Handle));
            // One-second interval, because LoopTick counts each tick as one second against
            // PlayTime * 60.
            tmrPlayLoop = new System.Windows.Forms.Timer();
            tmrPlayLoop.Interval = 1000;
            tmrPlayLoop.Tick += tmrPlayLoop_Tick;



            // Polls the cursor every 100 ms from window load onward, so cursor swapping happens
            // even before anything plays.
            tmrHideCursor = new System.Windows.Forms.Timer();
            tmrHideCursor.Interval = 100;
            tmrHideCursor.Tick += TmrHideCursor_Tick;
            tmrHideCursor.Enabled = true;
        }

        /// <summary>
        /// 设置播放模式
        /// </summary>
        /// <param name="param"></param>
        private void SetPlayMode(PlayerListModel param)
        {
            // The list and the rectangle are replaced for every flag value, even when nothing
            // starts.
            flashList = param.FlashList;
            player = param.PlayerInfo;
            if (playIndex >= flashList.Count)
            {
                playIndex = 0;
            }
            // Flag 1 starts or restarts playback and flag 2 stops it; any other value only updates
            // flashList and player.
            if (param.OperationFlag == 1)
            {
                // An empty list returns before playIndex is used and leaves the loop timer as it
                // was; the tick handler stops it later.
                if (flashList.Count == 0)
                {
                    return;
                }
                if (tmrPlayLoop.Enabled)
                {
                    tmrPlayLoop.Enabled = false;
                }
                // Finds the requested item by == comparison. For example, PlayItem equal to the
                // third entry gives playIndex 2. A null PlayItem gives 0, and an item not in the
                // list leaves playIndex as it is (0 if the list was too short for it).
                for (int i = 0; i < flashList.Count; i++)
                {
                    if (param.PlayItem == null)
                    {
                        playIndex = 0;
                        break;
                    }
                    if (flashList[i] == param.PlayItem)
                    {
                        playIndex = i;
                        break;
                    }
                }
                PlayItem(flashList[playIndex]);
                // Counters reset after PlayItem so the new item gets its full PlayTime; the cursor
                // timer is re-enabled because StopPlay turns it off.
                totalLoopTimes = 0;
                currLoopTimes = 0;
                tmrPlayLoop.Enabled = true;
                tmrHideCursor.Enabled = true;
            }
            else if (param.OperationFlag == 2)
            {
                StopPlay();
            }
        }

        /// <summary>
        /// 光标显示计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TmrHideCursor_Tick(object sender, EventArgs e)
        {
            // Position relative to flashWindow in device-independent units; when both coordinates
            // are positive, SPI_SETCURSORS reloads the standard system cursors.
            System.Windows.Point mousePt = Mouse.GetPosition(flashWindow);
            if (mousePt.X > 0 && mousePt.Y > 0)
            {
                Win32.SystemParametersInfo(Win32.SPI_SETCURSORS, 0, IntPtr.Zero, Win32.SPIF_SENDWININICHANGE);
            }
            else
            {
                // Otherwise compares the screen cursor position with Left, Top, Width and Height.
                // Inside, the arrow and I-beam cursors are replaced by an icon built from
                // lucency.jpg in the startup folder; outside, they are reloaded. Example: with Top
                // 50 and Height 600, Y from 50 to 650 counts as inside.
                var mousePoint = System.Windows.Forms.Cursor.Position;
                if (mousePoint.X >= Left && mousePoint.X < Left + Width && mousePoint.Y >= Top && mousePoint.Y <= Top + Height)
                {
                    Bitmap bmp = new Bitmap(System.Windows.Forms.Application.StartupPath + "\\\\lucency.jpg", true);
                    var cur = new System.Windows.Forms.Cursor(bmp.GetHicon());
                    Win32.SetSystemCursor(cur.Handle, Win32.OCR_NORMAL);
                    Win32.SetSystemCursor(cur.Handle, Win32.OCR_IBEAM);
                }
                else
                {
                    Win32.SystemParametersInfo(Win32.SPI_SETCURSORS, 0, IntPtr.Zero, Win32.SPIF_SENDWININICHANGE);
                }
            }
        }

        /// <summary>
        /// 闪城做AuthorPlayer方法调用  需要  调用函数时连 参数都要打包
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        private string EncodeInvoke(string methodName, string arg)
        {
            var strWriter = new System.Text.StringBuilder();
            {
                using (var w = new System.Xml.XmlTextWriter(new System.IO.StringWriter(strWriter)))
                {
                    w.WriteStartElement("invoke");
                    w.WriteAttributeString("name", methodName);              //方法名
                    w.WriteAttributeString("returntype", "xml");
                    w.WriteStartElement("arguments");
                    {
                        {
                            w.WriteStartElement("string");           //参数
                            w.WriteString(arg);
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                    w.Flush();
                    w.Close();
                }
            }
            return strWriter.ToString();
        }
        /// <summary>
        /// 播放计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrPlayLoop_Tick(object sender, EventArgs e)
        {
            // SetPlayMode returns early on an empty list without stopping this timer, so the tick
            // stops it here instead of indexing an empty list. The play list window edits the same
            // list, so an item removed during playback can also leave playIndex past its end.
            if (flashList.Count == 0)
            {
                tmrPlayLoop.Enabled = false;
                return;
            }
            if (playIndex >= flashList.Count)
            {
                playIndex = 0;
            }
            LoopTick();
        }

        /// <summary>
        /// 播放计时时间
        /// </summary>
        private void LoopTick()
        {
            // Example: with PlayTime 2 the total is 120. The counter climbs from 0 to 120, and the
            // next tick switches items, so each item runs about 121 seconds. With 3 items, index 2
            // wraps to 0. A PlayTime of 0 stops the timer, and the current item keeps playing
            // until the next PlayerChanged.
            FlashModel currModel = flashList[playIndex];
            if (currModel.PlayTime != 0)
            {
                totalLoopTimes = currModel.PlayTime * 60;
                if (currLoopTimes >= totalLoopTimes)
                {
                    if (playIndex + 1 == flashList.Count)
                    {
                        playIndex = 0;
                    }
                    else
                    {
                        playIndex += 1;
                    }
                    PlayItem(flashList[playIndex]);
                    currLoopTimes = 0;
                }
                else
                {
                    currLoopTimes += 1;
                }
            }
            else
            {
                tmrPlayLoop.Enabled = false;
            }
        }

        /// <summary>
        /// 播放素材(当前索引播放)
        /// </summary>
        /// <param name="model"></param>
        private void PlayItem(FlashModel model)
        {
            // Reads flashList[playIndex] rather than model; every caller passes that same entry.
            // If the file is missing, nothing changes and the previous item keeps playing, while
            // the caller still resets the counter.
            if (!File.Exists(flashList[playIndex].FilePath))
            {
                return;
            }
            if (flashList[playIndex].IsExeFile)
            {
                if (p != null)
                {
                    // Kills any previous program, then restarts the shared Process with the new
                    // path.
                    CloseExe();
                    p.StartInfo.FileName = flashList[playIndex].FilePath;
                    p.Start();
                    isPlayExe = true;
                    // Waits eight seconds off the UI thread for the program to create its main
                    // window, then moves that window to the player rectangle; any exception is
                    // written to the console.
                    new System.Threading.Thread(() =>
                    {
                        System.Threading.Thread.Sleep(8000);
                        try
                        {
                            if (!p.HasExited)
                            {
                                if (p.MainWindowHandle != IntPtr.Zero)
                                {
                                    NativeMethods.MoveWindow(p.MainWindowHandle, player.LocationX, player.LocationY, player.PlayerWidth, player.PlayerHeight, false);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.ToString());
                        }
                    }).Start();
                    // The Flash control is disposed and this window hidden while a program runs;
                    // the Flash branch below creates a new control when needed.
                    if (axFlashPlayer != null)
                    {
                        if (!axFlashPlayer.IsDisposed)
                        {
                            axFlashPlayer.Stop();
                            axFlashPlayer.Dispose();
                        }
                    }
                    Visibility = Visibility.Hidden;
                }
            }
            else
            {
                CloseExe();
                // A disposed control cannot be reused, so a new one is created and attached as the
                // host's child.
                if (axFlashPlayer == null || axFlashPlayer.IsDisposed)
                {
                    axFlashPlayer = new AxShockwaveFlashObjects.AxShockwaveFlash();
                    flashWindow.Child = axFlashPlayer;
                }

                // Gives the host its full area back, which StopPlay and Window_SizeChanged shrink
                // through the right and bottom margins.
                flashWindow.Margin = new Thickness(0, 0, 0, 0);
                Visibility = Visibility.Visible;
                axFlashPlayer.BackgroundColor = 0x000000;
                axFlashPlayer.Stop();
                axFlashPlayer.Movie = model.FilePath;
                axFlashPlayer.Play();
            }
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        private void StopPlay()
        {
            // Stops both timers, so after a stop nothing advances items or swaps cursors, and
            // reloads the system cursors that the cursor timer may have replaced.
            if (tmrPlayLoop.Enabled)
            {
                tmrPlayLoop.Enabled = false;
            }
            if (tmrHideCursor.Enabled)
            {
                tmrHideCursor.Enabled = false;
                Win32.SystemParametersInfo(Win32.SPI_SETCURSORS, 0, IntPtr.Zero, Win32.SPIF_SENDWININICHANGE);
            }
            if (axFlashPlayer != null)
            {
                if (!axFlashPlayer.IsDisposed)
                {
                    axFlashPlayer.Stop();
                    axFlashPlayer.Dispose();
                }
            }
            // Margins of Width-1 and Height-1 leave the host about one unit square in the top-left
            // corner; for an 800 by 600 window that means 799 and 599.
            flashWindow.Margin = new Thickness(0, 0, Width - 1, Height - 1);
            CloseExe();
            // Shown again in case a program item had hidden the window.
            Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 关闭exe播放
        /// </summary>
        private void CloseExe()
        {
            // Any exception from Kill is ignored, and the flag is cleared either way.
            if (isPlayExe)
            {
                try
                {
                    p.Kill();
                }
                catch
                {
                }
            }
            isPlayExe = false;
        }

        /// <summary>
        /// 在控件加载完成后才启动Hook
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The hook needs the HwndSource, which exists only from this point on, so it is added
            // here and not in the constructor.
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }
        /// <summary>
        /// Answers WM_NCHITTEST by comparing the screen point with Left, Top, ActualWidth and
        /// ActualHeight. A point within 12 of two borders gives a corner, within 4 of one border
        /// gives that edge, and anywhere else gives HTCAPTION, so a drag anywhere moves the window.
        /// With Left 100 and Top 50: (108, 58) gives HTTOPLEFT, (103, 300) gives HTLEFT and (105,
        /// 300) gives HTCAPTION. Other messages return zero and leave handled false.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            //如果消息为设定的消息 则将句柄设置为已处理 并返回对应的区域值
            if (msg == WM_NCHITTEST)
            {
                //获取鼠标在窗体上的坐标
                mousePoint.X = (short)(lParam.ToInt32() & 0xFFFF);
                // X comes from the low 16 bits and is read as a short so it can be negative; Y is
                // the high 16 bits, and the shift on a signed int keeps its sign.
                mousePoint.Y = (lParam.ToInt32() >> 16);
                // Every WM_NCHITTEST is answered here, so the default frame handling never sees
                // it.
                handled = true;

                //判断左上角
                if (mousePoint.Y - this.Top <= agWidth && mousePoint.X - this.Left <= agWidth)
                {
                    return new System.IntPtr((int)HitTest.HTTOPLEFT);
                }
                //左下角
                else if ((this.ActualHeight + this.Top - mousePoint.Y <= agWidth) && mousePoint.X - this.Left <= agWidth)
                {
                    return new System.IntPtr((int)HitTest.HTBOTTOMLEFT);
                }
                //右上角
                else if (mousePoint.Y - this.Top <= agWidth && this.ActualWidth + this.Left - mousePoint.X <= agWidth)
                {
                    return new System.IntPtr((int)HitTest.HTTOPRIGHT);
                }
                //右下角
                else if (this.ActualWidth + this.Left - mousePoint.X <= agWidth && this.ActualHeight + this.Top - mousePoint.Y <= agWidth)
                {
                    return new System.IntPtr((int)HitTest.HTBOTTOMRIGHT);
                }
                //左边
                else if (mousePoint.X - this.Left <= this.bThickness)
                {
                    return new System.IntPtr((int)HitTest.HTLEFT);
                }
                //右边
                else if (this.ActualWidth + this.Left - mousePoint.X <= bThickness)
                {
                    return new System.IntPtr((int)HitTest.HTRIGHT);
                }
                //上边
                else if (mousePoint.Y - this.Top <= bThickness)
                {
                    return new System.IntPtr((int)HitTest.HTTOP);
                }
                //下边
                else if (this.ActualHeight + this.Top - mousePoint.Y <= bThickness)
                {
                    return new System.IntPtr((int)HitTest.HTBOTTOM);
                }
                else
                {
                    return new IntPtr((int)HitTest.HTCAPTION);
                }
            }
            else
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Sends the new rectangle on PlayerWindowCallBack. When the configured width is 1 and
        /// Width is 2, it reports 1, and the same applies to height, so a configured 1 comes back
        /// as 1. DataContext must be a PlayerViewModel.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlayerViewModel model = this.DataContext as PlayerViewModel;
            int height = (int)Height;
            int width = (int)Width;
            if (model.PlayerList.PlayerInfo.PlayerWidth == 1 && Width == 2)
            {
                width = 1;
            }
            if (model.PlayerList.PlayerInfo.PlayerHeight == 1 && Height == 2)
            {
                height = 1;
            }
            PlayerModel para = new PlayerModel() { LocationX = (int)Left, LocationY = (int)Top, PlayerHeight = height, PlayerWidth = width };
            Messenger.Default.Send<PlayerModel>(para, "PlayerWindowCallBack");
            // When nothing is playing, shrinks the host to about one unit as StopPlay does; a zero
            // size gets margins of 1.
            if (!model.PlayerList.IsPlaying)
            {
                if (Width > 0 & Height > 0)
                {
                    flashWindow.Margin = new Thickness(0, 0, Width - 1, Height - 1);
                }
                else
                {
                    flashWindow.Margin = new Thickness(0, 0, 1, 1);
                }
            }
        }


        /// <summary>
        /// Sends position changes the same way, but without the 1-versus-2 adjustment.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            PlayerModel para = new PlayerModel() { LocationX = (int)Left, LocationY = (int)Top, PlayerHeight = (int)Height, PlayerWidth = (int)Width };
            Messenger.Default.Send<PlayerModel>(para, "PlayerWindowCallBack");
        }

        
    }

    /// <summary>
    /// P/Invoke declarations for the user32 calls that swap and restore cursors. SetSystemCursor
    /// replaces the system cursor with the given id, SystemParametersInfo with SPI_SETCURSORS
    /// reloads the system cursors, and SPIF_SENDWININICHANGE broadcasts the change.
    /// </summary>
    public class Win32
    {
        /// <summary>
        /// Normal Select
        /// </summary>
        public const uint OCR_NORMAL = 32512;

        /// <summary>
        /// Text Select
        /// </summary>
        public const uint OCR_IBEAM = 32513;

        /// <summary>
        /// 指针样式
        /// </summary>
        public const uint SPI_SETCURSORS = 0x57;

        /// <summary>
        /// 即时生效无需重启
        /// </summary>
        public const uint SPIF_SENDWININICHANGE = 0x2;

        [DllImport("User32.DLL")]
        public static extern bool SetSystemCursor(IntPtr hcur, uint id);

        [DllImport("User32.DLL")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);
    }
}
