/*
 * Displays a user control that plots three data channels against time on a zoomable, scrollable
 * panel. Above the plot sits a row of blocks, and scale adorners sit around it. Data comes from
 * the DataGridInfo in DataContext: SetMakeGraphData caches its MakeGraphObject in _makeGraphData,
 * InitData copies its min and max into the _def* fields, and DrawMyGraph turns its position arrays
 * into Path geometry. A mouse drag selects a time range, and on release AdjustMouseXPos,
 * IsZoomMaxOver and SetXScrollData turn that range into a new zoom factor and scroll offset.
 * Scrolling with the scroll bar's buttons or thumb converts offsets back into the shown range, and
 * dependency properties drive label placement and channel visibility.
 */
namespace Sprinkler
{
    /// <summary>
    /// graph.xaml の相互作用ロジック
    /// </summary>
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Shapes;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Controls.Primitives;
	using System.Windows.Markup;
	using System.Windows.Xps.Packaging;
	using System.Windows.Input;
	using Sprinkler.Properties;

    public partial class MyGraph : UserControl
    {
		private PointCollection m_pDataBase;
		/// <summary>
		/// Zoom selection state. The down flag is set on any accepted press, the move flag on any
		/// motion while pressed, and the drag flag only when the press lands inside the viewport.
		/// </summary>
		private bool _mouseDownFlag;
		private bool _mouseMoveFlag;
		private bool _mouseDragFlag;
		/// <summary>
		/// Press position relative to GraphScrollViewer, kept until release so AdjustMouseXPos can
		/// pair it with the release position.
		/// </summary>
		private double _startxPosBuf;
		private double _startyPosBuf;
		/// <summary>
		/// Full data range captured by InitData. Every pixel-to-data conversion measures from these
		/// fields, and _defAllXScaleData holds the x span in ticks.
		/// </summary>
		private double _defstartyData;
		private double _defendyData;
		private double _defAllXScaleData;
		private double _defAllYScaleData;
		private DateTime _defstartxData;
		private DateTime _defendxData;
		/// <summary>
		/// Cached by SetMakeGraphData and cleared by ClearAllGraphData; most methods return early
		/// while it is null.
		/// </summary>
		private MakeGraphData _makeGraphData;
		/// <summary>
		/// Dashed rectangle shown during a drag. It is added to drawingSurface on press and removed
		/// on release.
		/// </summary>
		private DrawingVisual selectionSquare;
		private Point selectionSquareTopLeft;
		private MyDragAndDropManager_MainPanel _mainPanel;
		public yScaleAdorner _yscaleAdorner;
		public yScaleAdorner _yscaleAdorner_geo;
		public XScaleAdorner _xscaleAdorner;
		public xScaleLineAdorner _xscaleLineAdorner;
		public yScaleLineAdorner _yscaleLineAdorner;
		public yScaleLineAdorner _yscaleLineAdorner_geo;
		public Brush drawingBrush;

		MyAppData myApp = new MyAppData();
		private Brush selectionSquareBrush = Brushes.Transparent;
		private Pen selectionSquarePen = new Pen(Brushes.Black, 2);
		private Brush selectedDrawingBrush = Brushes.LightGoldenrodYellow;
		private Pen drawingPen = new Pen(Brushes.SteelBlue, 0);
		private Size squareSize = new Size(40, 40);
		/// <summary>
		/// DrawingVisuals currently on drawingSurfaceM, kept so DrawMyGraph_RH can remove them
		/// before drawing the next set.
		/// </summary>
		private ArrayList rhSquareList = new ArrayList();

        /// <summary>
        /// Scroll bar parts collected by OnLoad. GraphManualScroll reads them to tell scrolling by
        /// the user apart from ScrollTo calls made by this code.
        /// </summary>
        private List<RepeatButton> _buttons = new List<RepeatButton>();
        private List<Thumb> _thumbbuttons = new List<Thumb>();

		/// <summary>
		/// In design mode the constructor returns before InitializeComponent, so named elements
		/// stay null and m_pDataBase is not created.
		/// </summary>
		public MyGraph()
		{
			if (myApp.IsInDesignMode() == true) {
				return;
			}
			InitializeComponent();
			m_pDataBase = new PointCollection();
			// False is already the default, so this sets a local value without running
			// OnPropertyChanged.
			this.IsRefresh = false;
		}
        /// <summary>
        /// Walks up the visual parents from bottomTarget and returns the first whose exact type is
        /// SettingCnt; because the check compares with GetType, subclasses do not match.
        /// </summary>
        private static DependencyObject GetParentVisualTree(DependencyObject bottomTarget)
        {
            DependencyObject targetParent = bottomTarget;
			while (targetParent != null) {
                targetParent = VisualTreeHelper.GetParent(targetParent);
                if (targetParent.GetType() == typeof(SettingCnt))
                {
                    return targetParent;
                }
			}
            return targetParent;
		}

