/*
 * Records a chart's pixel width and height together with the screen size and resolution they apply
 * to, and orders these records field by field so collections of sizes can be sorted or searched.
 * The six properties are plain get/set over ints with no range checks, and the parameterless
 * constructor sets all six to zero.
 */
using System;

namespace Teldanor.Ecdis.Primitives
{
    /// <summary>
    /// ChartSize contains the size of a certain chart on a certain screen at a certain resolution.
    /// </summary>
    public class ChartSize : IComparable
    {
        private int _chartWidth;
        private int _chartHeight;
        private int _screenWidth;
        private int _screenHeight;
        private int _resolutionWidth;
        private int _resolutionHeight;

        public int ChartWidth
        {
            get { return _chartWidth; }
            set { _chartWidth = value; }
        }

        public int ChartHeight
        {
            get { return _chartHeight; }
            set { _chartHeight = value; }
        }

        public int ScreenWidth
        {
            get { return _screenWidth; }
            set { _screenWidth = value; }
        }

        public int ScreenHeight
        {
            get { return _screenHeight; }
            set { _screenHeight = value; }
        }

        public int ResolutionWidth
        {
            get { return _resolutionWidth; }
            set { _resolutionWidth = value; }
        }

        public int ResolutionHeight
        {
            get { return _resolutionHeight; }
            set { _resolutionHeight = value; }
        }

        public ChartSize()
            : this(0, 0, 0, 0, 0, 0)
        {
        }

        public ChartSize(int chartWidth, int chartHeight, int screenWidth, int screenHeight,
                         int resolutionWidth, int resolutionHeight)
        {
            _chartWidth = chartWidth;
            _chartHeight = chartHeight;
            _screenWidth = screenWidth;
            _screenHeight = screenHeight;
            _resolutionWidth = resolutionWidth;
            _resolutionHeight = resolutionHeight;
        }

        #region IComparable Members

        /// <summary>
        /// Compares in a fixed order: chart width, chart height, screen width, screen height,
        /// resolution width, resolution height; the first field that differs decides the result.
        /// For example, (800, 600, …) against (800, 700, …) ties on width and returns -1 from the
        /// height. The type test is exact, so an instance of a derived class gets an
        /// ArgumentException, and a null obj throws NullReferenceException from GetType.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (obj.GetType() == typeof(ChartSize))
            {
                ChartSize size = (ChartSize)obj;
                int compRes = _chartWidth.CompareTo(size._chartWidth);
                if (compRes == 0)
                {
                    compRes = _chartHeight.CompareTo(size._chartHeight);
                    if (compRes == 0)
                    {
                        compRes = _screenWidth.CompareTo(size._screenWidth);
                        if (compRes == 0)
                        {
                            compRes = _screenHeight.CompareTo(size._screenHeight);
                            if (compRes == 0)
                            {
                                compRes = _resolutionWidth.CompareTo(size._resolutionWidth);
                                if (compRes == 0)
                                {
                                    compRes = _resolutionHeight.CompareTo(size._resolutionHeight);
                                }
                            }
                        }
                    }
                }
                // This is 0 only when all six fields are equal; otherwise it is the sign of the
                // first field that differs.
                return compRes;
            }
            else
            {
                throw new ArgumentException("object is not a ChartSize");
            }
        }

        #endregion IComparable Members
    }
}
