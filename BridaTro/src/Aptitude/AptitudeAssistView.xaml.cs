/*
 * Shows a topmost window, placed at screen coordinates (0,0), that marks scan progress on gdAssist
 * one step at a time: a dot-by-dot raster (global or single-line), then scan-line blocks,
 * data-group bands and clock-line bands, and it can also fill the background with a solid colour.
 * Each mode has a Reset method that removes that mode's old rectangles, builds a blinking marker
 * and starts the mode's timer. Its Draw method leaves a white rectangle where the marker was and
 * moves the marker one step on, and its Rollback method removes the newest rectangle and moves the
 * marker back. All modes share m_pathShine, the blink flag m_bShowPoint and the 500 ms
 * DispatcherTimers, and they read sizes and direction from the view model's MicroAdvancedData, so
 * Window_Loaded must have run with that view model as DataContext before any mode is used.
 * Finishing the single-line raster chains into ResetScanLine when m_nScanNumMultiplier is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using WinForms = System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Shell;
using Point = System.Drawing.Point;
using Size = System.Windows.Size;

using SoldeTia;
using SoldeTia.Aptitude;
using ObnoVan.Aptitude;
using ObnoVan;


namespace BridaTro.Aptitude
{
    #region 
    public partial class AptitudeAssistView : Window
    {
        /// <summary>
        /// ScanDot控件的ViewModel
        /// </summary>
        private AptitudeAssistViewModel m_vmAssist;
        /// <summary>
        /// One timer per mode, all created in Window_Loaded with a 500 ms interval. Their Tick
        /// handlers only toggle the marker between white and black, so the timers drive the blink,
        /// while stepping happens only through the Draw and Rollback calls.
        /// </summary>
        private DispatcherTimer tmSingleLine, tmGlobal, tmGroupLine, tmScanLine, tmClockLine;

        #region
        /// <summary>
        /// Cell the marker sits on in the global and single-line modes. Cells already drawn lie
        /// before it in row order, from (0,0) up to but not including this point. It is a
        /// System.Drawing.Point, so both coordinates are integers.
        /// </summary>
        private Point m_ptCurDraw;
        /// <summary>
        /// Blink phase shared by every timer: false means the next tick paints the marker white,
        /// true means black. Only the global and single-line Reset methods set it back to false;
        /// the other modes start from whatever phase was left.
        /// </summary>
        private bool m_bShowPoint;

        /// <summary>
        /// Rectangles drawn by the global and single-line modes, in drawing order, so Rollback can
        /// take the newest one off the end.
        /// </summary>
        List<System.Windows.Controls.Grid> m_listLinePaths;
        /// <summary>
        /// Rectangles drawn by the scan-line mode, in drawing order; emptied only by ResetScanLine.
        /// </summary>
        List<System.Windows.Controls.Grid> m_listScanPaths;
        /// <summary>
        /// Rectangles drawn by the group-line mode, in drawing order; emptied only by
        /// ResetGroupLine.
        /// </summary>
        List<System.Windows.Controls.Grid> m_listGroupPaths;
        /// <summary>
        /// Rectangles drawn by the clock-line mode, in drawing order; emptied only by
        /// ResetClockLine.
        /// </summary>
        List<System.Windows.Controls.Grid> m_listClockPaths;
        /// <summary>
        /// The single blinking marker. Each Reset method builds a new one sized for its mode, and
        /// the Draw and Rollback methods only move and resize it, so one reference is reused by
        /// whichever mode ran last.
        /// </summary>
        private System.Windows.Controls.Grid m_pathShine;
        /// <summary>
        /// Brushes shared by all rectangles; the timers swap the marker between this one and
        /// m_bhBlack.
        /// </summary>
        private SolidColorBrush m_bhWhite;
        private SolidColorBrush m_bhBlack;
        /// <summary>
        /// Creates only the brushes and empty lists. The timers and m_vmAssist are set in
        /// Window_Loaded, so any method that uses them needs the window to have loaded first.
        /// </summary>
        public AptitudeAssistView()
        {
            InitializeComponent();
            m_bhWhite = new SolidColorBrush(System.Windows.Media.Colors.White);
            m_bhBlack = new SolidColorBrush(System.Windows.Media.Colors.Black);
            m_listLinePaths = new List<System.Windows.Controls.Grid>();
            m_listScanPaths = new List<System.Windows.Controls.Grid>();
            m_listGroupPaths = new List<System.Windows.Controls.Grid>();
            m_listClockPaths = new List<System.Windows.Controls.Grid>();
        }
        /// <summary>
        /// Raster bounds for the global and single-line modes. A point steps right until X equals
        /// m_nMaxX - 1, then wraps to column 0 of the next row, and the raster is finished once Y
        /// reaches m_nMaxY.
        /// </summary>
        private int m_nMaxX { get; set; }
        private int m_nMaxY { get; set; }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Together with Left and Top set to 0 below, this keeps the window above other windows
            // with its top-left corner at the screen origin.
            this.Topmost = true;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.Left = 0;
            this.Top = 0;
            // Direct cast: a DataContext of another type throws InvalidCastException here, and a
            // null DataContext leaves m_vmAssist null, so every later mode call fails when it
            // reads MicroAdvancedData.
            m_vmAssist = (AptitudeAssistViewModel)this.DataContext;

            // The timers are created stopped; each mode's Reset method starts its own timer, and
            // StopAllTimer stops them all.
            tmSingleLine = new DispatcherTimer();
            tmSingleLine.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmSingleLine.Tick += new EventHandler(tmSingleLine_Tick);

            tmGlobal = new DispatcherTimer();
            tmGlobal.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmGlobal.Tick += new EventHandler(tmGlobal_Tick);

            tmGroupLine = new DispatcherTimer();
            tmGroupLine.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmGroupLine.Tick += new EventHandler(tmGroupLine_Tick);

            tmScanLine = new DispatcherTimer();
            tmScanLine.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmScanLine.Tick += new EventHandler(tmScanLine_Tick);

            tmClockLine = new DispatcherTimer();
            tmClockLine.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmClockLine.Tick += new EventHandler(tmClockLine_Tick);
        }
        public void SetSize(Size size)
        {
            // Width and Height are in WPF device-independent units, the same units used for the
            // rectangle margins and sizes below.
            this.Width = size.Width;
            this.Height = size.Height;

        }
        
        /// <summary>
        /// 修改背景颜色
        /// 区分LCD用的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangeState(object sender, EventArgs e)
        {
            // Unboxing cast, so sender must be a boxed int or this throws InvalidCastException. A
            // value of 1 selects black, and every other value selects white.
            if ((int)sender == 1)
            {
                gdAssist.Background = System.Windows.Media.Brushes.Black;
            }
            else
            {
                gdAssist.Background = System.Windows.Media.Brushes.White;
            }
        }
        public void ChangeColorRGB(object sender, EventArgs e)
        {
            // Same unboxing rule as ChangeState. 0 gives black, 1 red, 2 Lime (full-intensity
            // green), and any other value, negatives included, gives blue.
            int nIindex = (int)sender;
            if (nIindex == 0)
            {
                gdAssist.Background = System.Windows.Media.Brushes.Black;
            }
            else if (nIindex == 1)
            {
                gdAssist.Background = System.Windows.Media.Brushes.Red;
            }
            else if (nIindex == 2)
            {
                gdAssist.Background = System.Windows.Media.Brushes.Lime;
            }
            else
            {
                gdAssist.Background = System.Windows.Media.Brushes.Blue;
            }
        }

        #region 
        private void StopAllTimer()
        {
            // Stops the timers of every mode so a marker left by an earlier mode stops blinking.
            // The timers exist only after Window_Loaded; before that the first Stop call throws
            // NullReferenceException.
            tmGlobal.Stop();
            tmGroupLine.Stop();
            tmSingleLine.Stop();
            tmScanLine.Stop();
            tmClockLine.Stop();
        }
        /// <summary>
        /// 重置扫描点
        /// 停止timer，初始化参数，清空扫描点显示
        /// </summary>
        public void StopScanDot()
        {
            StopAllTimer();
            Console.WriteLine("ResetDraw");
            m_listLinePaths.Clear();
            // Clears every child of gdAssist, but only m_listLinePaths is emptied. The scan, group
            // and clock lists keep their entries until their own Reset methods run, and
            // m_pathShine still refers to the marker that was just removed.
            gdAssist.Children.Clear();
            m_ptCurDraw = new Point(0, 0);
        }
        /// <summary>
        /// 绘制矩形
        /// </summary>
        /// <param name="bh">颜色</param>
        /// <param name="x">X位置</param>
        /// <param name="y">Y位置</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        protected System.Windows.Controls.Grid DraingRectangle(SolidColorBrush bh, double x, double y, double width, double height)
        {
            // Each mark is a Grid with top-left alignment and a left/top Margin, so (x, y) are
            // offsets from the top-left of gdAssist's layout area. The element is not attached
            // here; the caller adds it to Children and, where needed, to a list.
            System.Windows.Controls.Grid path = new System.Windows.Controls.Grid
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Margin = new Thickness(x, y, 0f, 0),
                Width = width,
                Height = height,
                Background = bh
            };
            return path;
        }
        protected void MoveShine(System.Windows.Controls.Grid grid, double x, double y, double width, double height)
        {
            // Moves and resizes the existing element in place instead of replacing it, so the
            // marker keeps its slot in Children and its current blink colour.
            grid.Margin = new Thickness(x, y, 0f, 0);
            grid.Width = width;
            grid.Height = height;
        }
        #endregion

        public void ResetGlobalDraw(object sender, EventArgs e)
        {
            StopAllTimer();
            // Bounds for this mode come from m_nLoadX and m_nLoadY, not from the dot counts that
            // ResetSingleLine uses.
            m_nMaxX = m_vmAssist.MicroAdvancedData.m_nLoadX;
            m_nMaxY = m_vmAssist.MicroAdvancedData.m_nLoadY;
            // Clearing every child also removes rectangles of the scan, group and clock modes,
            // while their lists keep their entries.
            gdAssist.Children.Clear();
            m_listLinePaths.Clear();
            m_ptCurDraw = new Point(0, 0);

            // A new 1×1 white marker at (0,0); m_bShowPoint set to false makes the first tick
            // repaint it white.
            m_pathShine = DraingRectangle(m_bhWhite, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
            gdAssist.Children.Add(m_pathShine);
            m_bShowPoint = false;
            // tmGlobal_Tick blinks the marker only for the RIGHT_DOWN direction, so in other
            // directions the marker stays white.
            tmGlobal.Start();
        }
        public void DrawGlobalDot(object sender, EventArgs e)
        {
            Point ptCurDraw = new Point(m_ptCurDraw.X, m_ptCurDraw.Y);

            // Once the raster is finished, with Y at m_nMaxY, further calls do nothing.
            if (ptCurDraw.Y >= m_nMaxY)
            {
                return;
            }

            // Row-order step. With m_nMaxX = 3 and m_nMaxY = 2, (2,0) goes to (0,1). After (2,1)
            // is drawn the point becomes (0,2), which ends the raster after 6 dots.
            if (ptCurDraw.X == m_nMaxX - 1)
            {
                m_ptCurDraw = new Point(0, ptCurDraw.Y + 1);
            }
            else
            {
                m_ptCurDraw = new Point(ptCurDraw.X + 1, ptCurDraw.Y);
            }
            // RollbackGlobalPoint takes the same lock, so the list and gdAssist.Children are
            // changed together under one monitor.
            lock (m_listLinePaths)
            {
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                // The white mark goes at ptCurDraw, the cell just passed, while the marker has
                // already moved to the next cell.
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, ptCurDraw.X, ptCurDraw.Y, 1, 1);
                m_listLinePaths.Add(path);
                gdAssist.Children.Add(path);
                // When this step wrapped past the last row, the timer stops and the marker is
                // taken off the grid. The point is left at (0, m_nMaxY), which RollbackGlobalPoint
                // treats as the finished state.
                if (m_ptCurDraw.Y >= m_nMaxY)
                {
                    tmGlobal.Stop();
                    gdAssist.Children.Remove(m_pathShine);
                }
            }
        }
        /// <summary>
        /// 撤销扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RollbackGlobalPoint(object sender, EventArgs e)
        {
            Console.WriteLine("RollbackPoint");
            Point ptCurDraw = new Point(m_ptCurDraw.X, m_ptCurDraw.Y);

            // Undoing from the finished state needs a marker again, because DrawGlobalDot removed
            // the old one. A new marker, black at first, is added at the current point and the
            // timer restarts before the step back below.
            if (ptCurDraw.X == m_nMaxX || ptCurDraw.Y == m_nMaxY)
            {
                m_pathShine = DraingRectangle(m_bhBlack, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                gdAssist.Children.Add(m_pathShine);
                tmGlobal.Start();
            }

            // At the origin there is nothing to undo. The finished-state branch above runs before
            // this check.
            if (ptCurDraw.X == 0 && ptCurDraw.Y == 0)
            {
                return;
            }
            // Stepping back from column 0 moves to the last column of the previous row; with
            // m_nMaxX = 3, (0,2) becomes (2,1).
            if (ptCurDraw.X == 0)
            {
                m_ptCurDraw = new Point(m_nMaxX - 1, ptCurDraw.Y - 1);
            }
            else
            {
                m_ptCurDraw = new Point(ptCurDraw.X - 1, ptCurDraw.Y);
            }
            lock (m_listLinePaths)
            {
                // With an empty list the point has still moved back, but no rectangle is removed
                // and the marker is not moved.
                if (m_listLinePaths.Count == 0)
                {
                    return;
                }
                // The newest rectangle sits on the cell the point just moved back to. Removing it
                // and moving the marker onto that cell puts the display back one step.
                int nCount = m_listLinePaths.Count - 1;
                gdAssist.Children.Remove(m_listLinePaths[nCount]);
                m_listLinePaths.RemoveAt(nCount);
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
            }
        }
        /// <summary>
        /// 定时器扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmGlobal_Tick(object sender, EventArgs e)
        {
            double X = m_ptCurDraw.X;
            double Y = m_ptCurDraw.Y;
            // Blinks only for the RIGHT_DOWN direction; in any other direction the marker keeps
            // its last colour.
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
        }
        #region 绘制Single
        #region 按钮属性
        public void ResetSingleLine(object sender, EventArgs e)
        {
            StopAllTimer();

            // Bounds are set only for the two supported directions; any other direction keeps
            // m_nMaxX and m_nMaxY from the previous reset. The width includes m_nEmptyDotX: with
            // m_nDotX = 8, m_nEmptyDotX = 2 and m_nDotY = 4, the raster is 10×4, or 40 dots.
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION
                || m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                m_nMaxX = m_vmAssist.MicroAdvancedData.m_nDotX + m_vmAssist.MicroAdvancedData.m_nEmptyDotX;
                m_nMaxY = m_vmAssist.MicroAdvancedData.m_nDotY;
            }

            m_ptCurDraw = new Point(0, 0);
            // Clearing every child also removes rectangles left by the scan, group and clock
            // modes, while their lists keep their entries.
            gdAssist.Children.Clear();
            m_listLinePaths.Clear();

            m_pathShine = DraingRectangle(m_bhWhite, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
            gdAssist.Children.Add(m_pathShine);
            m_bShowPoint = false;
            // Zeroes the scan-line index. ResetScanLine, reached from the end of this raster, sets
            // it to 1 before it draws anything.
            m_nCurScanLineIndex = 0;
            // Setting IsEnabled to true starts the timer, just as Start() would.
            tmSingleLine.IsEnabled = true;
        }
        public void DrawSingleDot(object sender, EventArgs e)
        {
            Point ptCur = new Point(m_ptCurDraw.X, m_ptCurDraw.Y);
            // Returns only when both X and Y have reached their bounds.
            if (ptCur.X >= m_nMaxX && ptCur.Y >= m_nMaxY)
            {
                return;
            }
            // Both direction branches step through the same right-then-down raster and differ only
            // in the end test.
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                if (ptCur.X == m_nMaxX - 1)
                {
                    m_ptCurDraw = new Point(0, ptCur.Y + 1);
                }
                else
                {
                    m_ptCurDraw = new Point(ptCur.X + 1, ptCur.Y);
                }
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                // The mark goes at ptCur, the cell just passed, while the marker has moved to the
                // next cell.
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, ptCur.X, ptCur.Y, 1, 1);
                m_listLinePaths.Add(path);
                gdAssist.Children.Add(path);
                // Compares against m_nDotY directly, which ResetSingleLine copied into m_nMaxY for
                // this direction.
                if(m_ptCurDraw.Y >= m_vmAssist.MicroAdvancedData.m_nDotY)
                {
                    tmSingleLine.Stop();
                    gdAssist.Children.Remove(m_pathShine);
                    //如果是线上点数增益，则继续扫描
                    if(m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier != 0)
                    {
                        // ResetScanLine builds a new marker and starts tmScanLine, so the display
                        // carries on with scan-line blocks below the dot raster. m_pathShine now
                        // refers to that scan-line marker.
                        ResetScanLine();
                    }
                }
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                if (ptCur.X == m_nMaxX - 1)
                {
                    m_ptCurDraw = new Point(0, ptCur.Y + 1);
                }
                else
                {
                    m_ptCurDraw = new Point(ptCur.X + 1, ptCur.Y);
                }
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, ptCur.X, ptCur.Y, 1, 1);
                m_listLinePaths.Add(path);
                gdAssist.Children.Add(path);
                // The DOWN_RIGHT end test uses m_nMaxY, which ResetSingleLine also set from
                // m_nDotY.
                if(m_ptCurDraw.Y >= m_nMaxY)
                {
                    tmSingleLine.Stop();
                    gdAssist.Children.Remove(m_pathShine);
                    //如果是线上点数增益，则继续扫描
                    if (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier != 0)
                    {
                        // Hands over to ResetScanLine as in the RIGHT_DOWN branch; in this
                        // direction its blocks lie to the right, starting at x = m_nDotX.
                        ResetScanLine();
                    }
                }
            }
        }
        public void RollbackSingleLine(object sender, EventArgs e)
        {
            Console.WriteLine("RollbackPoint");
            Point ptCur = new Point(m_ptCurDraw.X, m_ptCurDraw.Y);
            // Nothing to undo at the origin.
            if (ptCur.X == 0 && ptCur.Y == 0)
            {
                return;
            }
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                if (ptCur.X == 0)
                {
                    // Stepping back from column 0 moves to the last column of the previous row,
                    // for example (0,1) becomes (m_nMaxX - 1, 0).
                    m_ptCurDraw = new Point(m_nMaxX - 1, ptCur.Y - 1);
                }
                else
                {
                    m_ptCurDraw = new Point(ptCur.X - 1, ptCur.Y);
                }
                // ptCur.Y equal to m_nDotY is the finished state. Undoing from there stops the
                // scan-line timer and removes whatever marker m_pathShine holds, which is the
                // scan-line marker if the chain ran. It then builds a fresh single-line marker on
                // the stepped-back cell and restarts tmSingleLine. Scan-line rectangles already
                // drawn are not removed here.
                if (ptCur.Y == m_vmAssist.MicroAdvancedData.m_nDotY)
                {
                    tmScanLine.Stop();
                    int nY = m_vmAssist.MicroAdvancedData.m_nDotY;
                    int nX = m_nMaxX;
                    gdAssist.Children.Remove(m_pathShine);
                    m_pathShine = DraingRectangle(m_bhWhite, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                    gdAssist.Children.Add(m_pathShine);
                    tmSingleLine.Start();
                }
                // Removes the newest dot, which sits on the cell the point just moved back to;
                // with an empty list only the point has changed.
                int nCount = m_listLinePaths.Count - 1;
                if (nCount < 0)
                {
                    return;
                }
                System.Windows.Controls.Grid grid = m_listLinePaths[nCount];
                gdAssist.Children.Remove(m_listLinePaths[nCount]);
                m_listLinePaths.RemoveAt(nCount);
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
            }
            else if(m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                if (ptCur.X == 0)
                {
                    m_ptCurDraw = new Point(m_nMaxX - 1, ptCur.Y - 1);
                }
                else
                {
                    m_ptCurDraw = new Point(ptCur.X - 1, ptCur.Y);
                }
                // Same finished-state handling as the RIGHT_DOWN branch, tested against m_nMaxY.
                if (ptCur.Y == m_nMaxY)
                {
                    tmScanLine.Stop();
                    int nY = m_vmAssist.MicroAdvancedData.m_nDotX;
                    gdAssist.Children.Remove(m_pathShine);
                    m_pathShine = DraingRectangle(m_bhWhite, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
                    gdAssist.Children.Add(m_pathShine);
                    tmSingleLine.Start();
                }
                int nCount = m_listLinePaths.Count - 1;
                if (nCount < 0)
                {
                    return;
                }
                gdAssist.Children.Remove(m_listLinePaths[nCount]);
                m_listLinePaths.RemoveAt(nCount);
                MoveShine(m_pathShine, m_ptCurDraw.X, m_ptCurDraw.Y, 1, 1);
            }
        }
        /// <summary>
        /// 定时器扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmSingleLine_Tick(object sender, EventArgs e)
        {
            double X = m_ptCurDraw.X;
            double Y = m_ptCurDraw.Y;
            // Blinks for both supported directions; in any other direction the marker keeps its
            // colour.
            if(m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION 
                || m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
        }
        #endregion
        #endregion

        #region 绘制ScanLine
        #region 按钮属性
        /// <summary>
        /// 重置扫描线
        /// 清空扫描线，启动定时器
        /// </summary>
        public void ResetScanLine()
        {
            // The index starts at 1 because block 0 is the area the single-line raster already
            // covered. For RIGHT_DOWN the marker is a strip 1 wide and m_nDotY tall at y =
            // m_nDotY; for DOWN_RIGHT it is m_nDotX wide and 1 tall at x = m_nDotX.
            m_nCurScanLineIndex = 1;
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = m_vmAssist.MicroAdvancedData.m_nDotY;
                m_pathShine = DraingRectangle(m_bhWhite, 0, m_nCurScanLineIndex * nDotY, 1, nDotY);
                gdAssist.Children.Add(m_pathShine);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotX;
                m_pathShine = DraingRectangle(m_bhWhite, m_nCurScanLineIndex * nDotX, 0, nDotX, 1);
                gdAssist.Children.Add(m_pathShine);
            }
            // Only earlier scan-line rectangles are removed. This method stops no other timer and
            // leaves m_bShowPoint as it was, and with any other direction it neither replaces nor
            // adds a marker.
            int nCount = m_listScanPaths.Count;
            for (int i = 0; i < nCount; i++)
            {
                gdAssist.Children.Remove(m_listScanPaths[i]);
            }
            m_listScanPaths.Clear();

            tmScanLine.Start();
        }
        public void DrawScanLine(object sender, EventArgs e)
        {
            // With m_nDotY = 4 and m_nScanNumMultiplier = 2 (RIGHT_DOWN): the first call draws a
            // block at y = 4 and moves the marker to y = 8. The second draws at y = 8 and moves
            // the index to 3, which stops the timer. The blocks fill rows 4 to 12, so the rows the
            // single-line raster already covered plus these blocks add up to (m_nScanNumMultiplier
            // + 1) × m_nDotY.
            int nIndex = m_nCurScanLineIndex;
            m_nCurScanLineIndex++;
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = m_vmAssist.MicroAdvancedData.m_nDotY;
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, 0, nIndex * nDotY, 1, nDotY);
                m_listScanPaths.Add(path);
                gdAssist.Children.Add(path);
                MoveShine(m_pathShine, 0, m_nCurScanLineIndex * nDotY, 1, nDotY);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotX;
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, nIndex * nDotX, 0, nDotX, 1);
                m_listScanPaths.Add(path);
                gdAssist.Children.Add(path);
                MoveShine(m_pathShine, m_nCurScanLineIndex * nDotX, 0, nDotX, 1);
            }
            // Ends after m_nScanNumMultiplier blocks, because the index started at 1.
            if (m_nCurScanLineIndex > m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier)
            {
                tmScanLine.Stop();
                gdAssist.Children.Remove(m_pathShine);
            }
        }
        public void RollbackScanLine(object sender, EventArgs e)
        {
            int nIndex = m_nCurScanLineIndex;
            m_nCurScanLineIndex--;
            // Equality holds just after undoing from the finished index m_nScanNumMultiplier + 1.
            // DrawScanLine took the marker off the grid at that point, so it is added back and the
            // timer restarts.
            if (m_nCurScanLineIndex == m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier)
            {
                gdAssist.Children.Add(m_pathShine);
                tmScanLine.Start();
            }
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = m_vmAssist.MicroAdvancedData.m_nDotY;
                // The marker moves back onto the block being undone, which is the one removed
                // below.
                MoveShine(m_pathShine, 0, m_nCurScanLineIndex * nDotY, 1, nDotY);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotX;
                MoveShine(m_pathShine, m_nCurScanLineIndex * nDotX, 0, nDotX, 1);
            }
            // The counter is decremented without a floor; once the list is empty, only the counter
            // and marker position change.
            int nCount = m_listScanPaths.Count - 1;
            if (nCount < 0)
            {
                return;
            }
            gdAssist.Children.Remove(m_listScanPaths[nCount]);
            m_listScanPaths.RemoveAt(nCount);
        }
        /// <summary>
        /// 定时器扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmScanLine_Tick(object sender, EventArgs e)
        {
            // Blinks for both supported directions; the band size is read but does not affect the
            // blink.
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = m_vmAssist.MicroAdvancedData.m_nDotY;
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotX;
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
        }
        #endregion
        #endregion
        #region 绘制GroupLine
        #region 按钮属性
        /// <summary>
        /// 重置扫描线
        /// 启动定时器，清空扫描线
        /// </summary>
        public void ResetGroupLine(object sender, EventArgs e)
        {
            StopAllTimer();
            // Removes whichever marker the previous mode left, so it does not stay on screen once
            // this mode's marker is created.
            if (m_pathShine != null)
            {
                gdAssist.Children.Remove(m_pathShine);
            }
            m_nCurGroupLineIndex = 0;
            // The timer starts before the new marker exists. DispatcherTimer ticks run later on
            // the dispatcher thread, so the first tick sees the marker created below.
            tmGroupLine.Start();
            int nCount = m_listGroupPaths.Count;
            for (int i = 0; i < nCount; i++)
            {
                gdAssist.Children.Remove(m_listGroupPaths[i]);
            }
            m_listGroupPaths.Clear();

            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                // Band height is one data group of scan lines. With m_nScanNumMultiplier = 1 and
                // m_nDotY = 4 it is 8. When clock extension is enabled and m_nClockSkew is 0 it
                // grows by (m_nClockExtend + 1); with m_nClockExtend = 2 it becomes 24.
                int nDotY = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
                if(m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotY = nDotY * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                m_pathShine = DraingRectangle(m_bhWhite, 0, m_nCurGroupLineIndex * nDotY, 1, nDotY);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                // In this direction the band height comes from m_nDotY without the multiplier
                // factor, scaled by (m_nClockExtend + 1) under the same condition, and the band is
                // still laid out vertically at x = 0.
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotX = nDotX * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                m_pathShine = DraingRectangle(m_bhWhite, 0, m_nCurGroupLineIndex * nDotX, 1, nDotX);
            }
            // With any other direction m_pathShine was not rebuilt, so the marker removed above is
            // added back unchanged.
            gdAssist.Children.Add(m_pathShine);
        }
        public void DrawGroupLine(object sender, EventArgs e)
        {
            // The band at the old index is drawn and the marker moves to the next one. With
            // m_nDataGroup = 3, calls leave the index at 1, 2 and 3, and the third call stops the
            // timer.
            int nIndex = m_nCurGroupLineIndex;
            m_nCurGroupLineIndex++;
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotY = nDotY * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, 0, nIndex * nDotY, 1, nDotY);
                m_listGroupPaths.Add(path);
                gdAssist.Children.Add(path);
                MoveShine(m_pathShine, 0, m_nCurGroupLineIndex * nDotY, 1, nDotY);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotX = nDotX * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, 0, nIndex * nDotX, 1, nDotX);
                m_listGroupPaths.Add(path);
                gdAssist.Children.Add(path);
                MoveShine(m_pathShine, 0, m_nCurGroupLineIndex * nDotX, 1, nDotX);
            }
            // Ends after m_nDataGroup bands, because the index started at 0.
            if (m_nCurGroupLineIndex >= m_vmAssist.MicroAdvancedData.m_nDataGroup)
            {
                gdAssist.Children.Remove(m_pathShine);
                tmGroupLine.Stop();
            }
        }
        public void RollbackGroupLine(object sender, EventArgs e)
        {
            int nIndex = m_nCurGroupLineIndex;
            m_nCurGroupLineIndex--;
            // Equality holds just after undoing from the finished index m_nDataGroup, when the
            // marker is off the grid, so it is added back and the timer restarts.
            if (m_nCurGroupLineIndex == m_vmAssist.MicroAdvancedData.m_nDataGroup - 1)
            {
                gdAssist.Children.Add(m_pathShine);
                tmGroupLine.Start();
            }
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotY = nDotY * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                MoveShine(m_pathShine, 0, m_nCurGroupLineIndex * nDotY, 1, nDotY);
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotX = nDotX * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                MoveShine(m_pathShine, 0, m_nCurGroupLineIndex * nDotX, 1, nDotX);
            }
            // Removes the newest band; with an empty list only the counter and marker change.
            int nCount = m_listGroupPaths.Count - 1;
            if (nCount < 0)
            {
                return;
            }
            gdAssist.Children.Remove(m_listGroupPaths[nCount]);
            m_listGroupPaths.RemoveAt(nCount);
        }
        /// <summary>
        /// 定时器扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmGroupLine_Tick(object sender, EventArgs e)
        {
            // The band height is computed in both branches but only the blink colour changes.
            if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_RIGHT_DOWN_DIRECTION)
            {
                int nDotY = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotY = nDotY * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
            else if (m_vmAssist.MicroAdvancedData.m_nScanDirection == (int)enumScanDirectionType.enSMT_DOWN_RIGHT_DIRECTION)
            {
                int nDotX = m_vmAssist.MicroAdvancedData.m_nDotY;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nDotX = nDotX * (m_vmAssist.MicroAdvancedData.m_nClockExtend + 1);
                }
                if (!m_bShowPoint)
                {
                    m_pathShine.Background = m_bhWhite;
                    m_bShowPoint = true;
                }
                else
                {
                    m_pathShine.Background = m_bhBlack;
                    m_bShowPoint = false;
                }
            }
        }
        #endregion
        #endregion
        #region 绘制ClockLine
        #region 按钮属性
        /// <summary>
        /// 重置扫描线
        /// 清空扫描线，启动定时器
        /// </summary>
        public void ResetClockLine(object sender, EventArgs e)
        {
            Console.WriteLine("ResetClockLine");
            StopAllTimer();
            // Removes whichever marker the previous mode left before this mode builds its own.
            if (m_pathShine != null)
            {
                gdAssist.Children.Remove(m_pathShine);
            }
            m_nCurClockLineIndex = 0;
            int nHeight = 0;
            // For the NONCONTINUOUS scan type a band is one data group of scan lines:
            // (m_nScanNumMultiplier + 1) × m_nDotY, so with values 1 and 4 it is 8. Other scan
            // types multiply by m_nDataGroup, so with m_nDataGroup = 3 it is 24.
            if (m_vmAssist.MicroAdvancedData.m_nScanDotType == (int)enumScanType.enSMT_NONCONTINUOUS)
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
            }
            else
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY * m_vmAssist.MicroAdvancedData.m_nDataGroup;
                if(m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    // This brings the height back to (m_nScanNumMultiplier + 1) × m_nDotY exactly,
                    // since that factor is part of the product. Integer division by m_nDataGroup
                    // throws DivideByZeroException if it is 0 on this path.
                    nHeight = nHeight / m_vmAssist.MicroAdvancedData.m_nDataGroup;
                }
            }
            int nCount = m_listClockPaths.Count;
            for (int i = 0; i < nCount; i++)
            {
                gdAssist.Children.Remove(m_listClockPaths[i]);
            }
            m_listClockPaths.Clear();
            // The first marker sits at y = 0, spanning one band at x = 0.
            m_pathShine = DraingRectangle(m_bhWhite, 0, m_nCurClockLineIndex * nHeight, 1, nHeight);

            gdAssist.Children.Add(m_pathShine);

            tmClockLine.Start();
        }
        public void DrawClockLine(object sender, EventArgs e)
        {
            Console.WriteLine("DrawClockLine");
            // The band at the old index is drawn and the marker moves to the next one. With height
            // 8 and m_nClockExtend = 2, the bands land at y = 0, 8 and 16, and the third call
            // stops the timer.
            int nIndex = m_nCurClockLineIndex;
            m_nCurClockLineIndex++;
            int nHeight = 0;
            if (m_vmAssist.MicroAdvancedData.m_nScanDotType == (int)enumScanType.enSMT_NONCONTINUOUS)
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
            }
            else
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY * m_vmAssist.MicroAdvancedData.m_nDataGroup;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nHeight = nHeight / m_vmAssist.MicroAdvancedData.m_nDataGroup;
                }
            }
            MoveShine(m_pathShine, 0, m_nCurClockLineIndex * nHeight, 1, nHeight);
            System.Windows.Controls.Grid path = DraingRectangle(m_bhWhite, 0, nIndex * nHeight, 1, nHeight);
            m_listClockPaths.Add(path);
            gdAssist.Children.Add(path);
            // Ends after m_nClockExtend + 1 bands, because the index started at 0.
            if (m_nCurClockLineIndex >= m_vmAssist.MicroAdvancedData.m_nClockExtend + 1)
            {
                gdAssist.Children.Remove(m_pathShine);
                tmClockLine.Stop();
            }
        }
        public void RollbackClockLine(object sender, EventArgs e)
        {
            Console.WriteLine("RollbackClockLine");
            int nIndex = m_nCurClockLineIndex;
            m_nCurClockLineIndex--;
            // Equality holds just after undoing from the finished index m_nClockExtend + 1, when
            // the marker is off the grid, so it is added back and the timer restarts.
            if (m_nCurClockLineIndex == m_vmAssist.MicroAdvancedData.m_nClockExtend)
            {
                gdAssist.Children.Add(m_pathShine);
                tmClockLine.Start();
            }
            int nHeight = 0;
            if (m_vmAssist.MicroAdvancedData.m_nScanDotType == (int)enumScanType.enSMT_NONCONTINUOUS)
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
            }
            else
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY * m_vmAssist.MicroAdvancedData.m_nDataGroup;
                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nHeight = nHeight / m_vmAssist.MicroAdvancedData.m_nDataGroup;
                }
            }
            // The height is recomputed from the current settings, so the marker lands on the band
            // being undone only if those settings have not changed since the bands were drawn.
            MoveShine(m_pathShine, 0, m_nCurClockLineIndex * nHeight, 1, nHeight);
            // Removes the newest band; with an empty list only the counter and marker change.
            int nCount = m_listClockPaths.Count - 1;
            if (nCount < 0)
            {
                return;
            }
            gdAssist.Children.Remove(m_listClockPaths[nCount]);
            m_listClockPaths.RemoveAt(nCount);
        }
        /// <summary>
        /// 定时器扫描点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmClockLine_Tick(object sender, EventArgs e)
        {
            // The height is computed but unused; this tick blinks the marker whatever the scan
            // type or direction.
            int nHeight = 0;
            if (m_vmAssist.MicroAdvancedData.m_nScanDotType == (int)enumScanType.enSMT_NONCONTINUOUS)
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY;
            }
            else
            {
                nHeight = (m_vmAssist.MicroAdvancedData.m_nScanNumMultiplier + 1) * m_vmAssist.MicroAdvancedData.m_nDotY * m_vmAssist.MicroAdvancedData.m_nDataGroup;

                if (m_vmAssist.MicroAdvancedData.m_bClockExtendEn && m_vmAssist.MicroAdvancedData.m_nClockSkew == 0)
                {
                    nHeight = nHeight / m_vmAssist.MicroAdvancedData.m_nDataGroup;
                }
            }

            if (!m_bShowPoint)
            {
                m_pathShine.Background = m_bhWhite;
                m_bShowPoint = true;
            }
            else
            {
                m_pathShine.Background = m_bhBlack;
                m_bShowPoint = false;
            }
        }
        #endregion
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops all timers so no tick runs against the marker once the window closes.
            StopAllTimer();
        }

        #region fields
        /// <summary>
        /// Index of the scan-line block under the marker; it starts at 1, so the number of drawn
        /// blocks is this value minus 1.
        /// </summary>
        private int m_nCurScanLineIndex;
        /// <summary>
        /// Index of the group band under the marker; it starts at 0, so it equals the number of
        /// bands drawn.
        /// </summary>
        private int m_nCurGroupLineIndex;
        /// <summary>
        /// Index of the clock band under the marker; it starts at 0, so it equals the number of
        /// bands drawn.
        /// </summary>
        private int m_nCurClockLineIndex;
        #endregion
    }
    #endregion
}
