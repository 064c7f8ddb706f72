/*
 * Box test: one cell per interactive area of the cabinet; the areas whose sensors answer light up.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using BridaTro.Controls;

namespace BridaTro.Interaction
{
    /// <summary>
    /// BoxTestView.xaml 的交互逻辑
    /// </summary>
    public partial class BoxTestView : WindowBase
    {
        public BoxTestView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置互动区域：nColumns×nRows个区域，整个箱体nBoxWidth×nBoxHeight
        /// </summary>
        public void SetInteractiveData(int nColumns, int nRows, int nBoxWidth, int nBoxHeight)
        {
            gridArea.Children.Clear();
            gridArea.Columns = nColumns;
            gridArea.Rows = nRows;
            for (int i = 0; i < nColumns * nRows; i++)
            {
                gridArea.Children.Add(new Border
                {
                    Width = nBoxWidth / (double)nColumns,
                    Height = nBoxHeight / (double)nRows,
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new System.Windows.Thickness(1),
                    Background = Brushes.Black,
                    Child = new TextBlock { Text = (i + 1).ToString(), Foreground = Brushes.White }
                });
            }
        }

        /// <summary>
        /// 点亮有响应的区域（序号从0开始），null表示全部熄灭
        /// </summary>
        public void interactiveAreaIndex(List<int> sensor)
        {
            for (int i = 0; i < gridArea.Children.Count; i++)
            {
                ((Border)gridArea.Children[i]).Background = (sensor != null && sensor.Contains(i)) ? Brushes.Green : Brushes.Black;
            }
        }
    }
}
