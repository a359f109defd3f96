/*
 * Drives the watering-settings window, a grid with one row per remote that pairs its time data
 * with its graph data. The constructor binds a DataGridInfoCollection, which pulls the time data
 * from AllFileDataBase and matches each entry by position to a graph built from the remote names.
 * On load the window loads the settings and stops there if that fails. Otherwise it attaches
 * drag-and-drop managers to the four command panels, can open the floating main list, and
 * remembers the top remote's name. The command buttons and DataGridManualScroll work from that
 * remembered name. The public *_UpdateLayout methods reload data from AllFileDataBase and refresh
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Forms;
using System.Printing;
using System.Security.Permissions;
using CommonUty;

namespace Sprinkler
{
	public partial class SettingCnt : System.Windows.Window
	{
		public SettingCnt()
		{
			InitializeComponent( );

			// Set before the Loaded handler runs. Every other method casts DataContext back to
			// DataGridInfoCollection, so it must stay that type.
			this.dataGrid.DataContext = new DataGridInfoCollection( );
		}
		protected override void OnSourceInitialized( EventArgs e )
		{
			base.OnSourceInitialized( e );
			// Exceptions from the Win32API setup are swallowed, so a failure there does not stop
			// the window from opening.
			try
			{
				Win32API win32api = new Win32API( this );
				win32api.SourceInitialized( );
			}
			catch { }
		}
		protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) {
			base.OnClosing( e );
			Win32API win32api = new Win32API( this );
			win32api.Close( );
			// The floating list exists only when the Main_Display_List setting was on at load
			// time, and it is closed together with this window.
			if( this.wFloatingMainList != null ) {
				wFloatingMainList.Close( );
			}
		}

		#region ========= データクラスのオーバーライド ======
		/// <summary>
		/// These four are created only in OnWindowLoad and stay null if loading stops early.
		/// </summary>
		private MyDragAndDropManager_CommandPanel_SendComPanel _commandPanel_SendCom;
		private MyDragAndDropManager_CommandPanel_SprinklerPanel _commandPanel_Sprinkler;
		private MyDragAndDropManager_CommandPanel_DownloadDataPanel _commandPanel_DownloadData;
		private MyDragAndDropManager_CommandPanel_GraphPanel _commandPanel_GraphPanel;
		#endregion

		private MyAppData myApp = new MyAppData( );
		/// <summary>
		/// Stays empty until the load finds at least one row. DataGridManualScroll changes it, and
		/// the command buttons act on the remote it names.
		/// </summary>
		private String _SelectRemoteName = "";
		private FloatingMainList wFloatingMainList = null;
		/// <summary>
		/// Set on mouse down over a command panel and checked on mouse up; the hint message appears
		/// only when the up event finds it still set.
		/// </summary>
		private bool PanelMouseDownFlag = false;
		// ウィンドウロードイベント処理
		private void OnWindowLoad( object sender, RoutedEventArgs e )
		{
			// -------- ワンポイントヘルプを表示する ---------
			if( Sprinkler.Properties.Settings.Default.OnePoint_watering_settings )
			{
				OnePointHelp onePointHelp = new OnePointHelp( DataTemplateLoader.Keys.watering_settings );
				onePointHelp.ShowDialog( );
			}

			// データベースの子機情報を取得して、リストビューにデータを設定する
			//
			GetSprSettings_StartClass getSpr = new GetSprSettings_StartClass( );
			// When GetSprDataFunc fails, the rest of the load is skipped, so no drag managers or
			// floating list are created and _SelectRemoteName stays empty.
			if( !getSpr.GetSprDataFunc( this, "" ) )	return;

			MySprinklerUty.IsDownloadIntervalCheck( this );

			List<RemoteTimeData> rmtCollection = new List<RemoteTimeData>( );
			foreach( DataGridInfo item in ( DataGridInfoCollection )this.dataGrid.DataContext )
			{
				rmtCollection.Add( item.MyRemoteTimeData );
			}

			// -------- ドラッグ＆ドロップ処理を可能にする ---------
			// 各リストにMyDragAndDropManager_Baseオブジェクトを初期化してマウスドラッグイベント処理を開始する
			// ---------------------------------
			_commandPanel_SendCom = new MyDragAndDropManager_CommandPanel_SendComPanel( this, SendComPanel );
			_commandPanel_Sprinkler = new MyDragAndDropManager_CommandPanel_SprinklerPanel( null, SprinklerPanel );
			_commandPanel_DownloadData = new MyDragAndDropManager_CommandPanel_DownloadDataPanel( this, DownloadDataPanel );
			_commandPanel_GraphPanel = new MyDragAndDropManager_CommandPanel_GraphPanel( this, GraphPanel );

			// -------- 主機構成一覧の浮動ウィンドウを開く ---------
			// ---------------------------------
			if( Sprinkler.Properties.Settings.Default.Main_Display_List ) {
				wFloatingMainList = new FloatingMainList( this );
				wFloatingMainList.Show( );
			}

			// -------- 最上位の子機名を保存する。（コントロールボタンを押す為の子機名） ---------
			// ---------------------------------
			DataGridInfoCollection dataGridInfo = ( DataGridInfoCollection )this.dataGrid.DataContext;
			// With an empty grid, the selected name stays empty.
			if( dataGridInfo.Count > 0 )
			{
				_SelectRemoteName = dataGridInfo[0].MyRemoteTimeData.Name;
			}
		}

		private void ItemContainerGenerator_StatusChanged( object sender, EventArgs e )
		{
			ItemContainerGenerator itemContainerGenerator = ( ItemContainerGenerator )sender;

			if( ( itemContainerGenerator.Status == GeneratorStatus.ContainersGenerated ) && ( this.dataGrid.Items.Count > 0 ) )
			{
				// The handler removes itself once containers are generated and at least one row
				// exists; until then it keeps running on every status change.
				this.dataGrid.ItemContainerGenerator.StatusChanged -= new EventHandler( ItemContainerGenerator_StatusChanged );
			}
		}

		//Windowのサイズが変更されたとき
		private void Window_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			// The grid is kept two vertical scroll bar widths narrower than the window.
			this.dataGrid.Width = e.NewSize.Width - ( SystemParameters.VerticalScrollBarWidth * 2 );
		}
		#region private Child Functions
		//
		// マウスボタン処理
		private void Panel_MouseLeftButtonDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
		{
			this.PanelMouseDownFlag = true;

			MyAppData myApp = new MyAppData( );
			( ( System.Windows.Controls.Button )sender ).Background = myApp.GetRemoteNameSelectColor( );
		}

		private void Panel_MouseLeftButtonUp( object sender, System.Windows.Input.MouseButtonEventArgs e )
		{
			if( this.PanelMouseDownFlag )
			{
				// Shown when the panel is clicked and released rather than used as a drop target.
				System.Windows.MessageBox.Show( "子機のアイコンをこの位置にマウスでドラッグしてください。",
							   "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Information );
			}

			this.PanelMouseDownFlag = false;
		}

		private void DownloadPanel_Button_Click( object sender, RoutedEventArgs e )
		{
			MySprinklerUty.DownloadPanel_Click( _SelectRemoteName, this );
		}
		//
		//通信ボタンを押された時の処理
		private void SendCom_Button_Click( object sender, RoutedEventArgs e )
		{
			RemoteTimeData remoteTimeData = new RemoteTimeData( );
			foreach( DataGridInfo item in ( DataGridInfoCollection )this.dataGrid.DataContext )
			{
				// If no row matches, a new empty RemoteTimeData is passed on; if several rows
				// share the name, the last one wins.
				if( item.MyRemoteTimeData.Name == _SelectRemoteName )
				{
					remoteTimeData = item.MyRemoteTimeData;
				}
			}
			MySprinklerUty.SendCom_Click( remoteTimeData, this );
		}
		private void SprinklerPanel_Button_Click( object sender, RoutedEventArgs e )
		{
			MySprinklerUty.Sprinkler_ClickImp( _SelectRemoteName );
		}
		private void GraphPanel_Button_Click( object sender, RoutedEventArgs e )
		{
			MySprinklerUty.GraphPanel_ClickImp( _SelectRemoteName, this );
		}
		#endregion

		//ヘルプボタン処理
		private void Window_KeyDown( object sender, System.Windows.Input.KeyEventArgs e )
		{
			if( e.Key == System.Windows.Input.Key.F1 ) {
				MySprinklerUty.MyShowHelp( wfh.Child );
			}
		}
		//
		//マウスボタンを離した時の予備処理
		private void Button_LostMouseCapture( object sender, System.Windows.Input.MouseEventArgs e )
		{
			// Clears the highlight that Panel_MouseLeftButtonDown applies, on all four panels,
			// whichever one was pressed.
			this.DownloadDataPanel.Background = System.Windows.Media.Brushes.Transparent;
			this.SendComPanel.Background = System.Windows.Media.Brushes.Transparent;
			this.SprinklerPanel.Background = System.Windows.Media.Brushes.Transparent;
			this.GraphPanel.Background = System.Windows.Media.Brushes.Transparent;
		}
		// ユーザー設定画面から呼び出されて、全タイム設定情報再読み込み
		public void AllTimeSettings_UpdateLayout( )
		{
			// データベースの更新を行う
			AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance( );
			// The reset comes before the read below, so the list reflects the current files.
			allFileDataBase.ResetRemoteTimeDataBase( );

			DataGridInfoCollection itemList = ( DataGridInfoCollection )this.dataGrid.DataContext;
			List<RemoteTimeData> myRemoteTimeDataList = allFileDataBase.GetAllRemoteTimeDataFileInfo( );
			// Rows and the returned list are paired by position: the Nth row gets the Nth entry,
			// so the list must hold at least as many entries as the grid has rows.
			int i = 0;
			foreach( DataGridInfo item in itemList )
			{
				item.MyRemoteTimeData = myRemoteTimeDataList[i++];
			}

			this.dataGrid.Items.Refresh( );
		}

		// ユーザー設定画面から呼び出されて、ダウンロードデータ再読み込み
		public void DownloadData_UpdateLayout( string remoteName )
		{
			AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance( );
			allFileDataBase.ResetDownloadFileDataBase( );

			// Same mode value that DataGridInfoCollection passes when it first builds the graphs.
			int graphMode = 2; // Day2Day（固定）
			{
				DataGridInfoCollection itemList = ( DataGridInfoCollection )this.dataGrid.DataContext;
				foreach( DataGridInfo item in itemList )
				{
					// Only the row that has a graph object and matches remoteName is rebuilt and
					// flagged IsRefresh; other rows keep their data.
					if( item.MyOneGraphInfo.MyGraphData.MakeGraphObject != null &&
					   remoteName == item.MyRemoteTimeData.Name )
					{
						item.MyOneGraphInfo.MyGraphData.MakeGraphObject.XmlDataToBuf( remoteName, graphMode );
						item.IsRefresh = true;
					}
				}
			}
			this.dataGrid.Items.Refresh( );
		}

		// ユーザー設定画面から呼び出されて、カラー情報再読み込み
		public void ColorSetting_UpdateLayout( )
		{
			this.dataGrid.Items.Refresh( );
		}
		/// <summary>
		/// マウスオーバーによる手動スクロール処理
		/// </summary>
		/// <param name="listNum">選択子機</param>
		public void DataGridManualScroll( int listNum )
		{
			// The offset is the row index times the average row height. For example, an
			// ExtentHeight of 1000 with 10 rows and listNum 3 scrolls to 300.
			this.MyGridViewer.ScrollToVerticalOffset( listNum * ( this.MyGridViewer.ExtentHeight / this.dataGrid.Items.Count ) );

			DataGridInfoCollection itemList = ( DataGridInfoCollection )this.dataGrid.DataContext;
			// Makes the scrolled-to row the remote that the command buttons act on.
			_SelectRemoteName = itemList[listNum].MyRemoteTimeData.Name;

		}
	}

	// DataGrid に表示するデータクラスを定義
	public class DataGridInfo
	{
		public OneGraphInfoCollection  _oneGraphInfocollection;
		//
		// コントラクタ処理
		public DataGridInfo( )
		{
			this.MyRemoteTimeData = new RemoteTimeData( );
			this.MyOneGraphInfo = new OneGraphInfo( );

			this.IsRefresh = false;
		}

		public RemoteTimeData MyRemoteTimeData { get; set; }
		public OneGraphInfo MyOneGraphInfo { get; set; }
		public bool IsRefresh { get; set; } // ダウンロードデータが更新された時。 true

		// 初期値
		public double RetInitPanelWidth( double w )
		{
			// Takes 40 off each side; for example, a width of 500 gives 420.
			return w - 40 - 40;
		}
		public double RetInitPanelHeight( double h )
		{
			// Takes off 40, 40 and 25 plus the horizontal scroll bar height; for example, a height
			// of 400 with a 17-pixel bar gives 278.
			return h - 40 - 40 - 25 - SystemParameters.HorizontalScrollBarHeight;
		}
	}

	// ObservableCollection を継承して ItemsSource プロパティに設定できるクラスとして定義
	public class DataGridInfoCollection : System.Collections.ObjectModel.ObservableCollection<DataGridInfo>
	{
		public DataGridInfoCollection( )
		{
			AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance( );
			// When there is no database instance, the collection is left empty.
			if( allFileDataBase == null )	return;

			MyAppData myApp = new MyAppData( );
			List<RemoteTimeData> myRemoteTimeData = new List<RemoteTimeData>( );
			List<string> remoteNameStr = new List<string>( );

			foreach( RemoteData remoteInfoData in myApp.MyRemoteInfoCollection )
			{
				remoteNameStr.Add( remoteInfoData.Name );
			}
			myRemoteTimeData = allFileDataBase.GetAllRemoteTimeDataFileInfo( );

			// Graphs follow the order of MyRemoteInfoCollection, while rows follow the time data
			// list, and the two are matched only by index.
			OneGraphInfoCollection graph = new OneGraphInfoCollection( remoteNameStr, 2 );

			for( int i = 0; i < myRemoteTimeData.Count; i++ )
			{
				DataGridInfo dataGridInfo = new DataGridInfo( );
				dataGridInfo.MyRemoteTimeData = myRemoteTimeData[i];
				// graph[i] is read for each time-data entry, so the graph collection must be at
				// least as long as myRemoteTimeData.
				dataGridInfo.MyOneGraphInfo.MyGraphData = graph[i].MyGraphData;
				this.Add( dataGridInfo );
			}
		}
	}
}
