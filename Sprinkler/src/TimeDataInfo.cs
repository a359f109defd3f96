/*
 * Holds one watering-time entry for data binding. The time, the moisture value, its screen
 * position and the checked flag each raise PropertyChanged only when their value changes.
 * SprTimeCount, SprDelayTime and the public _isVisiblity field change silently. When
 * RemoteTimeData.SetTimeInfo saves, it keeps only the entries whose _isVisiblity is true.
 */
using System.ComponentModel;
using System.Windows;

namespace Sprinkler
{
  /// <summary>
  /// 散水時刻データクラス
  /// </summary>
	public class TimeDataInfo : INotifyPropertyChanged
	{
    /// <summary>
    /// 時間情報
    /// </summary>
		private ushort _timeInfo;
    /// <summary>
    /// 水分量情報
    /// </summary>
		private double _humidityData;
    /// <summary>
    /// 水分量座標
    /// </summary>
		private double _humidityPos;

    /// <summary>
    /// 選択情報
    /// </summary>
    private bool _isChecked;
    /// <summary>
    /// 画面表示情報
    /// </summary>
    public bool _isVisiblity;



    /// <summary>
    /// 時間情報プロパティ
    /// </summary>
		public ushort TimeInfo
		{
			get
			{
				return _timeInfo;
			}
			set
			{
				// The inequality check skips redundant notifications: setting 1 when the value is
				// already 1 raises nothing.
				if (_timeInfo != value)
				{
					_timeInfo = value;
					// PropertyChanged stays null until a handler subscribes, so this check avoids
					// a NullReferenceException on an unbound object.
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("TimeInfo"));
					}
				}
			}
		}

    /// <summary>
    /// 選択情報プロパティ
    /// </summary>
    public bool IsChecked
    {
      get
      {
        return _isChecked;
      }
      set
      {
        if (_isChecked != value)
        {
          _isChecked = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
          }
        }
      }
    }

    /// <summary>
    /// 水分量情報プロパティ
    /// </summary>
    public double HumidityData
    {
      get
      {
        return _humidityData;
      }
      set
      {
        // The doubles are compared exactly, so any difference, however small, counts as a change.
        if (_humidityData != value)
        {
          _humidityData = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("HumidityData"));
	          }
	        }
	      }
	    }

    /// <summary>
    /// 水分値情報プロパティ
    /// </summary>
    public double HumidityPos
    {
      get
      {
        return _humidityPos;
      }
      set
      {
        if (_humidityPos != value)
        {
          _humidityPos = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("HumidityPos"));
          }
        }
      }
    }

    /// <summary>
    /// 散水間隔情報
    /// </summary>
    public ushort SprTimeCount
    {
      // These auto-properties raise no notification, so bound controls do not refresh when code
      // sets them.
      get;
      set;
    }

    /// <summary>
    /// 散水期間情報
    /// </summary>
    public ushort SprDelayTime
    {
      get;
      set;
    }
    public event PropertyChangedEventHandler PropertyChanged;
	}
}
