/*
 * Declares contracts only, with no behavior: IGray, IGrid and IUnit each take one data struct, and
 * each Test interface adds a Data property and Stop. IGrayTest adds AutoTest, the grid and unit
 * ones add Start, IBorder gets and sets location and size, and IEngine adds an event and a time
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    internal interface IGray
    {
        void SetGray(SGray data);
    }

    internal interface IGrayTest : IGray
    {
        /// <summary>
        /// SGray is a struct, so this getter returns a copy; change a local and assign it back
        /// whole.
        /// </summary>
        SGray Data { get; set; }

        void AutoTest();

        void Stop();

    }

    internal interface IGrid
    {
        void SetGrid(SGrid data);
    }

    internal interface IGridTest : IGrid
    {
        SGrid Data { get; set; }

        void Start();

        void Stop();
    }

    internal interface IUnit
    {
        void SetDraw(SUnit data);
    }

    internal interface IUnitTest : IUnit
    {
        SUnit Data { get; set; }

        void Start();

        void Stop();
    }

    internal interface IBorder
    {
        Point GetLocation();

        void SetLocation(Point point);

        Size GetSize();

        void SetSize(Size size);
    }

    /// <summary>
    /// Because it extends IDisposable, holders must call Dispose when finished with an engine.
    /// </summary>
    internal interface IEngine : IDisposable
    {
        event EventHandler Action;

        void SetScaleTime(int time);

        int GetScaleTime();

        void Start();

        void Stop();
    }
}
