/*
 * Builds time-ordered point lists for a graph from paired times and values. Each pair is wrapped
 * in a point, sorted by time with a tick comparer, and kept only if it is later than a cutoff set
 * by the configured display interval. The double-valued constructor measures that cutoff back from
 * its own newest point, then pads the time list with a margin at each end. The int-valued
 * constructor takes its cutoff from the last time of the first list in xBaseMarge and adds no
 * margins.
 */
using System;
using System.Collections.Generic;
using CommonUty;

namespace Sprinkler {
    public class OneGraphPoint {
        public OneGraphPoint(List<DateTime> xP, List<double> yP) {
            this.XPoint = new List<DateTime>();
            this.YPoint = new List<double>();

            // The loop is bounded by yP.Count, so xP needs at least that many entries; any extra
            // times are ignored.
            for (int i = 0; i < yP.Count; i++) {
                OnePoint onePoint = new OnePoint(xP[i], yP[i]);
                this._onePointList.Add(onePoint);
            }
            //ソートする
            MyPointSortClass myPointSortClass = new MyPointSortClass();
            this._onePointList.Sort(myPointSortClass);
            DateTime firstTime = new DateTime(0);
            if (yP.Count > 0) {
                // After the ascending sort, index Count-1 holds the newest time, so the display
                // window ends at the latest sample.
                firstTime = this.RetFirstTime(this._onePointList[yP.Count - 1].XPoint);
            }
            // Walking backwards and inserting at index 0 keeps the output lists in ascending
            // order. Points at or before the cutoff are dropped.
            for (int i = yP.Count - 1; i >= 0; i--) {
            
                if (firstTime < _onePointList[i].XPoint) {
                    this.XPoint.Insert(0,this._onePointList[i].XPoint);
                    this.YPoint.Insert(0,this._onePointList[i].YPoint);
                }
            }
            //マージンを設定
            this.SetXMargin();
        }
        public OneGraphPoint(List<DateTime> xP, List<int> rhLenP, List<List<DateTime>> xBaseMarge) {
            this.XPoint = new List<DateTime>();
            this.RHLenPoint = new List<int>();
            for (int i = 0; i < xP.Count; i++) {
                OnePoint onePoint = new OnePoint(xP[i], rhLenP[i]);
                this._onePointList.Add(onePoint);
            }
            //ソートする
            MyPointSortClass myPointSortClass = new MyPointSortClass();
            this._onePointList.Sort(myPointSortClass);
            DateTime firstTime = new DateTime(0);
            // Here the window is aligned to the last time of another series rather than to this
            // one's newest point.
            if (xBaseMarge.Count > 0) {
                firstTime = this.RetFirstTime(xBaseMarge[0][xBaseMarge[0].Count - 1]);
            }
            for (int i = xP.Count - 1; i >= 0; i--) {
                if (firstTime < _onePointList[i].XPoint) {
                    this.XPoint.Insert(0, this._onePointList[i].XPoint);
                    this.RHLenPoint.Insert(0, this._onePointList[i].RHLenPoint);
                }
            }
        }

        #region "Public"
        public List<DateTime> XPoint { get; set; }
        public List<double> YPoint { get; set; }
        public List<int> RHLenPoint { get; set; }
        #endregion

        #region "Private"
        private DateTime RetFirstTime(DateTime lastTime) {
            // 86400/600 is 144, so the two steps reduce to whole days. An interval of 7 gives
            // 1008, then 7 days. An interval of 2.5 gives 360, then truncates to 2 days.
            int dispLen = (int)(Properties.Settings.Default.GraphDispInterval * 24*60*60/600d);
            dispLen = (int)(dispLen/144d);
            TimeSpan span = new TimeSpan(dispLen, 0, 0, 0);
            return lastTime.Subtract(span);
        }
        /// <summary>
        /// 左右のマージンを設定する
        /// </summary>
        private void SetXMargin() {
            DateTime leftMargin;
            DateTime rightMargin;
            if (XPoint.Count > 0) {
                TimeSpan span = XPoint[XPoint.Count - 1].Subtract(XPoint[0]);
                TimeSpan xlen = new TimeSpan(span.Ticks);
                if (xlen.Ticks == 0) {
                    xlen = xlen.Add(new TimeSpan(0, 10, 0));
                }
                // Each margin is one twentieth of the span. A 10-hour span gets 30 minutes on each
                // side. A zero span, from a single point or identical times, is widened to 10
                // minutes first, giving 30 seconds.
                long f = xlen.Ticks / 20;
                leftMargin = new DateTime(XPoint[0].Subtract(new TimeSpan(f)).Ticks);
                rightMargin = new DateTime(XPoint[XPoint.Count - 1].Add(new TimeSpan(f)).Ticks);
            }
            else {
                // With no points, both margins are 10 minutes after tick 0. In either case XPoint
                // ends up two entries longer than YPoint.
                leftMargin = new DateTime(new TimeSpan(0, 10, 0).Ticks);
                rightMargin = new DateTime(new TimeSpan(0, 10, 0).Ticks);
            }
            XPoint.Insert(0, leftMargin);
            XPoint.Add(rightMargin);
        }
        #endregion

        #region "OnePoint"
        public class OnePoint {
            public OnePoint(DateTime xP, double yP) {
                this.XPoint = xP;
                this.YPoint = yP;
            }
            public OnePoint(DateTime xP, int rhLenP) {
                this.XPoint = xP;
                this.RHLenPoint = rhLenP;
            }
            public DateTime XPoint { get; set; }
            public double YPoint { get; set; }
            public int RHLenPoint { get; set; }
        }
        /// <summary>
        /// Orders points by ascending ticks. List.Sort is not stable, so points with equal times
        /// have no guaranteed relative order.
        /// </summary>
        public class MyPointSortClass : System.Collections.Generic.IComparer<OnePoint> {
            public int Compare(OnePoint x, OnePoint y) {
                DateTime xpoint = x.XPoint;
                DateTime ypoint = y.XPoint;
                if ((xpoint.Ticks - ypoint.Ticks) < 0) {
                    return -1;
                }
                if (xpoint.Ticks == ypoint.Ticks) {
                    return 0;
                }
                return 1;
            }
        }
        #endregion
        #region "var"
        /// <summary>
        /// The constructors fill this buffer with every input point, including those later filtered
        /// out by the cutoff.
        /// </summary>
        List<OnePoint> _onePointList = new List<OnePoint>();
        #endregion
    }
}
