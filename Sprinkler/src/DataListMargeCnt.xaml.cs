/*
 * WPF user control that shows measurement records, watering records or a merged list of both, and
 * exports them as CSV or as a graph file. RetDataList(MakeGraphData) fills the two source
 * collections from graph data and builds the merged list from them; on load, DataLoad copies the
 * first and last merged times into the start and end labels. Those labels are drag-and-drop
 * targets that bound the exported range, and checking AllInterval resets them to the full span and
 * disables them. SetDispID picks the visible list and is also handed to the CSV writer. CSV export
 * reads DataContext, which must hold a DataListMargeObjectCollection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;
using CommonUty;


namespace Sprinkler {
	//***********************************************************************************
	//リスト表示コントロール(温度と水分データと水やりデータ共通)
	//***********************************************************************************
	public partial class DataListMargeCnt : UserControl {
        MyAppData       myApp = new MyAppData();
		//
		DataListMargeObjectCollection		__wkMargeList;
		/// <summary>
		/// Bound as ItemsSource in the constructor, so rows added by RetDataList show up in the
		/// lists.
		/// </summary>
		DataListObjectCollection			__wkDataList;
		DataListObjectSprinklerCollection	__wkSprDataList;
		//
		double				_interval;					//画像から読み取ったデータの間隔
		//
		MyDragAndDropManager_ListView	dragListView;
		MyDragAndDropManager_ListView	dragDataListView;
		MyDragAndDropManager_ListView	dragDataSprListView;
        
        MyDragAndDropManager_Label      dropLabelStart;
        MyDragAndDropManager_Label      dropLabelEnd;

        //
		int					_id;						//0->両方 1->データのみ 2->水やりのみ

        /// <summary>
        /// Chooses the file filter in GetSaveFileName: CSVFileID gives *.csv, any other value
        /// *.xml.
        /// </summary>
        private enum FileFlagID
        {
            CSVFileID   = 0,
            XMLFileID   = 1
        }

		public DataListMargeCnt() {
            // In the designer this returns before InitializeComponent, so the collections stay
            // null; UserControl_Loaded returns early for the same reason.
            if (myApp.IsInDesignMode())
                return;
			InitializeComponent();
			__wkMargeList = new DataListMargeObjectCollection();
			__wkDataList = new DataListObjectCollection();
            __wkSprDataList = new DataListObjectSprinklerCollection();
			listView_dataList.ItemsSource = __wkDataList;
			listView_sprdataList.ItemsSource = __wkSprDataList;
		}

		//***********************************************************************************
		// 親画面（データ表示画面）の各ボタンより上位に表示される時の処理

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (myApp.IsInDesignMode())
                return;
			// Window.GetWindow finds the hosting window only after the control is in a window's
			// tree, so the drag managers are created on load rather than in the constructor.
			dragListView = new MyDragAndDropManager_ListView( System.Windows.Window.GetWindow(this), listView_margeList );
			dragDataSprListView = new MyDragAndDropManager_ListView( System.Windows.Window.GetWindow( this ), listView_sprdataList );
			dragDataListView = new MyDragAndDropManager_ListView( System.Windows.Window.GetWindow( this ), listView_dataList );
			dropLabelStart = new MyDragAndDropManager_Label( System.Windows.Window.GetWindow( this ), startTextBox );
			dropLabelEnd = new MyDragAndDropManager_Label( System.Windows.Window.GetWindow( this ), endTextBox );

			// Does nothing when DataContext is still null at this point.
			DataLoad();
		}

		//イベント*************************************************************************
		private void AllInterval_Checked(object sender, RoutedEventArgs e) {
			SetIntervalTextDispState();
		}

		private void OneInterval_Checked(object sender, RoutedEventArgs e) {
			SetIntervalTextDispState();
		}

		//ボタン**************************************************************************
		private void savetxtBtn_Click(object sender, RoutedEventArgs e) {
			//テキストファイルに書き出す

			string stString = "";
			string edString = "";
			string FileName;
			CreateCSVFile txt;
			bool bFlag = false;

			// An empty merged list ends the export before any dialog is shown.
			if (__wkMargeList.Count == 0)
				return;

			// May swap the two label strings into order, and returns false when both times are
			// equal, ending the export; it runs in AllInterval mode too, where the labels hold the
			// first and last times.
			if (!CheckIntervalTimeString(ref stString, ref edString))
				return;

			if (AllInterval.IsChecked == true) {
				FileName = this.GetSaveFileName(FileFlagID.CSVFileID);
				if (FileName != "") {
					// Whole-list export with no range strings, so every record passes to the
					// writer.
					txt = new CreateCSVFile((DataListMargeObjectCollection)this.DataContext);
                    txt.SetDispID(_id);
					bFlag = txt.CreateText(FileName);
				}
			}
			else {
                FileName = this.GetSaveFileName(FileFlagID.CSVFileID);
                if (FileName != "")
                {
                    // When either label is empty, stString and edString stay "", and CreateCSVFile
                    // writes every row.
                    txt = new CreateCSVFile((DataListMargeObjectCollection)this.DataContext, stString, edString);
                    txt.SetDispID(_id);
					bFlag = txt.CreateText(FileName);
                }
            }
            // セーブ完了の旨をポップアップで表示する。
            if (bFlag)
            {
                // Shown only when CreateText returned true; a cancelled dialog or a refused path
                // leaves bFlag false.
                System.Windows.MessageBox.Show("CSVファイルを保存しました。",
                "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Information);
            }
		}
		private void saveGraphBtn_Click(object sender, RoutedEventArgs e) {
			//グラフをファイルとして書き出す

			if (__wkMargeList.Count == 0)
				return;

			SaveGraphFile		savePict	= new SaveGraphFile();

			// Xデータをもっている
			if( startTextBox.Content != null && endTextBox.Content != null ) {
				string			FileName = this.GetSaveFileName(FileFlagID.XMLFileID);
				if (FileName != "") {
					savePict.MakeGraphFile_Interval(
													FileName, 
													__wkDataList, 
													__wkSprDataList, 
													__wkMargeList, 
													MySprinklerUty.RetStringToDateTime( startTextBox.Content.ToString() ), 
													MySprinklerUty.RetStringToDateTime( endTextBox.Content.ToString() ),
													_interval
													);
				}
			}
			else {
				// Xデータをもってない
				string			FileName = this.GetSaveFileName(FileFlagID.XMLFileID);
				// With no start label either, nothing is saved even after a file name was chosen.
				if (FileName != "" && startTextBox.Content != null) {
					savePict.MakeGraphFile_Interval_OneData(
															FileName, 
															__wkDataList, 													
															__wkSprDataList, 
															__wkMargeList,
															MySprinklerUty.RetStringToDateTime( startTextBox.Content.ToString() ),
															_interval
														);
				}
			}
		}

		//メソッド*************************************************************************
		//画面表示ID
		public void SetDispID(int id) {
			_id = id;
            // Only mode 0 shows the graph button; ids other than 0 to 2 are stored but leave
            // visibility unchanged.
            if (id == 0) {
                listView_margeList.Visibility = Visibility.Visible;
                listView_dataList.Visibility = Visibility.Collapsed;
                listView_sprdataList.Visibility = Visibility.Collapsed;
                this.saveGraphBtn.Visibility = Visibility.Visible;
			}
            else if(id == 1) {
                listView_dataList.Visibility = Visibility.Visible;
                listView_margeList.Visibility = Visibility.Collapsed;
                listView_sprdataList.Visibility = Visibility.Collapsed;
                this.saveGraphBtn.Visibility = Visibility.Collapsed;
			}
			else if(id == 2) {
                listView_sprdataList.Visibility = Visibility.Visible;
                listView_margeList.Visibility = Visibility.Collapsed;
                listView_dataList.Visibility = Visibility.Collapsed;
                this.saveGraphBtn.Visibility = Visibility.Collapsed;
			}
		}

		public void DataLoad() {
			if (this.DataContext == null)
				return;

			InitDispState();
		}
		public void ClearAllData() {
			__wkDataList.Clear();
			__wkSprDataList.Clear();
			__wkMargeList.Clear();
			listView_margeList.UpdateLayout();
			listView_dataList.UpdateLayout();
			listView_sprdataList.UpdateLayout();
		}
		public DataListMargeObjectCollection RetDataList( MakeGraphData makeGraphData ) {
			CommonUtyClass	cmmUty = new CommonUtyClass();

			// Kept for the later graph export, which receives it as _interval.
			_interval = makeGraphData.GraphMinXInterval;

			// xData[0] is read one position ahead of the y series: i = 0 pairs xData[0][1] with
			// yData[0][0]. The loop runs over yData[0], so xData[0] needs at least yData[0].Count
			// + 1 entries and yData[1] and yData[2] at least yData[0].Count.
			for( int i = 0; i < makeGraphData.yData[0].Count; i++ ) {
				double time = Convert.ToDouble( cmmUty.ChgDateTimeToSR_Local( 
												makeGraphData.xData[0][i+1] ) );
				__wkDataList.SetOneListData(	
												time, 
												makeGraphData.yData[0][i],
												makeGraphData.yData[1][i],
												makeGraphData.yData[2][i] );
			}

			// Index i pairs SprTimeListData[i] with SprTimeCountListData[i].
			if( makeGraphData.SprTimeCountListData != null ) {
				for( int i = 0; i < makeGraphData.SprTimeListData.Count; i++ ) {
					double time = Convert.ToDouble( cmmUty.ChgDateTimeToSR_Local( makeGraphData.SprTimeListData[i] ) );
					__wkSprDataList.SetOneListData( time, makeGraphData.SprTimeCountListData[i] );
				}
			}

			// The merged collection is built from the two filled source lists, and its result is
			// returned to the caller.
			return	__wkMargeList.SetDataListObject( __wkDataList, __wkSprDataList );
		}
		public DataListObjectCollection RetDataList() {
			return __wkDataList;
		}
		public DataListObjectSprinklerCollection RetDataSprList() {
			return __wkSprDataList;
		}
		public DataListMargeObjectCollection RetDataMargeList() {
			return __wkMargeList;
		}

		//内部使用メソッド
		private void InitDispState() {
			SetAllIntervalTimeDataToText();
			SetIntervalTextDispState();
		}
		private void SetIntervalTextDispState() {
			bool flag = true;

			// Guards against the handler running before both labels exist, for example when a
			// Checked event fires while the XAML is still loading.
			if(	startTextBox != null && endTextBox != null ) {
				// Full-span mode refills the labels with the first and last times and disables
				// them; otherwise they stay editable.
				if( AllInterval.IsChecked == true ) {
					SetAllIntervalTimeDataToText();
					flag = false;
				}

				startTextBox.IsEnabled = flag;
				endTextBox.IsEnabled = flag;
			}
		}
		private void SetAllIntervalTimeDataToText() {
			if (__wkMargeList.Count > 0) {
				startTextBox.Content = __wkMargeList[0].TimeData;
			}
			// With a single row only the start is filled and the end is emptied, which sends graph
			// export to the single-point branch.
			if (__wkMargeList.Count > 1) {
				endTextBox.Content = __wkMargeList[__wkMargeList.Count - 1].TimeData;
			} else {
				endTextBox.Content = null;
			}
		}

		/// <summary>
		/// Returns false only when both labels hold times that parse equal. If either label is
		/// empty, the strings keep their incoming values and true is returned. Both strings need at
		/// least three characters for the prefix checks.
		/// </summary>
		private bool CheckIntervalTimeString( ref string stString, ref string edString ) {

			if( startTextBox.Content != null && endTextBox.Content != null ) {
				stString = startTextBox.Content.ToString();
				edString = endTextBox.Content.ToString();
				double stTime = MySprinklerUty.RetStringToDateTime( stString );
				double edTime = MySprinklerUty.RetStringToDateTime( edString );
				if( stTime > edTime ) {
					// The labels can be dropped in either order, so the pair is put into time
					// order. A string starting with "31/" stays the start against one that does
					// not, whatever the parsed values say. For example, start "31/…" and end
					// "01/…" with stTime > edTime are not swapped.
					if( !( stString.Substring( 0, 3 ) == "31/" && edString.Substring( 0, 3 ) != "31/" ) ) {
						stString = endTextBox.Content.ToString();
						edString = startTextBox.Content.ToString();
					}
				}
				else if( stTime < edTime ) {
					// Mirror of the rule above: a start without the "31/" prefix and an end with
					// it are swapped even though they are in time order. For example, start "01/…"
					// and end "31/…" with stTime < edTime leave "31/…" as the start.
					if( stString.Substring( 0, 3 ) != "31/"  && edString.Substring( 0, 3 ) == "31/"  ) {
						stString = endTextBox.Content.ToString();
						edString = startTextBox.Content.ToString();
					}
				}
				else if( stTime == edTime) {
					// Equal start and end times are rejected with an error box.
					MessageBox.Show("入力値に誤りがあります。", 
								"散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Hand);
					return false;
				}
			}
			return true;
		}
        private string GetSaveFileName( FileFlagID fileFlag ) {
            string filter = "";
            if( fileFlag == FileFlagID.CSVFileID ) {
                filter = "csv files(*.csv)|*.csv";
            }
            else {
                filter = "xml files(*.xml)|*.xml";
            }
            return GetSaveFileNameImp( filter );
        }
        /// <summary>
        /// Returns "" when the dialog is cancelled, which callers test to skip writing.
        /// </summary>
        string GetSaveFileNameImp( string filter ) {
            string	FileName = "";
			SaveFileDialog	saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = filter;
			if (saveFileDialog.ShowDialog() == true) {
					FileName = saveFileDialog.FileName;
			}
            return FileName;
        }
		//
	}
}