        //data path
        public string GraphFileName
        {
            get
            {
                return (string)GetValue(GraphFileNameProperty);
            }
            set { SetValue(GraphFileNameProperty, value); }
        }
        public static readonly DependencyProperty GraphFileNameProperty = DependencyProperty.Register("GraphFileName", typeof(string), typeof(MyGraph), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// StartFlag and PrintFlag are compared with the string "1" elsewhere, and any other value,
        /// null included, counts as off.
        /// </summary>
        public string StartFlag
        {
            get { return (string)GetValue(StartFlagProperty); }
            set { SetValue(StartFlagProperty, value); }
        }
        public static readonly DependencyProperty StartFlagProperty = DependencyProperty.Register("StartFlag", typeof(string), typeof(MyGraph), new FrameworkPropertyMetadata(null));
        
        public string PrintFlag
        {
            get
            {
           		return (string)GetValue(PrintFlagProperty); 
             }
            set { 
            	SetValue(PrintFlagProperty, value); 
            }
        }
        public static readonly DependencyProperty PrintFlagProperty = DependencyProperty.Register("PrintFlag", typeof(string), typeof(MyGraph), new FrameworkPropertyMetadata(null));
        
        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }
        /// <summary>
        /// IsRefresh, the slider values and the display flags share OnPropertyChanged, which WPF
        /// calls only when the effective value changes.
        /// </summary>
        public static readonly DependencyProperty IsRefreshProperty = DependencyProperty.Register("IsRefresh", typeof(bool), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData1
        {
            get { return (double)GetValue(SliderData1Property); }
            set { SetValue(SliderData1Property, value); }
        }
        /// <summary>
        /// SliderData1 to SliderData10 each set the top of one label, and OnPropertyChanged maps
        /// SliderDataN to index N−1.
        /// </summary>
        public static readonly DependencyProperty SliderData1Property = DependencyProperty.Register("SliderData1", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData2
        {
            get { return (double)GetValue(SliderData2Property); }
            set { SetValue(SliderData2Property, value); }
        }
        public static readonly DependencyProperty SliderData2Property = DependencyProperty.Register("SliderData2", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData3
        {
            get { return (double)GetValue(SliderData3Property); }
            set { SetValue(SliderData3Property, value); }
        }
        public static readonly DependencyProperty SliderData3Property = DependencyProperty.Register("SliderData3", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData4
        {
            get { return (double)GetValue(SliderData4Property); }
            set { SetValue(SliderData4Property, value); }
        }
        public static readonly DependencyProperty SliderData4Property = DependencyProperty.Register("SliderData4", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData5
        {
            get { return (double)GetValue(SliderData5Property); }
            set { SetValue(SliderData5Property, value); }
        }
        public static readonly DependencyProperty SliderData5Property = DependencyProperty.Register("SliderData5", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));
        public double SliderData6
        {
            get { return (double)GetValue(SliderData6Property); }
            set { SetValue(SliderData6Property, value); }
        }
        public static readonly DependencyProperty SliderData6Property = DependencyProperty.Register("SliderData6", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData7
        {
            get { return (double)GetValue(SliderData7Property); }
            set { SetValue(SliderData7Property, value); }
        }
        public static readonly DependencyProperty SliderData7Property = DependencyProperty.Register("SliderData7", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData8
        {
            get { return (double)GetValue(SliderData8Property); }
            set { SetValue(SliderData8Property, value); }
        }
        public static readonly DependencyProperty SliderData8Property = DependencyProperty.Register("SliderData8", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData9
        {
            get { return (double)GetValue(SliderData9Property); }
            set { SetValue(SliderData9Property, value); }
        }
        public static readonly DependencyProperty SliderData9Property = DependencyProperty.Register("SliderData9", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        public double SliderData10
        {
            get { return (double)GetValue(SliderData10Property); }
            set { SetValue(SliderData10Property, value); }
        }
        public static readonly DependencyProperty SliderData10Property = DependencyProperty.Register("SliderData10", typeof(double), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// This flag switches channels 0 and 1 (temperature and Geo paths) together. IsCheckedDisp2
        /// (the moisture scale button) carries its value on to IsCheckedDisp3, the moisture path.
        /// </summary>
        public bool IsCheckedDisp1
        {
            get { return (bool)GetValue(IsCheckedDisp1Property); }
            set { SetValue(IsCheckedDisp1Property, value); }
        }
        public static readonly DependencyProperty IsCheckedDisp1Property = DependencyProperty.Register("IsCheckedDisp1", typeof(bool), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));
        public bool IsCheckedDisp2
        {
            get { return (bool)GetValue(IsCheckedDisp2Property); }
            set { SetValue(IsCheckedDisp2Property, value); }
        }
        public static readonly DependencyProperty IsCheckedDisp2Property = DependencyProperty.Register("IsCheckedDisp2", typeof(bool), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));
        public bool IsCheckedDisp3
        {
            get { return (bool)GetValue(IsCheckedDisp3Property); }
            set { SetValue(IsCheckedDisp3Property, value); }
        }
        public static readonly DependencyProperty IsCheckedDisp3Property = DependencyProperty.Register("IsCheckedDisp3", typeof(bool), typeof(MyGraph), new FrameworkPropertyMetadata(OnPropertyChanged));

		public string NameData
		{
			get { return (string)GetValue(NameDataProperty); }
			set { SetValue(NameDataProperty, value); }
		}
		public static readonly DependencyProperty NameDataProperty = DependencyProperty.Register("NameData", typeof(string), typeof(MyGraph), new FrameworkPropertyMetadata(null));

        private static void OnPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target == null)
                return;

			var mv = target as MyGraph;
			// Slider changes reposition the matching label. None of them matches the checks below,
			// so they end at the final return.
			if (e.Property == SliderData1Property) {
			    mv.SetRhLineText(0, e);
			} else if (e.Property == SliderData2Property) {
			    mv.SetRhLineText(1, e);
			} else if (e.Property == SliderData3Property) {
			    mv.SetRhLineText(2, e);
			} else if (e.Property == SliderData4Property) {
			    mv.SetRhLineText(3, e);
			} else if (e.Property == SliderData5Property) {
			    mv.SetRhLineText(4, e);
			} else if (e.Property == SliderData6Property) {
			    mv.SetRhLineText(5, e);
			} else if (e.Property == SliderData7Property) {
			    mv.SetRhLineText(6, e);
			} else if (e.Property == SliderData8Property) {
			    mv.SetRhLineText(7, e);
			} else if (e.Property == SliderData9Property) {
			    mv.SetRhLineText(8, e);
			} else if (e.Property == SliderData10Property) {
			    mv.SetRhLineText(9, e);
			}

			// Path visibility is changed only once _makeGraphData is set; before DataLoad a change
			// here touches no path.
			if (e.Property == IsCheckedDisp1Property) {
				if (mv._makeGraphData != null) {
					mv._makeGraphData.IsCheckedDisp1 = (bool) e.NewValue;
					for (int i = 0; i < 2; ++i) {
						mv.SetMyDispDrawLine(i, (bool) e.NewValue);
					}
				}
				return;
			} else if (e.Property == IsCheckedDisp2Property) {
				// Forwarding the value to IsCheckedDisp3 re-enters this callback for that property
				// when the value differs, which then updates channel 2's path.
				mv.IsCheckedDisp3 = (bool) e.NewValue;
				return;
			} else if (e.Property == IsCheckedDisp3Property) {
				if (mv._makeGraphData != null) {
					mv.SetMyDispDrawLine(2, (bool) e.NewValue);
				}
				return;
			} else if (e.Property == IsRefreshProperty) {
				// Only a change to true triggers the reset. Setting it back to false does nothing,
				// so a caller must toggle it off and on to refresh again.
				if ((bool) e.NewValue) {
					mv.ImpZoomDefault();
					mv.SetDispChecked();
					mv.InvalidateVisual();
					mv.UpdateLayout();
				}
				return;
			}
			return;
        }
        /// <summary>
        /// Pixel x of the current range start on the zoomed panel. It passes the tick offset from
        /// _defstartxData, the full tick span and the panel width (viewport × gxZoomDataP) to
        /// CalcScaleFunc. SetXScrollDataImp uses the result as the horizontal scroll offset.
        /// </summary>
        double StartXPos
        {
            get
            {
                CalcScaleFunc ScaleCalc = new CalcScaleFunc();

                return ScaleCalc.ConvertScaleToRect(this._makeGraphData.StartxData.Subtract(this._defstartxData).Ticks, this._defAllXScaleData,
                    this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP);
            }
        }
        double EndXPos
        {
            get
            {
                CalcScaleFunc ScaleCalc = new CalcScaleFunc();

                return ScaleCalc.ConvertScaleToRect(this._makeGraphData.EndxData.Subtract(this._defstartxData).Ticks, this._defAllXScaleData,
                     this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP);
            }
        }
        double StartYPos
        {
            get
            {
                CalcScaleFunc ScaleCalc = new CalcScaleFunc();

				// When both the current start and the default start are 0, the result is 0 without
				// calling the converter.
				if (_makeGraphData.StartyData == 0 && this._defstartyData == 0) {
					return 0;
				}
                return ScaleCalc.ConvertScaleToRect(this._makeGraphData.StartyData - this._defstartyData, this._defAllYScaleData, this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP);
            }
        }
        double EndYPos
        {
            get
            {
                CalcScaleFunc ScaleCalc = new CalcScaleFunc();

				if (_makeGraphData.EndyData == 0 && this._defendyData == 0) {
					return 0;
				}
                // Measured from _defstartyData, like StartYPos, so both positions share one
                // origin.
                return ScaleCalc.ConvertScaleToRect(this._makeGraphData.EndyData - this._defstartyData, this._defAllYScaleData, this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP);
            }
        }
        /// <summary>
        /// Absolute pixel width of the current range. A value of 0 makes SetXScrollData and
        /// IsZoomMaxOver refuse a zoom.
        /// </summary>
        double DispIntervalXPos
        {
            get
            {
                return Math.Abs(this.EndXPos - this.StartXPos);
            }
        }
        double DispIntervalYPos
        {
            get
            {
                return Math.Abs(this.EndYPos - this.StartYPos);
            }
        }


        /// <summary>
        /// Sets all ten label visibilities at once; DrawMyGraph collapses them when a channel has
        /// no positions.
        /// </summary>
        private void InitDispTimeSettingCntState(Visibility v)
        {
			RhLine1TextBox.Visibility = v;
			RhLine2TextBox.Visibility = v;
			RhLine3TextBox.Visibility = v;
			RhLine4TextBox.Visibility = v;
			RhLine5TextBox.Visibility = v;
			RhLine6TextBox.Visibility = v;
			RhLine7TextBox.Visibility = v;
			RhLine8TextBox.Visibility = v;
			RhLine9TextBox.Visibility = v;
			RhLine10TextBox.Visibility = v;
        }
		/// <summary>
		/// Copies the three saved display flags into the graph object, and does nothing without a
		/// DataContext.
		/// </summary>
		private void InitSetCheckDisp()
		{
			if (this.DataContext == null) {
				return;
			}
			DataGridInfo dt = (DataGridInfo)this.DataContext;
			dt.MyOneGraphInfo.MyGraphData.MakeGraphObject.IsCheckedDisp1 = dt.MyRemoteTimeData.IsDispChecked1_Graph;
			dt.MyOneGraphInfo.MyGraphData.MakeGraphObject.IsCheckedDisp2 = dt.MyRemoteTimeData.IsDispChecked2_Graph;
			dt.MyOneGraphInfo.MyGraphData.MakeGraphObject.IsCheckedDisp3 = dt.MyRemoteTimeData.IsDispChecked3_Graph;
		}
		private void InitDispRhLineText()
		{
			if (this.DataContext == null) {
				return;
			}
			var data = (DataGridInfo)this.DataContext;

			// Label i is shown only if AllTimeData has an entry i with _isVisiblity set. Slots
			// past the end of AllTimeData are collapsed.
			for (int i = 0; i < Define.MaxTimeSettingsCount; ++i) {
				Visibility v = Visibility.Visible;

				FrameworkElement f1txt = RetLineTextBoxCnt(i);
				FrameworkElement f1line = RetLineCnt(i);
				if (i < data.MyRemoteTimeData.AllTimeData.Count) {
					if (data.MyRemoteTimeData.AllTimeData[i]._isVisiblity) {
						v = Visibility.Visible;
					} else {
						v = Visibility.Collapsed;
					}
				} else {
					v = Visibility.Collapsed;
				}
            	SetRhLineCntVisibility(f1txt, f1line, v);
			}
		}
		private void SetRhLineCntVisibility(FrameworkElement fText, FrameworkElement fLine, Visibility v)
		{
			// With Main_Display_RhString off, the text is Hidden rather than Collapsed, so it
			// keeps its layout space while the line still follows v.
			if (Settings.Default.Main_Display_RhString) {
				fText.Visibility = v;
				
			} else {
				fText.Visibility = Visibility.Hidden;
			}
			fLine.Visibility = v;
		}
		private void SetRhLineText(int pNum, DependencyPropertyChangedEventArgs e)
		{
			Thickness m = new Thickness();
			m.Top = (double) e.NewValue;
			// The label sits 25 above the slider value; a value of 130 gives a top margin of 105.
			m.Top = m.Top - 25;

			Label l = RetLineTextBoxCnt(pNum);
			l.Margin = m;
			// 線の水分判定量を表示する
			var data = this.DataContext as DataGridInfo;
			if (data != null) {
				// The text is the entry's HumidityData with one decimal, so 42.27 shows "42.3". An
				// entry must exist in AllTimeData at pNum.
				l.Content = data.MyRemoteTimeData.AllTimeData[pNum].HumidityData.ToString("0.0");
			}
		}
		/// <summary>
		/// Maps index 0 to 9 onto the ten labels; any other index gives null.
		/// </summary>
		private Label RetLineTextBoxCnt(int num)
		{
			switch (num) {
				case 0: return RhLine1TextBox;
				case 1: return RhLine2TextBox;
				case 2: return RhLine3TextBox;
				case 3: return RhLine4TextBox;
				case 4: return RhLine5TextBox;
				case 5: return RhLine6TextBox;
				case 6: return RhLine7TextBox;
				case 7: return RhLine8TextBox;
				case 8: return RhLine9TextBox;
				case 9: return RhLine10TextBox;
				default: return null;
			}
		}
		/// <summary>
		/// Maps index 0 to 9 onto the ten line rectangles, in the same order as RetLineTextBoxCnt;
		/// any other index gives null.
		/// </summary>
		private Rectangle RetLineCnt(int num)
		{
			switch (num) {
				case 0: return RhLine1;
				case 1: return RhLine2;
				case 2: return RhLine3;
				case 3: return RhLine4;
				case 4: return RhLine5;
				case 5: return RhLine6;
				case 6: return RhLine7;
				case 7: return RhLine8;
				case 8: return RhLine9;
				case 9: return RhLine10;
				default: return null;
			}
		}

		/// <summary>
		/// Reads MakeGraphObject from the DataContext only while _makeGraphData is null, and later
		/// calls keep the cached object until ClearAllGraphData. Returns false when there is no
		/// DataContext or no graph object; a DataContext of another type makes the cast throw.
		/// </summary>
		private bool SetMakeGraphData()
		{
			if (_makeGraphData == null) {
				//Class Data Pointer
				if (this.DataContext != null) {
    	            DataGridInfo dt = (DataGridInfo)this.DataContext;
   		         	_makeGraphData = dt.MyOneGraphInfo.MyGraphData.MakeGraphObject;
   		         	if (_makeGraphData == null) {
   		         		return false;
   		         	}
   		         } else {
   		         	return false;
   		         }
   		    }
   		    return true;
		}
		/// <summary>
		/// The order matters: InitData fills the _def* fields that drawing and scale code read, and
		/// CreateScaleAdorner must run before DispScaleData so there are adorners to feed. Nothing
		/// happens if no graph object is available.
		/// </summary>
		public void DataLoad()
		{
			if (SetMakeGraphData() == false) {
				return;
			}
            InitData();
			InitDispRhLineText();
			InitSetCheckDisp();

			DrawMyGraph();
			CreateScaleAdorner();

            Rect vwRect = new Rect(0, 0, GraphScrollViewer.ViewportWidth, GraphScrollViewer.ViewportHeight);
			DispScaleData(GraphScrollViewer.HorizontalOffset, GraphScrollViewer.VerticalOffset, vwRect);
		}
        /// <summary>
        /// Dropping the cache makes the next SetMakeGraphData re-read the DataContext.
        /// </summary>
        public void ClearAllGraphData()
        {
        	_makeGraphData = null;
        }
        /// <summary>
        /// Applies the scale line colour to whichever line adorners exist and syncs the two y-scale
        /// buttons with the stored flags.
        /// </summary>
        public void SetInitDispColor()
        {
			if (_yscaleLineAdorner != null) {
				_yscaleLineAdorner.SetLineColor(myApp.GetScaleLineColor());
			}
			if (_yscaleLineAdorner_geo != null) {
				_yscaleLineAdorner_geo.SetLineColor(myApp.GetScaleLineColor());
			}
			if (_xscaleLineAdorner != null) {
				_xscaleLineAdorner.SetLineColor(myApp.GetScaleLineColor());
			}

			if (_makeGraphData != null) {
        		MyYScaleButton1.IsCheckedDisp = _makeGraphData.IsCheckedDisp1;
        		MyYScaleButton2.IsCheckedDisp = _makeGraphData.IsCheckedDisp2;
        	}
        }

        /// <summary>
        /// SetStartWindowState runs before DataLoad, so the layout and zoom reset for the chosen
        /// mode are in place when data is drawn. Scroll bar parts are collected here because the
        /// ScrollViewer template has been applied by the time Loaded fires.
        /// </summary>
        void OnLoad(object sender, RoutedEventArgs e)
        {
			if (myApp.IsInDesignMode() == true) {
				return;
			}
			SetStartWindowState();
            DataLoad();

            GetRepeatButtons(GraphScrollViewer);
            GetThumbButton(GraphScrollViewer);
            
           // The tooltip is set only in the mode where SetStartWindowState may attach the drag
           // manager.
           if (StartFlag == "1") {
				remoteImage.ToolTip = "このアイコンを下のメニューにドラッグ＆ドロップします。"; 
				RemoteText.ToolTip = "このアイコンを下のメニューにドラッグ＆ドロップします。"; 
			}
		}

		private void ZoomDefault_Click(object sender, RoutedEventArgs e)
		{
			ImpZoomDefault();
		}
        /// <summary>
        /// Ignored when there is no graph data or when printing.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        	if (_makeGraphData == null) {
        		return;
        	}
			if (PrintFlag == "1") {
				return;
			}

            _mouseDownFlag = true;
            _startxPosBuf = e.GetPosition(GraphScrollViewer).X;
            _startyPosBuf = e.GetPosition(GraphScrollViewer).Y;

            // A drag starts only when the press lies strictly inside the viewport. Presses on the
            // scroll bars or edges still record a position but draw no selection.
            if (0 < _startxPosBuf && _startxPosBuf < GraphScrollViewer.ViewportWidth
                && 0 < _startyPosBuf && _startyPosBuf < GraphScrollViewer.ViewportHeight)
            {
                _mouseDragFlag = true;
                Point currentPoint = e.GetPosition(drawingSurface);
                selectionSquare = new DrawingVisual();
                drawingSurface.AddVisual(selectionSquare);
                // The selection starts 2 above the top, and OnMouseMove ends it 2 below the
                // viewport height, so it spans the full height and only its x range matters.
                selectionSquareTopLeft = new Point(currentPoint.X, -2);
                // Capturing the mouse keeps move and up events coming to this control while the
                // pointer is outside it.
                drawingSurface.CaptureMouse();
            }
        }
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Zooming happens only for a press followed by motion; a plain click goes straight to
            // the cleanup below.
            if (_mouseDownFlag && _mouseMoveFlag)
            {
                _mouseDownFlag = false;
                _mouseMoveFlag = false;
                // The range before the zoom is saved so it can be restored if SetXScrollData
                // refuses.
                DateTime? startxData = _makeGraphData?.StartxData;
                DateTime? endxData = _makeGraphData?.EndxData;

                // AdjustMouseXPos writes the new start and end only if the range is long enough.
                // SetXScrollData then may refuse the zoom, and in that case the shown range is
                // put back and the selection removed before returning without a redraw.
                if (AdjustMouseXPos(_startxPosBuf, e.GetPosition(GraphScrollViewer).X) == true) {
					if (!SetXScrollData()) {
						_makeGraphData.StartxData = startxData.Value;
						_makeGraphData.EndxData = endxData.Value;
						drawingSurface.DeleteVisual(selectionSquare);
						drawingSurface.ReleaseMouseCapture();
						return;
					}
				}


				// The zoom state is set and the graph redrawn even when AdjustMouseXPos found the
				// range too short, in which case the range is unchanged.
				if (_makeGraphData != null) {
					_makeGraphData.IsZoomState = true;
				}
				DrawMyGraph();
            }
            // Every release ends the press, so later moves without one never count as a drag.
            _mouseDownFlag = false;
            // The selection visual and the capture exist only if the press started a drag.
            if (_mouseDragFlag)
            {
                drawingSurface.DeleteVisual(selectionSquare);
                drawingSurface.ReleaseMouseCapture();
            }
        }
        private void remoteImage_MouseEnter(object sender, MouseEventArgs e)
        {
            RemoteBlockHoverImage(true);
        }
        private void remoteImage_MouseLeave(object sender, MouseEventArgs e)
        {
            RemoteBlockHoverImage(false);
        }
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDownFlag)
            {
                _mouseMoveFlag = true;
                // Motion while pressed counts as a move even outside the viewport. Only a drag
                // redraws the rectangle, from the fixed top-left corner to the pointer's x at the
                // bottom edge.
                if (_mouseDragFlag)
                {
                    Point currentPoint = new Point(e.GetPosition(drawingSurface).X, GraphScrollViewer.ViewportHeight + 2);
                    DrawSelectionSquare(selectionSquareTopLeft, currentPoint);
                }
            }
        }
		/// <summary>
		/// Without a DataContext, only the panel size follows the control. With data, the scroll
		/// viewer takes the unzoomed size and the panel takes that size times the zoom factors, so
		/// width 800 at gxZoomDataP 3 gives a 2400-wide panel. SetXScrollDataImp then scrolls back
		/// to the range start, and the panel size is stored for InitData to restore.
		/// </summary>
		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (this.DataContext == null) {
               GraphPanel.Height = RetGraphPanelHeight(e.NewSize.Height);
               GraphPanel.Width = RetGraphPanelWidth(e.NewSize.Width);
            } else {
				if (SetMakeGraphData() == false) {
					return;
				}

   				 GraphPanel.Width = GraphScrollViewer.ViewportWidth * _makeGraphData.gxZoomDataP;

				if (this.StartFlag != "1") {
					double ph;
					double pw;
					ph = RetGraphPanelHeight(e.NewSize.Height);
               		pw = RetGraphPanelWidth(e.NewSize.Width);
               		GraphPanel.Height = ph * _makeGraphData.gyZoomDataP;
               		GraphScrollViewer.Height = ph;

               		GraphPanel.Width = pw * _makeGraphData.gxZoomDataP;
					GraphScrollViewer.Width = pw;
					
					SetXScrollDataImp();
               		this.UpdateLayout();
				} else {
               		// In StartFlag mode only the panel height changes, computed from the DataGridW
               		// setting, and the scroll viewer keeps its size.
               		GraphPanel.Height = RetGraphPanelHeight(Settings.Default.DataGridW);
					this.UpdateLayout();
				}
            	_makeGraphData.GraphPanelWidth = GraphPanel.Width;
            	_makeGraphData.GraphPanelHeight = GraphPanel.Height;
			}
            RhGridPanel.Width = GraphPanel.Width;
            DrawMyGraph();
			this.UpdateLayout();
		}
        /// <summary>
        /// Range updates happen only in GraphManualScroll, which ignores scrolls not caused by the
        /// scroll bar's buttons or thumb. The adorners are then fed the negated offsets.
        /// </summary>
        private void GraphScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Rect vwRect = new Rect(0, 0, GraphScrollViewer.ViewportWidth, GraphScrollViewer.ViewportHeight);

