/*
 * Row types and observable collections used to fill the data lists. The two input collections
 * gather sensor readings and watering events with numeric times. The merge collection combines
 * both into one time-ordered list whose times are display strings.
 */
using System.Collections.ObjectModel;

namespace Sprinkler
{
    /// <summary>
    /// リスト表示用：温度と水分データ 1件
    /// </summary>
    public class DataListObject
    {
        public double TimeData { get; set; }        // 記録日時(WaterSp内部時刻)
        public double TemprData { get; set; }       // 気温
        public double TemprGeoData { get; set; }    // 地温
        public double RhData { get; set; }          // 水分レベル
    }

    /// <summary>
    /// リスト表示用：水やりデータ 1件
    /// </summary>
    public class DataListObjectSprinkler
    {
        public double SprinklerTime { get; set; }       // 水やり日時(WaterSp内部時刻)
        public int SprinklerTimeCount { get; set; }     // 水やり時間（秒）
    }

    /// <summary>
    /// リスト表示用：温度と水分データと水やりデータを時刻順にまとめた 1件
    /// </summary>
    public class DataListMargeObject
    {
        public string TimeData { get; set; }            // 記録日時(RetDateTimeStringの文字列)
        public bool SprFlag { get; set; }               // true:水やりデータ false:温度と水分データ
        public double TemprData { get; set; }
        public double TemprGeoData { get; set; }
        public double RhData { get; set; }
        public int SprinklerTimeCount { get; set; }
    }

    public class DataListObjectCollection : ObservableCollection<DataListObject>
    {
        /// <summary>
        /// Wraps the four values in one row and appends it, so bound views are notified.
        /// </summary>
        public void SetOneListData(double time, double tempr, double temprGeo, double rh)
        {
            DataListObject obj = new DataListObject();
            obj.TimeData = time;
            obj.TemprData = tempr;
            obj.TemprGeoData = temprGeo;
            obj.RhData = rh;
            this.Add(obj);
        }
    }

    public class DataListObjectSprinklerCollection : ObservableCollection<DataListObjectSprinkler>
    {
        /// <summary>
        /// Same as the sensor version, for one watering event.
        /// </summary>
        public void SetOneListData(double time, int count)
        {
            DataListObjectSprinkler obj = new DataListObjectSprinkler();
            obj.SprinklerTime = time;
            obj.SprinklerTimeCount = count;
            this.Add(obj);
        }
    }

    public class DataListMargeObjectCollection : ObservableCollection<DataListMargeObject>
    {
        /// <summary>
        /// 温度と水分データと水やりデータを時刻順に並べて追加する(同時刻は温度と水分データが先)
        /// </summary>
        public DataListMargeObjectCollection SetDataListObject(DataListObjectCollection dList, DataListObjectSprinklerCollection sprList)
        {
            // Two-pointer merge: i walks dList and j walks sprList. Each list must already be in
            // time order, or the output is out of order too.
            int i = 0;
            int j = 0;

            while (i < dList.Count || j < sprList.Count)
            {
                DataListMargeObject obj = new DataListMargeObject();
                // A sensor row is taken when the watering list is used up or its time is not later
                // than the next watering time, so ties put the sensor row first. For example,
                // sensor times 10 and 20 with a watering time of 20 give 10 (sensor), 20 (sensor),
                // 20 (watering).
                if (j >= sprList.Count || (i < dList.Count && dList[i].TimeData <= sprList[j].SprinklerTime))
                {
                    // The numeric time becomes a display string here, so merged rows cannot be
                    // re-sorted by time.
                    obj.TimeData = MySprinklerUty.RetDateTimeString(dList[i].TimeData);
                    obj.SprFlag = false;
                    obj.TemprData = dList[i].TemprData;
                    obj.TemprGeoData = dList[i].TemprGeoData;
                    obj.RhData = dList[i].RhData;
                    i++;
                }
                else
                {
                    obj.TimeData = MySprinklerUty.RetDateTimeString(sprList[j].SprinklerTime);
                    obj.SprFlag = true;
                    // Only the duration is set; the sensor fields keep their default of 0.
                    obj.SprinklerTimeCount = sprList[j].SprinklerTimeCount;
                    j++;
                }
                this.Add(obj);
            }
            // Existing items are not cleared, so a second call appends another full merge.
            // Returning this allows the call to be used in an expression.
            return this;
        }
    }
}
