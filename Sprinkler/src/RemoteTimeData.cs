using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using CommonUty;

namespace Sprinkler
{
  /// <summary>
  /// リモート時刻依存線データXMLクラス
  /// </summary>
  [XmlRoot(ElementName="RemoteTimeData")]
	public class RemoteTimeData : INotifyPropertyChanged
	{
    public RemoteTimeData()
    {
      // XmlSerializer calls this and then overwrites it from the file, so the graph flags stay
      // true only if the file omits them.
      AllTimeData = new List<TimeDataInfo>();
      IsDispChecked1_Graph = true;
      IsDispChecked2_Graph = true;
      IsDispChecked3_Graph = true;
    }

    /// <summary>
    /// 名称を指定します。
    /// XMLファイルのIOを行います。
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name != value)
        {
          // The serializer is rebuilt only on a name change. Each name gets its own folder under
          // _xmlDirPath.
          _name = value;
          Define def = new Define();
          string path = def._xmlDirPath + _name + @"\ReserveTimeInfo.xml";
          _myXmlData = new MyXmlSerializeFunc<RemoteTimeData>(path);
        }
      }
    }
    /// <summary>
    /// 名称
    /// </summary>
		private string _name = "";

    private Define def = new Define();

    /// <summary>
    /// 全散水リスト
    /// </summary>
    [XmlElement]
    public List<TimeDataInfo> AllTimeData
    {
      get;
      set;
    }

    //現在の水分量、地温量を登録する。
    /// <summary>
    /// 水分量表示有無属性
    /// </summary>
    public bool IsDispChecked1_Graph
    {
      get;
      set;
    }
    /// <summary>
    /// 水位量表示有無属性
    /// </summary>
    public bool IsDispChecked2_Graph
    {
      get;
      set;
    }
    /// <summary>
    /// 地温量表示有無属性
    /// </summary>
    public bool IsDispChecked3_Graph
    {
      get;
      set;
    }
		/// <summary>
		/// 散水時刻のスケール最小値
		/// </summary>
		public double MinScaleData
		{
			get;
			set;
		}
		/// <summary>
		/// 散水時刻のスケール最大値
		/// </summary>
		public double MaxScaleData
		{
			get;
			set;
		}
		/// <summary>
		/// 散水時刻のスケール
		/// </summary>
		public double AllScaleData
		{
			get;
			set;
		}

		private MyXmlSerializeFunc<RemoteTimeData> _myXmlData;

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
		private void OnPropertyChanged(string propertyName)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

    //全ての散水情報を取得する。
    //[return] ture:成功 false:失敗
    public bool SetTimeInfo()
    {
      //データを格納する

      //増築分
      List<TimeDataInfo> AddTimeDataList = new List<TimeDataInfo>();
      
      //追加してあるデータ分について処理する。
      foreach (TimeDataInfo data in this.AllTimeData)
      {
          //表示している場合には、リストに入れる
          if (data._isVisiblity)
          {
            // Hidden rows are dropped from the saved file.
            AddTimeDataList.Add(data);
          }
      }
      //ＸＭＬ用のリストにを置き換える。
      this.AllTimeData.Clear();
      // Clear empties the old list object, so anything still holding it sees it empty. Name must
      // be set first, or the save has no serializer.
      this.AllTimeData = AddTimeDataList;

      //XMLに保存する。
      _myXmlData.SetXMLObject(this);

      // Always true.
      return true;
    }

    //デバイス上のスケール時刻から、グローバル時刻に変更する
    //[return] グローバル時刻
    public ushort RetGlobalSprinklerTimeFunc(int time)
    {
      //タイムゾーン取得クラス
      TimeSpan tz = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
      //時刻計算用
      int timeValue = tz.Hours * (60 * 6) + tz.Minutes * 6;

      //現時刻と端末時刻との加算減算
      if (time >= timeValue)
      {
        // Units are 6 per minute and 8640 per day. UTC+9 gives an offset of 3240, using the offset
        // in force now. West of UTC the sum can pass the day's end and wraps: at UTC-5, 8000 gives
        // 1160.
        return (ushort)((time - timeValue) % (360*24));
      }
      else
      {
        // At UTC+9, 1000 wraps to 8640 - 2240 = 6400.
        return (ushort)((360*24) - (timeValue - time));
      }
    }

    //グローバルスケール時刻から、現時刻に変更する。
    //[return] スケール時刻
    public ushort RetLocalSprinklerTime(int time)
    {
      //タイムゾーン取得クラス
      TimeSpan tz = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
      
      //時刻計算用
      int timeValue = tz.Hours * (60 * 6) + tz.Minutes * 6;

      //24時の時刻
      int endTime = 360 * 24;

      //現時刻と端末時刻との加算減算
      if (time < endTime - timeValue)
      {
        // West of UTC the sum can fall before the day's start and wraps: at UTC-5, 1000 gives 7840.
        return (ushort)((time + timeValue + endTime) % endTime);
      }
      else
      {
        // At UTC+9, 6000 wraps to 6000 + 3240 - 8640 = 600.
        return (ushort)(time + timeValue - endTime);
      }
    }

    /// <summary>
    /// スケール値より時刻の文字列に変換します。
    /// </summary>
    /// <param name="time">スケール時刻</param>
    /// <returns>時刻文字列</returns>
    public string RetSprinklerTimeString(int time)
    {
      uint second;
      uint timeInfo;

      CommonUtyClass ucls = new CommonUtyClass();

      //散水時刻を秒に変換する。
      second = (uint)(time / 360.0);
      // Only whole hours and minutes are kept, and sub-minute units drop. 3723 gives 10 h 20 min.
      timeInfo = (uint)(time % 360);
      timeInfo = (uint)(timeInfo / 6.0);

      //秒を時刻に変換する。
      DateTime dt = ucls.ChgTimeSRToDateTime((second * 3600) + (timeInfo * 60));
      //表示時刻を変換する。

      dt = dt.ToUniversalTime();
      string[] tmp = dt.GetDateTimeFormats('t');
      // The current culture's first short time format.
      return tmp[0];
    }

    /// <summary>
    /// 水分量をバイナリデータに変換します。
    /// </summary>
    /// <param name="hmData">水分量</param>
    /// <returns>変換データ</returns>
    public byte RetHumidityRowData(double hmData)
    {
      // Convert.ToByte rounds and throws outside 0–255, so input must stay within about 0 to 15.7.
      // 10.0 gives 162.
      hmData *= 16.2;

      return Convert.ToByte(hmData);
    }

    /// <summary>
    /// バイナリデータを水分量に変換します。
    /// </summary>
    /// <param name="rhData">バイナリデータ</param>
    /// <returns>水分量</returns>
    public double RetHumidityLevelData(byte rhData)
    {
      double ret;

      ret = Convert.ToDouble(rhData);

      // This is the inverse of RetHumidityRowData: 162 gives 10.0, in steps of about 0.062.
      ret *= (1.0 / 16.2);

      return ret;
    }


    public double RetHumidity_PosToInfo(double pos, double allRect,double allScale)
    {
      CalcScaleFunc calc = new CalcScaleFunc();

      double ret;
      double actRect = allScale;
      ret = calc.ConvertRectToScale(pos, actRect, allRect) + 0;
      // Subtracting flips the axis, since chart y grows downward and the scale grows upward.
      return allScale - ret;
    }

    public double RetHumidity_InfoToPos(double info,double allRect,double allScale,double minScaleData)
    {
      CalcScaleFunc calc = new CalcScaleFunc();

      double actRect = allScale;
      if (info > (minScaleData + 0))
      {
        return allRect - calc.ConvertScaleToRect(info - 0 - minScaleData, actRect, allRect);
      }
      else
      {
        // Values at or below minScaleData are pinned to the bottom edge.
        return allRect;
      }
    }


    public ushort RetTimeInfo_SelectSpan(double timespan,int span)
    {
      double h;

      // This keeps units within the hour and counts 5-minute (30-unit) steps. 3750 with span 2
      // gives 150 / 30 * 2 = 10.
      h = (((int)timespan) % 360) / 30.0;
      h *= span;

      return Convert.ToUInt16(h);
    }

  }
}