			if (_makeGraphData == null) {
				return;
			}
        	GraphManualScroll();
			DispScaleData(-e.HorizontalOffset, -e.VerticalOffset, vwRect);
			this.UpdateLayout();
        }
		/// <summary>
		/// The brush is updated even when the reset is skipped. The reset needs downloaded data, a
		/// graph object and non-print mode; InitClassData sets the range back to the full data and
		/// the zoom to 1 before InitData re-reads the defaults.
		/// </summary>
		public void ImpZoomDefault()
		{
			this.drawingBrush = myApp.RetBrush(Settings.Default.GraphRh_Color);

			var alldb = AllFileDataBase.GetInstance();
			if (alldb.IsExistDownloadData() == false) {
				return;
			}

			if (SetMakeGraphData() == false) {
				return;
			}
			if (PrintFlag == "1") {
				return;
			}
			InitClassData();
            InitData();
			DrawMyGraph();
		}
		/// <summary>
		/// Re-reads the block colour setting, then reloads and redraws everything through DataLoad.
		/// </summary>
		public void SetResourceData()
		{
			this.drawingBrush = myApp.RetBrush(Settings.Default.GraphRh_Color);
			DataLoad();
		}
        public void SetGraphBackground(SolidColorBrush br)
        {
        	GraphGrid.Background = br;
        	TextPanel.Background = br;
        	TextPanel_Geo.Background = br;
        	GraphPanel.Background = br;
        }
        /// <summary>
        /// Channel 0 is GridPath_Tempr, 1 is GridPath_Geo and any other number is GridPath_Rh;
        /// hidden paths keep their layout space.
        /// </summary>
        public void SetMyDispDrawLine(int chNum, bool dispFlag)
        {
        	Visibility v;
			if (dispFlag == true) {
				v = Visibility.Visible;
			} else {
				v = Visibility.Hidden;
			}
            if (chNum == 0) {
            	GridPath_Tempr.Visibility = v;
            } else if (chNum == 1) {
            	GridPath_Geo.Visibility = v;
            } else {
            	GridPath_Rh.Visibility = v;
            }
        }
		#region"内部関数"
        /// <summary>
        /// Hover colours apply only in StartFlag mode and not while printing; the opacity stays 1
        /// either way.
        /// </summary>
        private void RemoteBlockHoverImage(bool stat)
        {
			if (PrintFlag == "1") {
				return;
			}
            if (StartFlag == "1") {
                if (stat == false) {
                    remoteImage.Opacity = 1;
					RemoteText.Foreground = Brushes.Black;
					remoteNameGrid.Background = myApp.GetRemoteNameColor();
                } else {
                    remoteImage.Opacity = 1;
					RemoteText.Foreground = Brushes.White;
                    remoteNameGrid.Background = myApp.GetRemoteNameSelectColor();
                }
            }
        }
        /// <summary>
        /// Re-renders the same DrawingVisual on every move, which replaces its previous content;
        /// the shared pen's dash style is set again on each call.
        /// </summary>
        private void DrawSelectionSquare(Point point1, Point point2)
        {
            this.selectionSquarePen.DashStyle = DashStyles.Dash;

			selectionSquareBrush = new SolidColorBrush(Color.FromArgb(255, 255, 244, 213));
            using (DrawingContext drawingContext = selectionSquare.RenderOpen())
            {
                drawingContext.DrawRectangle(selectionSquareBrush, selectionSquarePen, new Rect(point1, point2));
            }
        }
        /// <summary>
        /// Draws one block of squareSize, which the caller sets before each call. Blocks wider than
        /// 25 also get a 24×24 image centred at their top edge, so a block at x 100 of width 60
        /// puts the image at 100 + 30 − 12 = 118.
        /// </summary>
        private void DrawSquare(DrawingVisual visual, Point topLeftCorner)
        {
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
				drawingContext.DrawRectangle(this.drawingBrush, drawingPen, new Rect(topLeftCorner, squareSize));
				if (squareSize.Width > 25) {
					Image inpImage = new Image();
					inpImage.Width = 24;
					inpImage.Height = 24;
					var define = new Define();
                	BitmapImage uriSource = new BitmapImage();
                	uriSource.BeginInit();
                	uriSource.UriSource = new Uri(define.rhDataImage);
                	uriSource.EndInit();
                	inpImage.Source = uriSource;
					Rect r = new Rect(topLeftCorner.X + squareSize.Width / 2 - inpImage.Width / 2, topLeftCorner.Y, inpImage.Width, inpImage.Height);
					drawingContext.DrawImage(inpImage.Source, r);
				}
            }
        }
		/// <summary>
		/// Scrolls both viewers to the current range start and stores the offsets. This is skipped
		/// while the viewport has no size, since the positions depend on it.
		/// </summary>
		private void SetScrollData_SizeChanged()
		{
            if (GraphScrollViewer.ViewportHeight != 0 && GraphScrollViewer.ViewportWidth != 0)
            {
                GraphScrollViewer.ScrollToHorizontalOffset(StartXPos);
                GraphScrollViewer.ScrollToVerticalOffset(StartYPos);
                RhScrollViewer.ScrollToHorizontalOffset(StartXPos);
                this._makeGraphData.HorizontalOffset = StartXPos;
                this._makeGraphData.VerticalOffset = StartYPos;
            }
		}
        /// <summary>
        /// Height left for the plot after rows 0, 1 and 3, and also after a horizontal scroll bar
        /// in StartFlag mode, never below 200; for example 600 − 30 − 40 − 50 = 480.
        /// </summary>
        private double RetGraphPanelHeight(double h)
        {
			double msize;
			if (this.StartFlag == "1") {
                msize = h
                          - GraphGrid.RowDefinitions[0].Height.Value
                          - GraphGrid.RowDefinitions[1].Height.Value
                          - GraphGrid.RowDefinitions[3].Height.Value
				          - SystemParameters.HorizontalScrollBarHeight;
			} else {
                msize = h
                          - GraphGrid.RowDefinitions[0].Height.Value
                          - GraphGrid.RowDefinitions[1].Height.Value
                          - GraphGrid.RowDefinitions[3].Height.Value;
			
			}
            if (msize < 200) {
                msize = 200;
            }
            return msize;
        }

        /// <summary>
        /// Width left after columns 0 and 1, never below 100. For example, 500 − 40 − 40 gives 420,
        /// while 150 − 40 − 40 would give 70 and becomes 100.
        /// </summary>
        private double RetGraphPanelWidth(double w)
        {
        	double msize;
        	msize = w
                    - GraphGrid.ColumnDefinitions[0].Width.Value
                    - GraphGrid.ColumnDefinitions[1].Width.Value;
            if (msize < 100) {
                msize = 100;
            }
        	return msize;
        }
		/// <summary>
		/// Setting the three properties runs OnPropertyChanged for each one that changes, which
		/// shows or hides the paths. DataContext must be a DataGridInfo here.
		/// </summary>
		private void SetDispChecked()
		{
			DataGridInfo dt = (DataGridInfo)this.DataContext;
			this.IsCheckedDisp1 = dt.MyRemoteTimeData.IsDispChecked1_Graph;
			this.IsCheckedDisp2 = dt.MyRemoteTimeData.IsDispChecked2_Graph;
			this.IsCheckedDisp3 = dt.MyRemoteTimeData.IsDispChecked3_Graph;
		}
		/// <summary>
		/// Outside StartFlag mode, column 2 is set to width 0, the labels and lines are hidden, and
		/// the zoom is reset. In StartFlag mode, unless printing, a drag manager is attached to
		/// remoteNamePanel, which needs the hosting window to be a SettingCnt.
		/// </summary>
		private void SetStartWindowState() 
		{
			if (this.StartFlag != "1") {
				GridLengthConverter gc = new GridLengthConverter();
				GridLength gl = (GridLength) gc.ConvertFromString("0");
				GraphGrid.ColumnDefinitions[2].Width = gl;

				SetRhLineTextBoxVisibility(false);
				ImpZoomDefault();
			} else {
				if (this.PrintFlag != "1") {
					SettingCnt settingw = (SettingCnt)Window.GetWindow(this);
					this._mainPanel = new MyDragAndDropManager_MainPanel(settingw, remoteNamePanel);
				}
			}
		}
		private void SetRhLineTextBoxVisibility(bool stat)
		{
			Visibility v;
			if (stat == true) {
				v = Visibility.Visible;
			} else {
				v = Visibility.Collapsed;
			}
			for (int i = 0; i < Define.MaxTimeSettingsCount; ++i) {
	            RetLineTextBoxCnt(i).Visibility = v;
      	      	RetLineCnt(i).Visibility = v;
			}
		}
		/// <summary>
		/// Captures the full data range as the defaults; 00:00 to 12:00 gives _defAllXScaleData =
		/// 432,000,000,000 ticks. It then restores the stored panel size and scroll offsets and
		/// sizes the drawing surfaces from viewport × zoom.
		/// </summary>
		private void InitData() 
		{
			if (this._makeGraphData == null) {
				return;
			}

            this._mouseDownFlag = false;
            this._mouseMoveFlag = false;

            this._defstartyData = this._makeGraphData.MinYData;
            this._defendyData = this._makeGraphData.MaxYData;
            this._defAllYScaleData = Math.Abs(this._defendyData - this._defstartyData);
            this._defstartxData = this._makeGraphData.MinXData;
            this._defendxData = this._makeGraphData.MaxXData;
            this._defAllXScaleData = this._defendxData.Subtract(this._defstartxData).Ticks;

            Thickness m = new Thickness();
            m.Left = 1;
            m.Top = 1;
            m.Bottom = SystemParameters.HorizontalScrollBarHeight;
            this.GraphYScaleScrollViewer.Margin = m;
            this.GraphYScaleScrollViewer_Geo.Margin = m;

            Thickness m1 = new Thickness();
            m1.Bottom = 1;
            this.GraphXScaleScrollViewer.Margin = m1;

            // A stored size of 0 means none has been saved, so the current panel size is kept.
            if (this._makeGraphData.GraphPanelWidth != 0) {
	            this.GraphPanel.Width = this._makeGraphData.GraphPanelWidth;
	        }
            if (this._makeGraphData.GraphPanelHeight != 0) {
	            this.GraphPanel.Height = this._makeGraphData.GraphPanelHeight;
	        }
            this.RhGridPanel.Width = this.GraphPanel.Width;
            this.GraphScrollViewer.ScrollToVerticalOffset(this._makeGraphData.VerticalOffset);
            this.GraphScrollViewer.ScrollToHorizontalOffset(this._makeGraphData.HorizontalOffset);
            this.RhScrollViewer.ScrollToHorizontalOffset(this._makeGraphData.HorizontalOffset);

            this.drawingBrush = myApp.RetBrush(Settings.Default.GraphRh_Color);
            this.drawingSurface.Width = this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP;
            this.drawingSurface.Height = this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP;
            this.drawingSurfaceM.Width = this.drawingSurface.Width;
            SetRemoteFont();
		}
		/// <summary>
		/// Outside StartFlag mode the remote name uses normal weight, size 12 and a top margin of
		/// 8.
		/// </summary>
		private void SetRemoteFont()
		{
			if (this.StartFlag != "1") {
			    RemoteText.FontWeight = FontWeights.Normal;
			    RemoteText.FontSize = 12.0;
    	        Thickness m1 = new Thickness();
        	    m1.Top = 8;
            	RemoteText.Margin = m1;
            }
		}
        /// <summary>
        /// Resets the shown range to the full data, the zoom to 1 and the offsets to 0; in
        /// StartFlag mode the stored panel height is kept.
        /// </summary>
        void InitClassData()
        {
			if (_makeGraphData == null) {
				return;
			}
            this._makeGraphData.StartxData = this._makeGraphData.MinXData;
            this._makeGraphData.EndxData = this._makeGraphData.MaxXData;
            this._makeGraphData.StartyData = this._makeGraphData.MinYData;
            this._makeGraphData.EndyData = this._makeGraphData.MaxYData;
            if (this.StartFlag != "1") {
	            this._makeGraphData.GraphPanelHeight = this.GraphScrollViewer.ViewportHeight;
	        }
            this._makeGraphData.GraphPanelWidth = this.GraphScrollViewer.ViewportWidth;
            this._makeGraphData.gxZoomDataP = 1;
            this._makeGraphData.gyZoomDataP = 1;

            this._makeGraphData.VerticalOffset = 0;
            this._makeGraphData.HorizontalOffset = 0;

			this._makeGraphData.IsZoomState = false;
        }

		//mouse pos change to datatime
        bool AdjustMouseXPos(double startxPosBuf, double endxPosBuf)
        {
            // Converts two viewport x positions to times and stores them as the new range when it
            // is long enough. Equal or negative positions and a missing graph object are rejected,
            // and reversed positions are swapped, so a drag from 300 to 120 becomes 120 to 300.
            bool f = false;

            if (this._makeGraphData == null) {
            	return f;
            }
            if (startxPosBuf == endxPosBuf) {
            	return f;
            }
            if (startxPosBuf < 0) {
            	return f;
			}
            if (endxPosBuf < 0) {
            	return f;
			}
            if (startxPosBuf > endxPosBuf) {
                double bb = startxPosBuf;
                startxPosBuf = endxPosBuf;
                endxPosBuf = bb;
            }

            CalcScaleFunc ScaleCalc = new CalcScaleFunc();
            // Adding HorizontalOffset turns viewport x into panel x before conversion to ticks,
            // and the default start is then added as a TimeSpan.
            DateTime st = new DateTime((long)ScaleCalc.ConvertRectToScale(startxPosBuf + this.GraphScrollViewer.HorizontalOffset,
                this._defAllXScaleData, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP));
            st = st.Add(new TimeSpan(this._defstartxData.Ticks));

            DateTime ed = new DateTime((long)ScaleCalc.ConvertRectToScale(endxPosBuf + this.GraphScrollViewer.HorizontalOffset,
                this._defAllXScaleData, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP));
            ed = ed.Add(new TimeSpan(this._defstartxData.Ticks));

            // A DateTime tick is 100 ns, so 10^7 ticks is one second and GraphMinXInterval is in
            // seconds; with 60, the range must exceed 600,000,000 ticks.
            if (Math.Abs(ed.Ticks - st.Ticks) > this._makeGraphData.GraphMinXInterval * (Math.Pow(10, 7))) {   
                f = true;
                this._makeGraphData.StartxData = st;
                this._makeGraphData.EndxData = ed;
            }
            return f;
        }
        /// <summary>
        /// IsZoomMaxOver is evaluated last and, when it allows the zoom, has already set
        /// gxZoomDataP, which the panel width here then uses.
        /// </summary>
        private bool SetXScrollData()
        {
            if (this.GraphScrollViewer.ViewportWidth != 0 && this.DispIntervalXPos != 0 && !IsZoomMaxOver())
            {
                this.GraphPanel.Width = this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP;
                SetXScrollDataImp();
                return true;
            }
            return false;
        }
		/// <summary>
		/// Scrolls the graph and block viewers to the range start and stores the offset and panel
		/// width so later loads restore them.
		/// </summary>
		private void SetXScrollDataImp() 
		{
            this.GraphScrollViewer.ScrollToHorizontalOffset(this.StartXPos);
            this._makeGraphData.HorizontalOffset = this.StartXPos;
			this._makeGraphData.GraphPanelWidth = this.GraphPanel.Width;

            this.RhGridPanel.Width = this.GraphPanel.Width;
            this.RhScrollViewer.ScrollToHorizontalOffset(this.StartXPos);
		}
        /// <summary>
        /// Returns true to refuse a zoom. xp is the current extent divided by the selected pixel
        /// width, so an extent of 1000 and a selection of 40 give 25, which is allowed; anything
        /// over 50 is refused.
        /// </summary>
        bool IsZoomMaxOver()
        {
        	if (DispIntervalXPos != 0) {
	            double xp = this.GraphScrollViewer.ExtentWidth / this.DispIntervalXPos;
		        if (xp > 50) {
        			return true;
        		}

				// A range shorter than 1 h 30 min is refused.
				TimeSpan endTime = new TimeSpan(this._makeGraphData.EndxData.Ticks);
				TimeSpan startTime = new TimeSpan(this._makeGraphData.StartxData.Ticks);
				TimeSpan minSpan = new TimeSpan(1, 30, 0);
				if (endTime - startTime < minSpan) {
					return true;
				}

	            // The axis is laid out at the proposed width. At least five x positions are
	            // needed, and five times the gap between entries 2 and 3 must be less than the
	            // viewport width; a gap of 100 passes in an 800 viewport. Only then is xp stored
	            // as the new zoom factor.
	            Rect vwRect = new Rect(0, 0, this.GraphScrollViewer.ViewportWidth *  xp,
	                                             this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP);
	       		double[] xData = this._makeGraphData.MakeGraphXPosData(0, vwRect);
	       		if (xData.Length > 4) {
	        		if (Math.Abs(xData[3] - xData[2]) * 5 < this.GraphScrollViewer.ViewportWidth) {
	        			this._makeGraphData.gxZoomDataP = xp;
	          			return false;
	       			}
	       		}
	       	}
       		return true;
		}
        /// <summary>
        /// Sizes both surfaces to the zoomed viewport and redraws the block row and background,
        /// then builds one path for each of channels 0 to 2 from their position arrays.
        /// </summary>
        private void DrawMyGraph()
        {
			if (this._makeGraphData == null) {
				return;
			}
            Rect vwRect = new Rect(0, 0, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP,
                                         this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP);

			//調整
			this.drawingSurface.Width = this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP;
			this.drawingSurface.Height = this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP;
			this.drawingSurfaceM.Width = this.drawingSurface.Width;

			DrawMyGraph_RH();
			SetGraphBackground(myApp.RetBrush(Settings.Default.Graph_BackColor));

            for (int i = 0; i < 3; ++i) {
            	double[] xData = this._makeGraphData.MakeGraphXPosData(i, vwRect);
            	double[] yData = this._makeGraphData.MakeGraphYPosData(i, vwRect);

            	PointCollection pt = new PointCollection();
            	PointCollection nullpt = new PointCollection();
            	List<Polyline> pl = new List<Polyline>();
            	// Points are paired by y index, so xData must be at least as long as yData. A
            	// channel with no x or y positions leaves its path as it was and collapses the
            	// labels.
            	if (xData.Length > 0 && yData.Length > 0) {
	            	for (int j = 0; j < yData.Length; ++j) {
		                pt.Add(new Point(xData[j], yData[j]));
		            }
					SetMyDrawLine_Path(pt, i);
				} else {
					InitDispTimeSettingCntState(Visibility.Collapsed);
				}
             }
        }
        private void SetMyDrawLine_Path(PointCollection p, int chNum)
        {
        	Path path;
        	if (chNum == 0) {
        		path = GridPath_Tempr;
        	} else if (chNum == 1) {
        		path = GridPath_Geo;
        	} else {
        		path = GridPath_Rh;
        	}
        	SetMyDrawLine_ColorImp(path, chNum);
			SetMyDrawLine_PathImp(path, p);
		}
        /// <summary>
        /// Builds one open, unfilled segment for each pair of neighbouring points. A segment is
        /// skipped when its x step exceeds the spacing of points 1 and 2 plus 10, or when either
        /// end has a Y of double.MaxValue. For example, points at 10 and 20 give a limit of 20, so
        /// a step from 50 to 75 leaves a gap.
        /// </summary>
        private void SetMyDrawLine_PathImp(Path path, PointCollection p)
        {
            path.StrokeThickness = 1;
            StreamGeometry sg = new StreamGeometry();
            using (StreamGeometryContext ctx = sg.Open()) {
            	double MaxInterval = 0;
            	// With two or fewer points the limit stays 0.
            	if (p.Count > 2) {
	        		MaxInterval = p[2].X - p[1].X + 10;
				}
				for (int k = 0; k < p.Count - 1; ++k) {
            		if (p[k + 1].X - p[k].X  <= MaxInterval) {
                		if (p[k + 1].Y != double.MaxValue) {
                			if (p[k].Y != double.MaxValue) {
		               			ctx.BeginFigure(p[k], false, false);
		                		ctx.LineTo(p[k + 1], true, false);
		                	}
		                }
		             }
		        }
            }
            // Freezing makes the finished geometry read-only before it is assigned to the path.
            sg.Freeze();
            path.Data = sg;
        }
        private void SetMyDrawLine_ColorImp(Path path, int chNum)
        {
			if (chNum == 0) {
				path.Stroke = myApp.RetBrush(Settings.Default.DataLine_tempr);
			} else if (chNum == 1) {
				path.Stroke = myApp.RetBrush(Settings.Default.DataLine_geo);
			} else {
				path.Stroke = myApp.RetBrush(Settings.Default.DataLine_rh);
			}
			path.StrokeThickness = 1;
        }
        /// <summary>
        /// The block row uses a fixed height of 50 times the y zoom. MakeGraphRhRectData fills
        /// endList by reference with one end for each start, and the old visuals are removed before
        /// new ones are added so blocks do not accumulate.
        /// </summary>
        private void DrawMyGraph_RH()
        {
			if (_makeGraphData == null) {
				return;
			}
			Rect vwRect = new Rect(0, 0, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP,
			                             50 * this._makeGraphData.gyZoomDataP);
			List<double> startList = _makeGraphData.MakeGraphRhPosData(vwRect);
			List<double> endList = new List<double>();
			
			_makeGraphData.MakeGraphRhRectData(vwRect, startList, ref endList);

			foreach (DrawingVisual v in rhSquareList) {
				this.drawingSurfaceM.DeleteVisual(v);
			}
			rhSquareList.Clear();
			for (int i = 0; i < startList.Count; ++i) {
				// squareSize is shared state read by DrawSquare, so it is set for each block just
				// before the call.
				squareSize.Height = vwRect.Height;
				squareSize.Width = endList[i] - startList[i];
				Point squareStart = new Point(startList[i], 0);
	            DrawingVisual visual = new DrawingVisual();
	            rhSquareList.Add(visual);
	            DrawSquare(visual, squareStart);
	            this.drawingSurfaceM.AddVisual(visual);
			}
        }
        /// <summary>
        /// Each adorner is created once, and only when the control has an adorner layer.
        /// GetAdornerLayer returns null when no AdornerDecorator is above the control, and in that
        /// case a later call creates the adorner.
        /// </summary>
        private void CreateScaleAdorner()
        {
            AdornerLayer adornerLayerTmp = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp != null && _yscaleAdorner == null) {
   		    	_yscaleAdorner = new yScaleAdorner(GraphYScaleScrollViewer, 40, this.StartFlag);
       		   	adornerLayerTmp.Add(_yscaleAdorner);
            }
            AdornerLayer adornerLayerTmp1 = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp1 != null && _yscaleLineAdorner == null) {
   		    	_yscaleLineAdorner = new yScaleLineAdorner(GraphScrollViewer);
   		    	_yscaleLineAdorner.SetLineColor(myApp.GetScaleLineColor());
       		   	adornerLayerTmp1.Add(_yscaleLineAdorner);
            }

            AdornerLayer adornerLayerTmp2 = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp2 != null && _yscaleAdorner_geo == null) {
   		    	_yscaleAdorner_geo = new yScaleAdorner(GraphYScaleScrollViewer_Geo, 40, this.StartFlag);
   		    	_yscaleAdorner_geo.SetScaleKind(1);
       		   	adornerLayerTmp2.Add(_yscaleAdorner_geo);
            }
            AdornerLayer adornerLayerTmp3 = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp3 != null && _yscaleLineAdorner_geo == null) {
   		    	_yscaleLineAdorner_geo = new yScaleLineAdorner(GraphScrollViewer);
   		    	_yscaleLineAdorner_geo.SetLineColor(myApp.GetScaleLineColor());
       		   	adornerLayerTmp3.Add(_yscaleLineAdorner_geo);
            }
            AdornerLayer adornerLayerTmp4 = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp4 != null && _xscaleAdorner == null) {
   		    	_xscaleAdorner = new XScaleAdorner(this.GraphXScaleScrollViewer, 40);
       		   	adornerLayerTmp4.Add(_xscaleAdorner);
            }

            AdornerLayer adornerLayerTmp5 = AdornerLayer.GetAdornerLayer(this);
            if (adornerLayerTmp5 != null && _xscaleLineAdorner == null) {
   		    	_xscaleLineAdorner = new xScaleLineAdorner(GraphScrollViewer);
   		    	_xscaleLineAdorner.SetLineColor(myApp.GetScaleLineColor());
       		   	adornerLayerTmp5.Add(_xscaleLineAdorner);
            }
			if (_makeGraphData != null) {
        		MyYScaleButton1.IsCheckedDisp = _makeGraphData.IsCheckedDisp1;
        		MyYScaleButton2.IsCheckedDisp = _makeGraphData.IsCheckedDisp2;
        	}
        }
		/// <summary>
		/// Feeds each existing adorner an offset, a value range and the zoomed size, then
		/// invalidates it. The first y scale and both y line adorners use MinYData to MaxYData, the
		/// second y scale uses the _Rh range, and the x adorners get the current range plus the
		/// defaults. This method reads _makeGraphData, so it must not run while that is null.
		/// </summary>
		private void DispScaleData(double Xoffset, double Yoffset, Rect vwRect)
		{
            if (_yscaleAdorner != null) {
            	_yscaleAdorner.SetScaleData("気温", Yoffset,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP, vwRect);
                _yscaleAdorner.SetIsCheckedDisp(this.IsCheckedDisp1);
                _yscaleLineAdorner.SetLineColor(myApp.GetScaleLineColor());
                _yscaleAdorner.InvalidateVisual();
            }
            if (_yscaleLineAdorner != null) {
            	_yscaleLineAdorner.SetScaleData(Yoffset,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP, vwRect);
                _yscaleLineAdorner.Visibility = Visibility.Visible;
                _yscaleLineAdorner.InvalidateVisual();
            }
			// Channels 0 and 1 follow IsCheckedDisp1 here as well.
			for (int i = 0; i < 2; ++i) {
                SetMyDispDrawLine(i, this.IsCheckedDisp1);
			}




            if (_yscaleAdorner_geo != null) {
            	_yscaleAdorner_geo.SetScaleData("水分", Yoffset,
                    							_makeGraphData.MinYData_Rh, _makeGraphData.MaxYData_Rh,
                    							_makeGraphData.MinYData_Rh, _makeGraphData.MaxYData_Rh,
                    							this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP, vwRect);

                _yscaleAdorner_geo.SetIsCheckedDisp(this.IsCheckedDisp2);
                _yscaleAdorner_geo.SetScaleKind(1);
                _yscaleAdorner_geo.InvalidateVisual();
            }
            if (_yscaleLineAdorner_geo != null) {
            	_yscaleLineAdorner_geo.SetScaleData(Yoffset,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this._makeGraphData.MinYData, this._makeGraphData.MaxYData,
                    							this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP, vwRect);

                // The second grid-line adorner follows IsCheckedDisp1, not IsCheckedDisp2.
                if (this.IsCheckedDisp1 == false) {
                	_yscaleLineAdorner_geo.Visibility = Visibility.Hidden;
                } else {
                	_yscaleLineAdorner_geo.Visibility = Visibility.Visible;
                }
                _yscaleLineAdorner_geo.InvalidateVisual();
            }
            
            if (_xscaleAdorner != null) {
                _xscaleAdorner.SetScaleData(Xoffset,
                                            this._makeGraphData.StartxData, this._makeGraphData.EndxData,
                                            this._defstartxData, this._defendxData,
                                            this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP, vwRect);
                _xscaleAdorner.InvalidateVisual();
            }
            if (_xscaleLineAdorner != null) {
                _xscaleLineAdorner.SetScaleData(Xoffset,
                                            this._makeGraphData.StartxData, this._makeGraphData.EndxData,
                                            this._defstartxData, this._defendxData,
                                            this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP, vwRect);
                _xscaleLineAdorner.InvalidateVisual();
            }
		}
        /// <summary>
        /// Updates the range only when both default spans are non-zero and a scroll bar button is
        /// pressed or a thumb is being dragged; it then aligns the block viewer with the graph.
        /// </summary>
        private void GraphManualScroll()
        {
            bool f = false;
            if (this._defAllXScaleData != 0 && this._defAllYScaleData != 0) {
	            for (int i = 0; i < _buttons.Count; ++i) {
		            if (_buttons[i].IsPressed) {
		                f = true;
		            }
		        }
	            for (int i = 0; i < _thumbbuttons.Count; ++i) {
		            if (_thumbbuttons[i].IsDragging) {
		                f = true;
		            }
		        }
	            if (f) {
	                GraphManualScroll_ClassData();
	                RhScrollViewer.ScrollToHorizontalOffset(GraphScrollViewer.HorizontalOffset);
	            }
	        }
        }
        /// <summary>
        /// Turns the scroll offsets back into data. The vertical offset becomes a shift added to
        /// both default y bounds, and the horizontal offset becomes a tick count added to the
        /// default start.
        /// </summary>
        private void GraphManualScroll_ClassData()
        {
            CalcScaleFunc ScaleCalc = new CalcScaleFunc();
            double st = ScaleCalc.ConvertRectToScale(GraphScrollViewer.VerticalOffset, this._defAllYScaleData, this.GraphScrollViewer.ViewportHeight * this._makeGraphData.gyZoomDataP);
            this._makeGraphData.StartyData = this._defstartyData + st;
            this._makeGraphData.EndyData = this._defendyData + st;
			this._makeGraphData.VerticalOffset = this.GraphScrollViewer.VerticalOffset;

            st = ScaleCalc.ConvertRectToScale(GraphScrollViewer.HorizontalOffset, this._defAllXScaleData, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP);
            this._makeGraphData.StartxData = this._defstartxData.Add(new TimeSpan((long)st));
            // The end lies one viewport width of time after the start.
            this._makeGraphData.EndxData = this._makeGraphData.StartxData.Add(new TimeSpan((long)ScaleCalc.ConvertRectToScale(GraphScrollViewer.ViewportWidth, this._defAllXScaleData, this.GraphScrollViewer.ViewportWidth * this._makeGraphData.gxZoomDataP)));
			this._makeGraphData.HorizontalOffset = this.GraphScrollViewer.HorizontalOffset;
        }
        /// <summary>
        /// Depth-first search of the visual tree below parent. A RepeatButton is appended to
        /// _buttons and its own children are not searched.
        /// </summary>
        private void GetRepeatButtons(DependencyObject parent)
        {
            int size = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < size; ++i) {
				DependencyObject p = VisualTreeHelper.GetChild(parent, i);
                RepeatButton myButton = p as RepeatButton;

                if (myButton == null){
                    GetRepeatButtons(p);
                }
                else{
                    _buttons.Add(myButton);
                }
            }
        }
        /// <summary>
        /// Same walk as GetRepeatButtons, collecting Thumbs into _thumbbuttons.
        /// </summary>
        private void GetThumbButton(DependencyObject parent)
        {
            int size = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < size; ++i) {
				DependencyObject p = VisualTreeHelper.GetChild(parent, i);
                Thumb myButton = p as Thumb;

                if (myButton == null){
                    GetThumbButton(p);
                }
                else{
                    _thumbbuttons.Add(myButton);
                }
            }
        }
        #endregion
    }
}
