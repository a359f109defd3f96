/*
 * Holds the display settings for one graph line, shown as one row of the channel list. UnitText
 * picks which of three stored line colours (air temperature, soil temperature, moisture level) the
 * line-colour property reads and writes. The background colour is shared by every row. All colours
 * live in Properties.Settings.Default, so a change made through one row is seen by every other row
 * and window that reads the same setting.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using CommonUty;
using System.ComponentModel;

namespace Sprinkler
{
    public class GraphChResourceData : INotifyPropertyChanged
    {
        public GraphChResourceData()
        {
        }

        /// <summary>
        /// Compared verbatim with three unit labels in CurrentItemNum; any other text, null
        /// included, selects the air-temperature colour.
        /// </summary>
        public string UnitText
        {
            get;
            set;
        }
        /// <summary>
        /// グラフの背景色
        /// </summary>
        public SolidColorBrush GraphBackColor
        {
            get
            {
                System.Windows.Media.Color aCol = Sprinkler.Properties.Settings.Default.Graph_BackColor;
                // Alpha is forced to 255 whatever the stored colour holds, so the brush is always
                // opaque, and a new brush is built on each read.
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, aCol.R, aCol.G, aCol.B));
            }
            set
            {
                Sprinkler.Properties.Settings.Default.Graph_BackColor = value.Color;
            }
        }
        /// <summary>
        /// グラフの線の色
        /// </summary>
        public SolidColorBrush GraphLineColor
        {
            get
            {
                // Example: UnitText "地温（℃）" gives 1, so DataLine_geo is read; an unrecognised
                // label gives 0 and the air-temperature colour.
                int itemNum = CurrentItemNum();
                Color MyColor=new Color();
                if (itemNum == 0)
                {
                    MyColor = Sprinkler.Properties.Settings.Default.DataLine_tempr;
                }
                else if (itemNum == 1)
                {
                    MyColor = Sprinkler.Properties.Settings.Default.DataLine_geo;
                }else if(itemNum==2)
                {
                    MyColor = Sprinkler.Properties.Settings.Default.DataLine_rh;
                }
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, MyColor.R, MyColor.G, MyColor.B));
            }
            set
            {
                // The setting written depends on this row's UnitText, so the same brush assigned
                // to rows with different labels lands in different settings.
                int itemNum = CurrentItemNum();

                if (itemNum == 0)
                {
                    Sprinkler.Properties.Settings.Default.DataLine_tempr = value.Color;
                }
                else if (itemNum == 1)
                {
                    Sprinkler.Properties.Settings.Default.DataLine_geo = value.Color;
                }
                else if (itemNum == 2)
                {
                    Sprinkler.Properties.Settings.Default.DataLine_rh = value.Color;
                }
            }
        }

        public SolidColorBrush GraphScaleLineColor
        {
            get
            {
                // The colour comes from a fresh MyAppData on every read, for any unit.
                MyAppData myApp = new MyAppData();
                int itemNum = CurrentItemNum();
                if (itemNum == 0)
                {
                    return myApp.GetScaleLineColor();
                }
                else
                {
                    return myApp.GetScaleLineColor();
                }
            }
        }

        public double YScaleInterval
        {
            get;
            set;
        }

        public bool IsCheckedUnit{
            get;
            set;
        }

        /// <summary>
        /// Maps the label to 0 (air temperature), 1 (soil temperature) or 2 (moisture level) by
        /// exact string equality, so a label with extra spaces falls through to 0.
        /// </summary>
        private int CurrentItemNum()
        {
            if (this.UnitText == "気温（℃）")
            {
                return 0;
            }
            if (this.UnitText == "地温（℃）")
            {
                return 1;
            }
            if (this.UnitText == "水分レベル")
            {
                return 2;
            }
            return 0;
        }
        #region INotifyPropertyChanged メンバ

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the properties here never call
        /// it, so callers refresh bindings themselves.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }//宣言の終わり
}
