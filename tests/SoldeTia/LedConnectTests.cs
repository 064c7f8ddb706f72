using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SoldeTia.LedConnect;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The cabinets of one main port (CMainPortData): adding, numbering by hand and by wiring
    /// pattern, undoing, deleting.
    /// </summary>
    public class LedConnectTests
    {
        // Cabinets of 64x32 in a grid, listed row by row.
        static List<ShapeBase> Grid(int nRows, int nCols)
        {
            List<ShapeBase> list = new List<ShapeBase>();
            for (int r = 0; r < nRows; r++)
                for (int c = 0; c < nCols; c++)
                    list.Add(new ShapeBase { Location = new Point(c * 64, r * 32), Size = new Size(64, 32) });
            return list;
        }

        // Expected numbers of a 2x3 grid, row by row, when one cabinet was numbered by hand first.
        [Theory]
        [InlineData(0, new[] { 1, 2, 3, 6, 5, 4 })]   // rows from the top, first row left to right
        [InlineData(1, new[] { 1, 4, 5, 2, 3, 6 })]   // columns from the left, first column top down
        [InlineData(2, new[] { 3, 2, 1, 4, 5, 6 })]   // rows from the top, first row right to left
        [InlineData(3, new[] { 5, 4, 1, 6, 3, 2 })]   // columns from the right, first column top down
        [InlineData(4, new[] { 6, 5, 4, 1, 2, 3 })]   // rows from the bottom, first row left to right
        [InlineData(5, new[] { 2, 3, 6, 1, 4, 5 })]   // columns from the left, first column bottom up
        [InlineData(6, new[] { 4, 5, 6, 3, 2, 1 })]   // rows from the bottom, first row right to left
        [InlineData(7, new[] { 6, 3, 2, 5, 4, 1 })]   // columns from the right, first column bottom up
        public void WiringPatternNumbersSelectedCabinetsByPositionAfterTheManualOnes(int nOrder, int[] expected)
        {
            CMainPortData port = new CMainPortData();
            ShapeBase manual = new ShapeBase { Location = new Point(500, 500), Size = new Size(64, 32) };
            List<ShapeBase> grid = Grid(2, 3);
            port.AddShaps(0, 1, 1, new List<ShapeBase> { manual }, 0);
            port.AddShaps(0, 2, 3, grid, 0);
            port.AddShapeIndex(manual);

            // The selection arrives in any order; only the positions count.
            port.CalculateConnectOrder(Enumerable.Reverse(grid).ToList(), nOrder);

            Assert.Equal(expected, grid.Select(s => s.Index).ToArray());
            Assert.Equal(0, manual.Index);
            Assert.Equal(7, port.IndexOrder);
        }

        [Fact]
        public void ShortRowContinuesTheSnakeFromItsOwnEnd()
        {
            CMainPortData port = new CMainPortData();
            List<ShapeBase> shapes = Grid(2, 3);
            shapes.RemoveAt(5);                                   // the second row has two cabinets
            port.AddShaps(0, 2, 3, shapes, 0);

            port.CalculateConnectOrder(shapes, 0);

            Assert.Equal(new[] { 0, 1, 2, 4, 3 }, shapes.Select(s => s.Index).ToArray());
        }

        [Fact]
        public void ProductCabinetsAreNumberedUndoneAndCompactedAfterDelete()
        {
            CMainPortData port = new CMainPortData();
            List<ShapeBase> shapes = Grid(1, 4);
            Assert.True(port.AddShaps(0, 1, 4, shapes, 1));
            Assert.All(shapes, s => { Assert.Equal(1, s.Rotation); Assert.Equal(-1, s.Index); });

            foreach (ShapeBase s in shapes) port.AddShapeIndex(s);
            Assert.Same(shapes[3], port.UndoShapeIndex());
            Assert.Equal(-1, shapes[3].Index);
            Assert.False(port.AddShapeIndex(new ShapeBase()));   // not on this port: no number used

            Assert.True(port.DeleteShapeC(1));                   // the cabinet numbered 1
            Assert.True(port.RecaulteForDeleteC());
            Assert.Equal(new[] { 0, 1, -1 }, port.ListShapes.Select(s => s.Index).ToArray());
            port.AddShapeIndex(shapes[3]);
            Assert.Equal(2, shapes[3].Index);

            Assert.False(port.DeleteShapeC(9));
        }

        [Fact]
        public void DistributorCabinetsKeepTheirPortModelAndDistributorPortThroughDelete()
        {
            CDistributorPortModel mode = new CDistributorPortModel { ModeName = "M1", SizeX = 16, SizeY = 8, NumX = 4, NumY = 4, Rotation = 3 };
            CMainPortData port = new CMainPortData();
            List<ShapeBase> shapes = Grid(2, 5);
            Assert.True(port.AddShaps(0, 2, 5, shapes, mode));
            Assert.Equal(10, port.ListDisPortModel.Count);
            Assert.All(shapes, s => Assert.Equal(3, s.Rotation));
            Assert.DoesNotContain(mode, port.ListDisPortModel);

            foreach (ShapeBase s in shapes) port.AddShapeIndex(s);
            Assert.Equal(1, port.ListDisPortModel[9].DistributorIndex);  // 8 ports per distributor
            Assert.Equal(1, port.ListDisPortModel[9].DistributorPort);

            Assert.True(port.DeleteShapeM(2));
            Assert.True(port.RecaulteForDeleteM());
            Assert.Equal(Enumerable.Range(0, 9), port.ListShapes.Select(s => s.Index));
            Assert.Equal(9, port.ListDisPortModel.Count);
            Assert.Equal(new[] { 0, 7 }, new[] { port.ListDisPortModel[7].DistributorIndex, port.ListDisPortModel[7].DistributorPort });
            Assert.Equal(new[] { 1, 0 }, new[] { port.ListDisPortModel[8].DistributorIndex, port.ListDisPortModel[8].DistributorPort });
        }
    }
}
