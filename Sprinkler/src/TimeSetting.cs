/*
 * A WPF control that shows one time entry, taken from a TimeDataInfo in its DataContext, as a
 * marker image over a vertical time line plus an hour/minute text box. When the control loads,
 * MoveSettingsData picks up the TimeDataInfo, and MyInitSettingsData copies its check state, time
 * and vertical position into the control. Later changes to HmSliderPos and IsCheckedDisp are
 * written back to that object through the shared OnPropertyChanged callback.
 * MyReserveTimeImage_MouseMove moves the image and text box together and records the position.
 * IsImageHitTest lets a caller check whether a mouse press landed on the image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WaterSpCLRDLL;

namespace Sprinkler
{
    public partial class TimeSetting : UserControl
    {
        /// <summary>
        /// Null until MoveSettingsData finds a TimeDataInfo, so the change callbacks check it
        /// before writing back.
        /// </summary>
        private TimeDataInfo _timeDataInfo;
        /// <summary>
        /// 24 × 60 × 60 = 86400 seconds, used as EndTime.
        /// </summary>
        private const int _daySecond = 1 * 24 * 60 * 60;    // 1day----24hour (s)
    
        public static readonly DependencyProperty ButtonHeightProperty =
           DependencyProperty.Register
                   (
                   "ButtonHeight",
                   typeof(double),
                   typeof(TimeSetting),
                   new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                   );

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register
                    (
                    "TextBoxHeight",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );
        
        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register
                    (
                    "StartTime",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );

        public static readonly DependencyProperty EndTimeProperty =
            DependencyProperty.Register
                    (
                    "EndTime",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );

        public static readonly DependencyProperty MinScaleProperty =
            DependencyProperty.Register
                    (
                    "MinScale",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );

        public static readonly DependencyProperty AllScaleProperty =
            DependencyProperty.Register
                    (
                    "AllScale",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );

        public static readonly DependencyProperty TimePanelWidthProperty =
            DependencyProperty.Register
                    (
                    "TimePanelWidth",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata((PropertyChangedCallback)null)
                    );

        /// <summary>
        /// Unlike the layout properties above, this one and the next two share OnPropertyChanged as
        /// their change callback.
        /// </summary>
        public static readonly DependencyProperty TimePosProperty =
            DependencyProperty.Register
                    (
                    "TimePosProperty",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
                    );

        public static readonly DependencyProperty HmSliderPosProperty =
            DependencyProperty.Register
                    (
                    "HmSliderPos",
                    typeof(double),
                    typeof(TimeSetting),
                    new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
                    );

        public static readonly DependencyProperty IsCheckedDispProperty =
           DependencyProperty.Register
                   (
                   "IsCheckedDisp",
                   typeof(bool),
                   typeof(TimeSetting),
                   new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged))
                   );

        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        public double TextBoxHeight
        {
            get { return (double)GetValue(TextBoxHeightProperty); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

        public double StartTime
        {
            get { return (double)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        public double EndTime
        {
            get { return (double)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }

        /// <summary>
        /// MinScale and AllScale are plain auto-properties, so the registered MinScaleProperty and
        /// AllScaleProperty never hold their values.
        /// </summary>
        public double MinScale { get; set; }

        public double AllScale { get; set; }

        public double TimePanelWidth
        {
            get { return (double)GetValue(TimePanelWidthProperty); }
            set { SetValue(TimePanelWidthProperty, value); }
        }

        public double TimePos
        {
            get { return (double)GetValue(TimePosProperty); }
            set { SetValue(TimePosProperty, value); }
        }

        public double HmSliderPos
        {
            get { return (double)GetValue(HmSliderPosProperty); }
            set { SetValue(HmSliderPosProperty, value); }
        }

        public bool IsCheckedDisp
        {
            get { return (bool)GetValue(IsCheckedDispProperty); }
            set { SetValue(IsCheckedDispProperty, value); }
        }
        
        private static void OnPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Only TimeSetting registers this callback, so the cast always succeeds here.
            TimeSetting timeSettingCnt = (target as TimeSetting);

            // A TimePos change takes no action.
            if (e.Property == TimePosProperty)
            {
            }
            else if (e.Property == HmSliderPosProperty)
            {
                timeSettingCnt.HmSliderPos = (double)e.NewValue;

                // Before load there is no TimeDataInfo yet, so the value stays only on the
                // control.
                if (timeSettingCnt._timeDataInfo != null)
                {
                    timeSettingCnt._timeDataInfo.HumidityPos = (double)e.NewValue;
                }
            }
            else if (e.Property == IsCheckedDispProperty)
            {
                if (timeSettingCnt._timeDataInfo != null)
                {
                    timeSettingCnt._timeDataInfo.IsChecked = (bool)e.NewValue;
                }
            }
        }
        
        public TimeSetting()
        {

            // No data is read here, because the DataContext may not be set until the Loaded
            // handler runs.
            InitializeComponent();

        }

        private void MyTimeSettingCnt_Loaded(object sender, RoutedEventArgs e)
        {
            MoveSettingsData();
        }
        
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resize the time line to reflect the new size of the control
            TimeLine.Y1 = 24;
            // The line runs from y = 24 down to the text box's height above the bottom: a height
            // of 300 with TextBoxHeight 40 gives Y2 = 260.
            TimeLine.Y2 = e.NewSize.Height - TextBoxHeight;
        }

        //--------------------------------------------------
        // IsImageHitTest
        //--------------------------------------------------
        public bool IsImageHitTest(Object sender, MouseButtonEventArgs e)
        {
            // The point is relative to sender, so the test only works if the image's margins are
            // measured in that same element's space.
            Point mousePoint = e.GetPosition((IInputElement)sender);

            // Both bounds are strict, so a point on the image's edge counts as a miss. If Height
            // or Width is unset (NaN), every comparison is false and the method returns false.
            if (ReserveTimeImage.Margin.Top < mousePoint.Y &&
                mousePoint.Y < ReserveTimeImage.Margin.Top + ReserveTimeImage.Height)
            {
                if (ReserveTimeImage.Margin.Left < mousePoint.X &&
                    mousePoint.X < ReserveTimeImage.Margin.Left + ReserveTimeImage.Width)
                {
                    // ON Image(ReserveBtn Up)
                    return true;
                }
            }

            return false;
        }

        public void MoveSettingsData()
        {
            // With a null DataContext the earlier _timeDataInfo is kept. A non-null DataContext of
            // another type sets it to null and skips initialisation.
            if (this.DataContext != null)
            {
                // This method is public, so calling it again after the DataContext changes rebinds
                // the control and reloads its display.
                _timeDataInfo = this.DataContext as TimeDataInfo;
                
                if (_timeDataInfo != null)
                {
                    MyInitSettingsData();
                }
            }
        }

        // format: H:M
        public void SetTimeText(double timeInfo)
        {
            //------------
            CalcScaleFunc calcScaleFunc = new CalcScaleFunc();
            //------------
            double sumTime;
            //------------

            string str_hours, str_minutes;

            // StartTime is an offset added to the stored time, and MyInitSettingsData sets it to
            // 0.
            sumTime = timeInfo + StartTime;
            // Integer truncation after dividing by 360: a sum of 750 gives 2, shown as "02". d2
            // pads to two digits but keeps any longer value whole.
            str_hours = string.Format("{0:d2}", (int)(sumTime / 360));
            RemoteTimeData remoteTimeData = new RemoteTimeData();
            // The minute value comes from RetTimeInfo_SelectSpan with a span of 5. It is truncated
            // to an int and padded the same way as the hours.
            str_minutes = string.Format("{0:d2}", (int)remoteTimeData.RetTimeInfo_SelectSpan(sumTime, 5));

            TimeTextBox.HourText.Text = str_hours;
            TimeTextBox.MinText.Text = str_minutes;

        }

        //---------------------
        // REMOTE_MyReserveTimeImage_MouseMove + MyTextGrid_MouseMove
        //---------------------
        public void MyReserveTimeImage_MouseMove(double humiPosY)
        {
            //--------------------------
            // MyReserveTimeImage MouseMove Event
            //--------------------------
            // Left stays 0, so the image and time box always sit at the left edge.
            Thickness margin =new Thickness();

            // Positions above half the button's height or below the control's Height are ignored.
            // If Height is unset (NaN), every move is ignored.
            if (humiPosY >= MySetTimeButton.Height / 2 && humiPosY <= this.Height)
            {
                // Both elements get the same top, offset by half the image height: with humiPosY
                // 100 and an image 20 high, Top = 110.
                margin.Top = humiPosY + (ReserveTimeImage.Height / 2);
                TimeTextBox.Margin = margin;

                margin.Top = humiPosY + (ReserveTimeImage.Height / 2);
                ReserveTimeImage.Margin = margin;

                // A direct cast: a null DataContext is skipped, but one of another type throws.
                // The stored HumidityPos is humiPosY itself, not the offset margin.
                if (((TimeDataInfo)this.DataContext) != null)
                {
                    ((TimeDataInfo)this.DataContext).HumidityPos = humiPosY;
                }
            }
        }

        //--------------------------------------------------
        // MyInitSettingsData
        //--------------------------------------------------
        private void MyInitSettingsData()
        {
            // Setting this fires OnPropertyChanged, which writes the same value back into
            // _timeDataInfo.
            IsCheckedDisp = _timeDataInfo.IsChecked;
            // StartTime must be reset before SetTimeText, or the previous offset would be added to
            // TimeInfo.
            StartTime = 0;
            // set TimeInit data
            EndTime = _daySecond;

            // Shows the stored time as hours and minutes.
            SetTimeText(_timeDataInfo.TimeInfo);

            // This runs last and its callback copies HumidityPos back into _timeDataInfo.
            HmSliderPos = _timeDataInfo.HumidityPos;
        }
    }
}
