/*
 * Lays out and edits up to ten time entries of a remote's schedule as draggable TimeSetting
 * controls on a chart. On the chart the horizontal position is a time value and the vertical
 * position a humidity value, and each control is paired with a Rectangle line drawn at its
 * humidity height. The DataContext, cached as _dGridInfo, supplies the entry list. Loaded and
 * SizeChanged compute the panel size, size the controls and then place every control from its
 * stored time and humidity. A drag runs press, move and release: the press records the point and
 * captures the mouse, each move writes new time and humidity into the entry and re-places the
 * control, and the release ends the drag or toggles the entry's check state. Two validation rules
 * accept non-negative integer and non-negative real text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace Sprinkler
{
    public partial class AllTimeSettings : UserControl
    {
        /// <summary>
        /// Height given to each visible control's button in InitTimeSettingsCnt.
        /// </summary>
        const double ButtonH = 25;
        /// <summary>
        /// _timePanelHeight and _timePanelWidth are recomputed on every size change, never below 0,
        /// and are the plotting area that time and humidity positions are scaled against.
        /// </summary>
        double _timePanelHeight;
        double _timePanelWidth;
        /// <summary>
        /// Smallest vertical position a humidity maps to; positions at or below it are raised to
        /// it, and line rectangles outside the usable band are pinned to it.
        /// </summary>
        private double ReserveTimeImageH = 12;
				/// <summary>
				/// DataContext cached on load and on each registered property change; the placement
				/// methods return early while it is null.
				/// </summary>
				DataGridInfo _dGridInfo;
				bool[] _mouseDownFlag = new bool[10];
				bool _mouseHeldFlag = false;	// 押しっ放しチェック用
				bool _mouseClickFlag = false;	// ちゃんとクリックされたか
				Point _clickPos = new Point();						// マウスクリック時の座標保存用

				
				/// <summary>
				/// RemoteNameData and IsCheckedList share OnPropertyChanged, so setting either one
				/// only re-reads the DataContext into _dGridInfo.
				/// </summary>
				public string RemoteNameData
				{
					get { return (string)GetValue(RemoteNameDataProperty); }
					set { SetValue(RemoteNameDataProperty,value); }
				}
				public static readonly DependencyProperty RemoteNameDataProperty = 
						DependencyProperty.Register("RemoteNameData",
						 typeof(string), 
						 typeof(AllTimeSettings), 
						 new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
				public List<bool> IsCheckedList
				{
					get { return (List<bool>)GetValue(IsCheckedListProperty); }
					set { SetValue(IsCheckedListProperty,value); }
				}
				public static readonly DependencyProperty IsCheckedListProperty = 
						DependencyProperty.Register("IsCheckedList",
						 typeof(List<bool>), 
						 typeof(AllTimeSettings), 
						 new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

				static void OnPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
				{
					AllTimeSettings cnt = target as AllTimeSettings;
					cnt._dGridInfo = (DataGridInfo)cnt.DataContext;
					if( cnt._dGridInfo == null )return;
					var remoteTimeData = cnt._dGridInfo.MyRemoteTimeData;
				}

		//TimeSettingCntをまとめて並び替えなどを行う

		private MyAppData myApp = new MyAppData();

		/// <summary>
		/// InitializeComponent is skipped when MyAppData reports design mode, so the named child
		/// controls are not created there.
		/// </summary>
		public AllTimeSettings()
		{
			if (myApp.IsInDesignMode() == false)
			{
				InitializeComponent();
			}
		}
		#region timeSettingCnt

		/// <summary>
		/// ダイアログ開始時の処理を行います
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
				// The first timeCount controls and lines, counted in the database under this
				// remote's name, are shown and the rest collapsed; InitRhTextLine then re-sets the
				// lines from each entry's _isVisiblity flag, and InitTimeSettingsCnt sizes the
				// controls before MoveTimeSetting places them.
				_dGridInfo = (DataGridInfo)this.DataContext;

				//選択項目の数だけ表示する
				AllFileDataBase afDB = AllFileDataBase.GetInstance();
				int timeCount = afDB.RetAllTimeSettingsCount(_dGridInfo.MyRemoteTimeData.Name);
				
				for (int i = 0; i < Define.MaxTimeSettingsCount; i++)
				{
					if (i < timeCount)
					{
						DispTimeSettingCntState(i, true);
					}
					else
					{
						DispTimeSettingCntState(i, false);
					}
				}
				InitRhTextLine();
				InitTimeSettingsCnt();
				MoveTimeSetting();
		}

		/// <summary>
		/// Index pNum selects one control and its line, 0 for TimeSettingCnt up to 9 for
		/// TimeSettingCnt10; any other index changes nothing. Collapsed also removes the element
		/// from layout.
		/// </summary>
		private void DispTimeSettingCntState(int pNum, bool dispState)
		{
			 Visibility visState = Visibility.Visible;
				if (dispState == true)
				{
					visState = Visibility.Visible;
				}
				else
				{
					visState = Visibility.Collapsed;
				}

				// 時間設定のコントローラ初期化
				switch (pNum)
				{
					case 0:
						TimeSettingCnt.Visibility = visState;
						RhLine1TextBox.Visibility = visState;
						break;
					case 1:
						TimeSettingCnt2.Visibility = visState;
						RhLine2TextBox.Visibility = visState;
						break;
					case 2:
						TimeSettingCnt3.Visibility = visState;
						RhLine3TextBox.Visibility = visState;
						break;
					case 3:
						TimeSettingCnt4.Visibility = visState;
						RhLine4TextBox.Visibility = visState;
						break;
					case 4:
						TimeSettingCnt5.Visibility = visState;
						RhLine5TextBox.Visibility = visState;
						break;
					case 5:
						TimeSettingCnt6.Visibility = visState;
						RhLine6TextBox.Visibility = visState;
						break;
					case 6:
						TimeSettingCnt7.Visibility = visState;
						RhLine7TextBox.Visibility = visState;
						break;
					case 7:
						TimeSettingCnt8.Visibility = visState;
						RhLine8TextBox.Visibility = visState;
						break;
					case 8:
						TimeSettingCnt9.Visibility = visState;
						RhLine9TextBox.Visibility = visState;
						break;
					case 9:
						TimeSettingCnt10.Visibility = visState;
						RhLine10TextBox.Visibility = visState;
						break;
				}
		}

		/// <summary>
		/// 指定したオブジェクトを最前面に表示する
		/// </summary>
		/// <param name="obj"></param>
		private void SetMyZIndex(TimeSetting obj)
		{
			// Every control is reset to 0 before obj gets 10, so only the most recently pressed
			// control is drawn on top.
			Panel.SetZIndex(TimeSettingCnt, 0);
			Panel.SetZIndex(TimeSettingCnt2, 0);
			Panel.SetZIndex(TimeSettingCnt3, 0);
			Panel.SetZIndex(TimeSettingCnt4, 0);
			Panel.SetZIndex(TimeSettingCnt5, 0);
			Panel.SetZIndex(TimeSettingCnt6, 0);
			Panel.SetZIndex(TimeSettingCnt7, 0);
			Panel.SetZIndex(TimeSettingCnt8, 0);
			Panel.SetZIndex(TimeSettingCnt9, 0);
			Panel.SetZIndex(TimeSettingCnt10, 0);
			Panel.SetZIndex(obj, 10);
		}

		

		/// <summary>
		/// Points are relative to this whole control. A press below the NamePanel plus UpRectangle
		/// band raises the control and starts a drag only when its image is hit; a press inside
		/// that band sets the click flag for a toggle on release. The position is kept for
		/// IsClicked.
		/// </summary>
		private void TimeSettingCnt_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			_clickPos = e.GetPosition(this);
			if (_clickPos.Y > NamePanel.Height+UpRectangle.Height)
			{
				TimeSetting obj = sender as TimeSetting;
				SetMyZIndex(obj);

				if (obj.IsImageHitTest(sender, e) == true)
				{
					obj.CaptureMouse();
					//ドラッグした時にマウスのボタンが押されたままになっているか確認
					_mouseHeldFlag = true;
				}
			}
			else
			{
				_mouseClickFlag = true;

			}
		}
		private void TimeSettingCnt_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Each release wrapper passes the fixed index of its control, which selects the
			// matching AllTimeData entry; the index must match the control's place in
			// RetTimeSettingCnt.
			PreviewMouseUpImp(sender,e,0);
		}
		private void TimeSettingCnt2_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,1);
		}
		private void TimeSettingCnt3_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,2);
		}
		private void TimeSettingCnt4_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,3);
		}
		private void TimeSettingCnt5_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,4);
		}
		private void TimeSettingCnt6_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,5);
		}
		private void TimeSettingCnt7_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,6);
		}
		private void TimeSettingCnt8_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,7);
		}
		private void TimeSettingCnt9_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,8);
		}
		private void TimeSettingCnt10_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			PreviewMouseUpImp(sender,e,9);
		}

		private void TimeSettingCnt_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Same pairing as the release wrappers: TimeSettingCnt is 0 and TimeSettingCnt10 is 9.
			PreviewMouseMoveImp(sender,e,0);
		}
		private void TimeSettingCnt2_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,1);
		}
		private void TimeSettingCnt3_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,2);
		}
		private void TimeSettingCnt4_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,3);
		}
		private void TimeSettingCnt5_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,4);
		}
		private void TimeSettingCnt6_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,5);
		}
		private void TimeSettingCnt7_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,6);
		}
		private void TimeSettingCnt8_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,7);
		}
		private void TimeSettingCnt9_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,8);
		}
		private void TimeSettingCnt10_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			PreviewMouseMoveImp(sender,e,9);
		}

		private void PreviewMouseMoveImp(object sender, System.Windows.Input.MouseEventArgs e, int pNum)
		{
			// A move only drags when the press started a drag on an image, was not a header click,
			// and the pointer has left the 2-unit click tolerance, so jitter during a click does
			// not shift the entry.
			TimeSetting cnt = (TimeSetting)sender;
			// マウスボタンが押されたまま　かつ マウスクリックだけではない
			// ドラッグ中の場合　かつ ちゃんとクリックされていないなら
			if (_mouseHeldFlag == true && _mouseClickFlag != true &&
					IsClicked(_clickPos, e.GetPosition(this)) != true)
			{
				//移動させたい場所
				Thickness margin = new Thickness();
				double timePos;
				double humidityPos = 0;
				Point point = e.GetPosition(this);
				// Subtracting half the button width keeps the button centred under the pointer;
				// humidityPos is measured from the top of the chart area, below the header band.
				timePos = point.X - (cnt.MySetTimeButton.ActualWidth / 2);
				humidityPos = e.GetPosition(this).Y - NamePanel.Height-UpRectangle.Height;
				margin.Left = timePos;
				// 移動可能範囲を超えていたら制限
				if (timePos < 0)
				{
					// timePos is kept between 0 and cnt.TimePanelWidth, which InitTimeSettingsCnt
					// set to the panel width minus the control width.
					timePos = 0;
				}
				else if (timePos > cnt.TimePanelWidth)
				{
					timePos = cnt.TimePanelWidth;
				}
				// 移動可能範囲を超えていたら制限
				if (humidityPos < 0)
				{
					// humidityPos is kept between 0 and the control height minus the NamePanel
					// height.
					humidityPos = 0;
				}
				else if (humidityPos > cnt.Height - NamePanel.Height)
				{
					humidityPos = cnt.Height - NamePanel.Height;
				}
				//移動させる
				cnt.Margin = margin;
				// MoveOneTimeSetting below recomputes Margin and TimePos from the stored time,
				// which GetTimeInfo has snapped to steps of 30, so the control settles on that
				// step rather than exactly under the pointer.
				cnt.TimePos = timePos + (cnt.Width / 2) + (cnt.MySetTimeButton.ActualWidth / 2);
				_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].TimeInfo = GetTimeInfo(timePos);
				_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].HumidityData = RetHumidity_Info(humidityPos);
				MoveOneTimeSetting(pNum);
				cnt.MoveSettingsData();
			}
		}

		/// <summary>
		/// TimeSettingCntのマウスが離れた時のイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PreviewMouseUpImp(object sender, System.Windows.Input.MouseButtonEventArgs e, int pNum)
		{
			// Clearing the held flag first ends any drag, so later moves are ignored.
			_mouseHeldFlag = false;
			// On/off only toggles when the press began in the header and the release is within 2
			// units of it; every release then drops the click flag.
			if (_mouseClickFlag == true && IsClicked(_clickPos, e.GetPosition(this)) == true)
			{
				_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].IsChecked = !_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].IsChecked;
			}
			_mouseClickFlag = false;

			// Capture is only taken by a press on the image, hence the check before releasing it.
			TimeSetting cnt = (TimeSetting)sender;
			if (cnt.IsMouseCaptured == true)
			{
				cnt.ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// クリックされたか判定する
		/// </summary>
		/// <param name="beforePos"></param>
		/// <param name="afterPos"></param>
		/// <returns></returns>
		private bool IsClicked(Point beforePos, Point afterPos)
		{
			// Both axes must differ by less than 2: a press at (10,10) and release at (11,11.5)
			// count as a click, a release at (12,10) does not.
			if (Math.Abs(beforePos.X - afterPos.X) < 2 &&
			Math.Abs(beforePos.Y - afterPos.Y) < 2)
			{
				return true;
			}

			return false;
		}

		#endregion
		#region Update
		/// <summary>
		/// Only indices below AllTimeData.Count are touched; higher controls keep the visibility
		/// set on load.
		/// </summary>
		void InitTimeSettingsCnt()
		{
			if( _dGridInfo == null )return;

			for (int i = 0; i < Define.MaxTimeSettingsCount; i++)
			{
				TimeSetting cnt = RetTimeSettingCnt(i);
				if (i < _dGridInfo.MyRemoteTimeData.AllTimeData.Count)
				{
					//表示させると決めていたら
					if (_dGridInfo.MyRemoteTimeData.AllTimeData[i]._isVisiblity == true)
					{
						// TimePanelWidth is the panel width minus the control width, so at the
						// largest left margin the control still ends inside the panel; Height adds
						// UpRectangle to the plotting height.
						cnt.ButtonHeight = ButtonH;
						cnt.TimePanelWidth = _timePanelWidth - cnt.Width;
						cnt.Height = _timePanelHeight + UpRectangle.Height;
					}
					else
					{
						// Hidden keeps the control's layout slot, unlike the Collapsed used on
						// load.
						cnt.Visibility = Visibility.Hidden;
					}
				}
			}

		}

		void Grid_SizeChanged_Text(object sender, SizeChangedEventArgs e)
		{
			// Five labels are spaced evenly: with width 500 and TimeText1 width 40, x is 100 and
			// the left margins are 10, 110, 210, 310 and 410. Thickness is a struct, so each label
			// keeps the value it was given while margin keeps changing.
			double x = (e.NewSize.Width - TimeText1.Width - 60) / 4;
			Thickness margin = new Thickness();
			margin.Top = 10;
			margin.Left = 10;
			TimeText1.Margin = margin;
			margin.Left = margin.Left + x;
			TimeText2.Margin = margin;
			margin.Left = margin.Left + x;
			TimeText3.Margin = margin;
			margin.Left = margin.Left + x;
			TimeText4.Margin = margin;
			margin.Left = margin.Left + x;
			TimeText5.Margin = margin;
		}
		#endregion
		#region 座標から時間などを求める実装
		/// <summary>
		/// 横軸の座標から時刻を求める
		/// </summary>
		/// <param name="timePos"></param>
		/// <returns></returns>
		private ushort GetTimeInfo(double timePos)
		{
			CalcScaleFunc csFunc = new CalcScaleFunc();
			// Negative positions are treated as 0. The usable width is the panel width minus
			// TimeSettingCnt's width, the same span MoveOneTimeSetting scales over.
			if (timePos <= 0)
			{
				timePos = 0;
			}
			double ts =
			csFunc.ConvertRectToScale(timePos, 8640, _timePanelWidth - TimeSettingCnt.Width);
			// The value is truncated to a multiple of 30 and capped at 8610: 1234.7 becomes 1230,
			// and 8650 becomes 8640 and is then capped to 8610.
			ts = (int)(ts / 30) * 30;
			if (ts > 8610)
			{
				ts = 8610;
			}
			return (ushort)ts;
		}
		/// <summary>
		/// 湿度から縦軸の座標を求める
		/// </summary>
		/// <param name="humidityInfo"></param>
		/// <returns></returns>
		private double RetHumidity_Pos(double humidityInfo)
		{
			// A new RemoteTimeData is used only for its conversion. The result is limited to
			// ReserveTimeImageH through _timePanelHeight, and the lower bound is checked first, so
			// a panel shorter than 12 still yields 12.
			RemoteTimeData rtData = new RemoteTimeData();
			double y =
			rtData.RetHumidity_InfoToPos(humidityInfo, 
				_timePanelHeight,
				_dGridInfo.MyRemoteTimeData.AllScaleData, 
				_dGridInfo.MyRemoteTimeData.MinScaleData);
			if (y <= ReserveTimeImageH)
			{
				y = ReserveTimeImageH;
			}
			else if (y > _timePanelHeight)
			{
				y = _timePanelHeight;
			}
			return y;
		}
		/// <summary>
		/// 縦軸の座標から湿度を求める
		/// </summary>
		/// <param name="humidityPos"></param>
		/// <returns></returns>
		private double RetHumidity_Info(double humidityPos)
		{
			RemoteTimeData rtData = new RemoteTimeData();
			double y =
			rtData.RetHumidity_PosToInfo(humidityPos, 
				_timePanelHeight,
				_dGridInfo.MyRemoteTimeData.AllScaleData);
			// MinScaleData is added to the converted value before the drag code stores it as
			// HumidityData.
			return y + _dGridInfo.MyRemoteTimeData.MinScaleData;
		}

		#endregion

		#region サイズ変更設定

		private void AllTimeSettingsCnt_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The plotting height is the new height minus rows 0, 1 and 4 of TimeGrid: 300 minus
			// rows of 30, 25 and 20 gives 225. Both sizes are clamped to 0, then the controls are
			// resized and re-placed because both steps read them.
			_timePanelHeight = e.NewSize.Height - TimeGrid.RowDefinitions[0].Height.Value - TimeGrid.RowDefinitions[1].Height.Value - TimeGrid.RowDefinitions[4].Height.Value;
			_timePanelWidth = e.NewSize.Width;
			if (_timePanelHeight < 0)
			{
				_timePanelHeight = 0;
			}
			if (_timePanelWidth < 0)
			{
				_timePanelWidth = 0;
			}
			InitTimeSettingsCnt();
			MoveTimeSetting();
		}

		#endregion
		#region Handle Text Change
		//時間の変更はすぐに反映されず<Return>を押してから反映される
		//<Return>が押されたら移動を行う
		private void AllTimeSettingsCnt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Return)
			{
				MoveTimeSetting();
			}
		}
		void MoveTimeSetting()
		{
			// Iterates over the database count for this remote's name, not AllTimeData.Count, so
			// the AllTimeData[pNum] lookup in MoveOneTimeSetting needs the list to hold at least
			// that many entries.
			if( _dGridInfo == null )return;

			AllFileDataBase afDB = AllFileDataBase.GetInstance();
			int timeCount = afDB.RetAllTimeSettingsCount(_dGridInfo.MyRemoteTimeData.Name);

			for (int i = 0; i < timeCount; i++)
			{
				MoveOneTimeSetting(i);
			}
		}
		/// <summary>
		/// 時間設定コントローラを適正な位置に設定する処理
		/// </summary>
		void MoveOneTimeSetting(int pNum)
		{
			if (_dGridInfo == null) return;

			TimeSetting cnt = RetTimeSettingCnt(pNum);

			Thickness thickness = new Thickness();
			CalcScaleFunc csFunc = new CalcScaleFunc();
			// ConvertScaleToRect maps the stored time from the 8640 scale onto the usable width,
			// the reverse of GetTimeInfo; the control keeps that width in AllScale and its left
			// margin in TimePos.
			thickness.Left =
				csFunc.ConvertScaleToRect(_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].TimeInfo, 8640, _timePanelWidth - cnt.Width);
			cnt.Margin = thickness;
			cnt.AllScale = _timePanelWidth - cnt.Width;
			cnt.MinScale = _dGridInfo.MyRemoteTimeData.AllScaleData;
			cnt.TimePos = thickness.Left;

			// The humidity is turned into a clamped vertical position once and used for both the
			// line rectangle and the control's image.
			double humidityPos = RetHumidity_Pos(_dGridInfo.MyRemoteTimeData.AllTimeData[pNum].HumidityData);
			MoveRhTextLine(RetLineTextBoxCnt(pNum), humidityPos);

			cnt.MyReserveTimeImage_MouseMove(humidityPos);
		}

		/// <summary>
		/// Maps 0 to TimeSettingCnt through 9 to TimeSettingCnt10; any other index returns null,
		/// which MoveOneTimeSetting does not check.
		/// </summary>
		TimeSetting RetTimeSettingCnt(int pNum)
		{
			switch (pNum)
			{
				case 0:
					return TimeSettingCnt;
				case 1:
					return TimeSettingCnt2;
				case 2:
					return TimeSettingCnt3;
				case 3:
					return TimeSettingCnt4;
				case 4:
					return TimeSettingCnt5;
				case 5:
					return TimeSettingCnt6;
				case 6:
					return TimeSettingCnt7;
				case 7:
					return TimeSettingCnt8;
				case 8:
					return TimeSettingCnt9;
				case 9:
					return TimeSettingCnt10;
			}
			return null;
		}
		/// <summary>
		/// Same mapping for the lines, 0 to RhLine1TextBox through 9 to RhLine10TextBox; other
		/// indices return null, which MoveRhTextLine checks and InitRhTextLine does not.
		/// </summary>
		Rectangle RetLineTextBoxCnt(int num)
		{
			switch (num)
			{
				case 0:
					return RhLine1TextBox;
				case 1:
					return RhLine2TextBox;
				case 2:
					return RhLine3TextBox;
				case 3:
					return RhLine4TextBox;
				case 4:
					return RhLine5TextBox;
				case 5:
					return RhLine6TextBox;
				case 6:
					return RhLine7TextBox;
				case 7:
					return RhLine8TextBox;
				case 8:
					return RhLine9TextBox;
				case 9:
					return RhLine10TextBox;
			}
			return null;
		}
		void MoveRhTextLine(Rectangle cnt, double pos)
		{
			if (cnt != null)
			{
				Thickness thickness = new Thickness();
				// Only positions strictly between ReserveTimeImageH and one unit above the panel
				// bottom are used. Anything else, including a position at the bottom, pins the
				// line at the top limit. With a panel height of 200, pos 150 gives a top of 150
				// plus the UpRectangle height, while 199.5 is pinned like 12.
				if (pos > ReserveTimeImageH && pos < _timePanelHeight - 1)
				{
					thickness.Top = pos + UpRectangle.Height;
					cnt.Margin = thickness;
				}
				else
				{
					thickness.Top = ReserveTimeImageH + UpRectangle.Height;
					cnt.Margin = thickness;
				}
			}
		}
		void InitRhTextLine()
		{
			if( _dGridInfo == null )return;

			// All lines are collapsed first so that lines beyond AllTimeData.Count stay hidden;
			// after that, each entry's _isVisiblity decides its own line.
			for (int i = 0; i < Define.MaxTimeSettingsCount; i++)
			{
				RetLineTextBoxCnt(i).Visibility = Visibility.Collapsed;
			}

			for (int i = 0; i < _dGridInfo.MyRemoteTimeData.AllTimeData.Count; i++)
			{
				//表示させると決めていたら
				if (_dGridInfo.MyRemoteTimeData.AllTimeData[i]._isVisiblity == true)
				{
					RetLineTextBoxCnt(i).Visibility = Visibility.Visible;
				}
				else
				{
					RetLineTextBoxCnt(i).Visibility = Visibility.Collapsed;
				}
			}

		}
		#endregion
	}

/// <summary>
/// 0以上の整数の入力チェック
/// </summary>
public class MyValidationRule : ValidationRule
{
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
				uint src;
				// Any text that uint.TryParse accepts passes, so values are whole numbers from 0
				// up to uint.MaxValue. For example, "-1", "1.5" and "4294967296" fail. A
				// non-string value becomes null and fails.
				if (!uint.TryParse(value as string, out src))
				{
						return new ValidationResult(false, "入力値に誤りがあります。");
				}
				return new ValidationResult(true, null);
		}
}
/// <summary>
/// 0以上の実数の入力チェック
/// </summary>
public class MyValidationRule_Double : ValidationRule
{
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
				double src;
				// The text must parse as a double and not be below zero: "0.5" passes, "-2" fails
				// at the sign check. As in the integer rule, a non-string value fails, and parsing
				// follows the current culture's number format.
				if (!double.TryParse(value as string, out src))
				{
						return new ValidationResult(false, "入力値に誤りがあります。");
				}
				if (src < 0)
				{
						return new ValidationResult(false, "入力値に誤りがあります。");
				}
				return new ValidationResult(true, null);
		}
}

}
