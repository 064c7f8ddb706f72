/*
 * Exercises the LED layout features of MainViewModel (product and port-mode choice, placing shape
 * blocks, numbering, deletion, clearing, load checks and the selection area) by calling its
 * commands and methods the way the windows do. The helpers build a model with one controller and
 * one connection-data entry and capture the view models and results that MainViewModel sends
 * through the MVVM Light default Messenger under string tokens. They also place a row-major grid
 * of shapes on whichever port is selected. Each test builds a fresh model with NewMain, then picks
 * a product or port mode so that Block knows the shape size, and only then adds shapes. Assertions
 * read the per-port data of controller 0 through Port.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.LedConnect;
using SoldeTia;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.LedConnect
{
    /// <summary>
    /// The layout jobs, driven through MainViewModel as ShapesController and MainWindow call it
    /// (in the "Device" collection: a new MainViewModel resets the global CConstant.m_isNetwork).
    /// </summary>
    [Collection("Device")]
    public class LayoutTests
    {
        /// <summary>
        /// Sets up a single controller: the version is chosen first, then one controller entry
        /// whose selected port is nPort, one empty connection-data entry, and index 0 selected, so
        /// that Port(vm, n) and AddShapes(0, ...) both refer to this controller.
        /// </summary>
        internal static MainViewModel NewMain(SoftVersion ver, int nPort)
        {
            MainViewModel vm = new MainViewModel();
            vm.ChangeSoftVersion(ver);
            vm.ListMainInfo.Add(new MainInfomationModel { SerialPortName = "127.0.0.1", SelectPort = nPort });
            vm.LedConnectData.Add(new CLedConnectData());
            vm.SelectMainIndex = 0;
            return vm;
        }

        /// <summary>Sends token through the command and returns what was sent on it.</summary>
        internal static T Capture<T>(string token, Action send) where T : class
        {
            T got = null;
            // A fresh object is the recipient, so only this registration is removed afterwards and
            // other listeners on the same token stay in place.
            object me = new object();
            // Every message seen on the token is checked and only one of type T is kept; if
            // several arrive the last wins, and if none arrives the method returns null.
            Messenger.Default.Register<object>(me, token, o => { if (o is T) got = (T)o; });
            // Unregistering in finally means a send that throws leaves no handler behind to write
            // into a later capture.
            try { send(); } finally { Messenger.Default.Unregister<object>(me, token); }
            return got;
        }

        /// <summary>What ShapesController.AddShapes does: a block of rows x cols shapes of the chosen size from (x, y).</summary>
        internal static List<ShapeBase> Block(MainViewModel vm, int x, int y, int rows, int cols)
        {
            // In C6M the size is the selected port mode's PortSize, otherwise the selected
            // product's width and height, so one of these must already be chosen or the indexer
            // throws.
            Size size = vm.SoftVersion == SoftVersion.C6M ? vm.ListDisPortSelecteds[vm.SelectDisPortIndex].PortSize
                : new Size(vm.ListProductSelected[vm.SelectProductIndex].Width, vm.ListProductSelected[vm.SelectProductIndex].Height);
            List<ShapeBase> list = new List<ShapeBase>();
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    list.Add(new ShapeBase { Location = new Point(x + j * size.Width, y + i * size.Height), Size = size });
            // The test fails here if the model refuses the block for controller 0.
            Assert.True(vm.AddShapes(0, rows, cols, list));
            return list;
        }

        internal static void ChooseProduct(MainViewModel vm, int w, int h, int rotation)
        {
            // Opens the product dialog through its command, fills in a product named after its
            // size, adds it, and hands the dialog to SetSelectedProducts so the main model takes
            // over the dialog's selection.
            ProductViewModel dlg = Capture<ProductViewModel>("ProductDlg", () => vm.ProductDlgCmd.Execute(null));
            dlg.SelectProduct.ProductName = "P" + w + "x" + h;
            dlg.SelectProduct.Width = w;
            dlg.SelectProduct.Height = h;
            dlg.SelectProduct.RotationIndex = rotation;
            dlg.AddProduct.Execute(null);
            vm.SetSelectedProducts(dlg);
        }

        internal static CMainPortData Port(MainViewModel vm, int nPort)
        {
            return vm.LedConnectData[0].MainPortData[nPort];
        }

        [Fact]
        public void ProductBlockGoesOnTheSelectedPortWithTheProductRotation()
        {
            // Rotation index 1 swaps the sides: the 64x32 product is listed as 32x64.
            MainViewModel vm = NewMain(SoftVersion.C6C, 1);
            ChooseProduct(vm, 64, 32, 1);
            Assert.Equal(0, vm.SelectProductIndex);
            Assert.Equal(new[] { 32, 64 }, new[] { vm.ListProductSelected[0].Width, vm.ListProductSelected[0].Height });

            BatchAddViewModel batch = Capture<BatchAddViewModel>("BatchDlg", () => vm.BatchDlgCmd.Execute(null));
            batch.Data.NumX = 4;
            batch.Data.NumY = 3;
            vm.SetBatchAdd();
            Assert.True(vm.isBatchAdd);

            // MultiY and MultiX are read back after SetBatchAdd, so the block's rows and columns
            // come from what the batch dialog set.
            List<ShapeBase> block = Block(vm, 0, 0, vm.MultiY, vm.MultiX);
            Assert.Equal(block, Port(vm, 1).ListShapes);
            // Every shape carries the product's rotation and starts unnumbered at -1.
            Assert.All(block, s => { Assert.Equal(1, s.Rotation); Assert.Equal(-1, s.Index); });
            // Only the selected port 1 receives shapes, so port 0 stays empty.
            Assert.Empty(Port(vm, 0).ListShapes);
        }

        [Fact]
        public void PortModeBlockKeepsOneModePerShapeThroughNumberingAndDeletion()
        {
            MainViewModel vm = NewMain(SoftVersion.C6M, 0);
            DisPortModeViewMode dlg = Capture<DisPortModeViewMode>("DisPortModeDlg", () => vm.DisPortModeDlgCmd.Execute(null));
            dlg.SelectDisMode.SizeX = 16;
            dlg.SelectDisMode.SizeY = 8;
            dlg.SelectDisMode.NumX = 4;
            dlg.SelectDisMode.NumY = 2;
            dlg.SelectDisMode.Rotation = 1;
            foreach (string name in new[] { "A", "B" })
            {
                dlg.SelectDisMode.ModeName = name;
                dlg.AddDisPortMode.Execute(null);
            }
            // a rotated mode is stored turned, and the form keeps what was typed, so both adds agree
            Assert.Equal(new[] { 8, 8 }, dlg.ListDisPortMode.Select(m => m.SizeX));
            Assert.Equal(16, dlg.SelectDisMode.SizeX);
            vm.SetSelectedPortModels(dlg);
            // The expected 32x32 matches four modules of 8 and two of 16 (4*8 = 32, 2*16 = 32).
            Assert.Equal(new Size(32, 32), vm.ListDisPortSelecteds[vm.SelectDisPortIndex].PortSize);

            // Twelve 32x32 shapes, and port 0 gets one port-mode entry per shape.
            List<ShapeBase> block = Block(vm, 0, 0, 2, 6);
            CMainPortData port = Port(vm, 0);
            Assert.Equal(12, port.ListDisPortModel.Count);
            vm.CalculateConnectOrder(0, 0, block, 0);
            // ListDisPortModel runs parallel to the port's shape list, which here is in block
            // order, so the shape's place in block picks its entry.
            Assert.Equal(1, port.ListDisPortModel[block.IndexOf(block.First(s => s.Index == 9))].DistributorIndex);

            // deleting numbers 2 and 3 closes the gap and moves the later shapes to other distributor ports
            ShapeBase last = block.First(s => s.Index == 11);
            vm.DeleteShapes(block.Where(s => s.Index == 2 || s.Index == 3).ToList());
            Assert.Equal(10, port.ListShapes.Count);
            Assert.Equal(10, port.ListDisPortModel.Count);
            Assert.Equal(9, last.Index);
            // After the deletion the port's list no longer matches block, so the entry is found
            // through the port's own list.
            Assert.Equal(1, port.ListDisPortModel[port.ListShapes.IndexOf(last)].DistributorPort);
        }

        [Fact]
        public void HandNumberingUndoAndClearSendTheChangedShapes()
        {
            MainViewModel vm = NewMain(SoftVersion.C6C, 2);
            ChooseProduct(vm, 32, 32, 0);
            List<ShapeBase> s = Block(vm, 0, 0, 1, 3);

            // AddShapIndex gives numbers in click order from 0 and sends the changed shape on
            // "UpdateShapsIndex": s[2] gets 0, then s[0] gets 1.
            Assert.Same(s[2], Capture<ShapeBase>("UpdateShapsIndex", () => vm.AddShapIndex(s[2])));
            vm.AddShapIndex(s[0]);
            Assert.Equal(new[] { 1, -1, 0 }, s.Select(x => x.Index));

            // Undo takes back the last number given (s[0]'s 1) and sends that shape, so the next
            // number handed out is 1 again, now to s[1].
            Assert.Same(s[0], Capture<ShapeBase>("UpdateShapsIndex", () => vm.UndoShapsIndex()));
            vm.AddShapIndex(s[1]);
            Assert.Equal(new[] { -1, 1, 0 }, s.Select(x => x.Index));

            // Clearing sends the whole collection on the same token and sets every index back to
            // -1, after which numbering restarts at 0.
            ObservableCollection<ShapeBase> cleared = Capture<ObservableCollection<ShapeBase>>("UpdateShapsIndex", () => vm.ClearLinkCmd.Execute(null));
            Assert.NotNull(cleared);
            Assert.All(s, x => Assert.Equal(-1, x.Index));
            vm.AddShapIndex(s[1]);
            Assert.Equal(0, s[1].Index);
        }

        [Fact]
        public void ClearBoxesEmptiesEveryPortOfTheCurrentControllerAndRedraws()
        {
            MainViewModel vm = NewMain(SoftVersion.C6M, 1);
            // The port mode is added straight to the selected list, so no dialog is needed before
            // Block.
            vm.ListDisPortSelecteds.Add(new CDistributorPortModel { ModeName = "A", SizeX = 16, SizeY = 8, NumX = 2, NumY = 2 });
            vm.SelectDisPortIndex = 0;
            vm.CalculateConnectOrder(0, 1, Block(vm, 0, 0, 1, 3), 0);
            // Switching to port 2 before the next block leaves shapes on two ports of the
            // controller.
            vm.ListMainInfo[0].SelectPort = 2;
            Block(vm, 0, 64, 1, 1);

            // Waits up to 1000 ms for the redraw message; afterwards every port must have no
            // shapes, no mode entries and IndexOrder 0.
            Devices.Await("UpdateLedConnect", () => vm.ClearBoxCmd.Execute(null), 1000);
            Assert.All(vm.LedConnectData[0].MainPortData, p => Assert.Equal(new[] { 0, 0, 0 }, new[] { p.ListShapes.Count, p.ListDisPortModel.Count, p.IndexOrder }));
        }

        [Fact]
        public void OverloadedPortIsReportedForMainAndDistributorLoad()
        {
            MainViewModel vm = NewMain(SoftVersion.C6C, 0);
            ChooseProduct(vm, 64, 64, 0);
            List<ShapeBase> small = Block(vm, 0, 0, 2, 2);
            vm.ListMainInfo[0].SelectPort = 1;
            Block(vm, 128, 0, 7, 32);   // 2048 x 448
            small[0].Size = new Size(256, 256);   // stretched on the canvas: too big for one distributor port

            CDistrobutorLoadInfo dis = null;
            // The inner capture listens on "JudgeDistributor" while JudgeLedConnect runs inside
            // the outer capture on "Judge", so one check yields both results.
            CMainLoadInfo info = Capture<CMainLoadInfo>("Judge", () => dis = Capture<CDistrobutorLoadInfo>("JudgeDistributor", vm.JudgeLedConnect));

            // Index 1 is overloaded by the 2048x448 block; the stretched shape on the first port
            // is flagged only at distributor level.
            Assert.Equal(new[] { false, true, false, false }, new[] { info.Port1Error, info.Port2Error, info.Port3Error, info.Port4Error });
            // The size is the extent of the shapes, not their right edge: 32 columns of 64
            // starting at x = 128 give 2048, and 7 rows of 64 give 448.
            Assert.Equal("2:2048*448", info.LoadSizeP2);
            // The stretched 256x256 shape at (0, 0) covers the three other 64x64 shapes, so the
            // extent is 256*256.
            Assert.Equal("1:256*256", info.LoadSizeP1);
            Assert.True(info.LoadPercentP1 > 0);
            Assert.Equal(new[] { true, false }, new[] { dis.Port1Error, dis.Port2Error });
        }

        [Fact]
        public void LongerFreeTimeLeavesFewerRowsPerPort()
        {
            MainViewModel vm = NewMain(SoftVersion.C6C, 0);
            ChooseProduct(vm, 64, 33, 0);
            Block(vm, 0, 0, 10, 30);   // 1920 x 330
            Assert.False(Capture<CMainLoadInfo>("Judge", vm.JudgeLedConnect).Port1Error);

            // Setting FreeTime by itself repeats the check and sends a new "Judge" result; with 30
            // the same 330 rows no longer fit on one port.
            CMainLoadInfo info = Capture<CMainLoadInfo>("Judge", () => vm.FreeTime = 30);
            Assert.True(info.Port1Error);
        }

        [Fact]
        public void SelectionAreaMovesByNumbersWithinTheCanvas()
        {
            MainViewModel vm = NewMain(SoftVersion.C6C, 0);
            CSelectArea area = Capture<CSelectArea>("SelectArea", () => vm.SetSelectArea(new Point(64, 32), new Point(320, 160)));
            // Start is the first corner and the size is the difference: 320 - 64 = 256 and 160 -
            // 32 = 128.
            Assert.Equal(new[] { 64, 32, 256, 128 }, new[] { area.StartX, area.StartY, area.Width, area.Height });

            // MainWindow moves the shapes by (typed value - SelectArea.Start) and the canvas reports the move back
            vm.MoveSelectArea(100 - vm.SelectArea.StartX, -10);
            // StartX moves by 100 - 64 = 36 to 100, and StartY moves from 32 to 22.
            Assert.Equal(new[] { 100, 22 }, new[] { vm.SelectArea.StartX, vm.SelectArea.StartY });
            area = Capture<CSelectArea>("SelectArea", () => vm.MoveSelectArea(5000, 0));
            // A move past the right edge is clamped so that the area ends at the 4096-pixel canvas
            // width: 4096 - 256 = 3840.
            Assert.Equal(4096 - 256, area.StartX);
        }
    }
}
