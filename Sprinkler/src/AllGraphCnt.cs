/*
 * Holds the data behind the sprinkler graph screens and a floating list window.
 * OneGraphInfoCollection builds one OneGraphInfo per file name by loading it through
 * MakeGraphData. When that data's first series has points, it also sets the graph's range, zoom
 * and offsets. GraphChResourceDataCollection supplies one unit label per channel. FloatingMainList
 * binds to a remote-info collection once loaded and passes list selections to its owner window,
 * which must be a SettingCnt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;

namespace Sprinkler
{
    /*
     * １グラフ(3ch生育状態グラフ（年月日,気温,地温,水分レベル)、3chイベント結果グラフ（年月日,8点,5点,全水量）、薬液管理票グラフ（年月日,-,-,積算稼働時間）)の
     * データ保管クラス
     */
    public class OneGraphInfo
    {
        public OneGraphInfo()
        {
            MyGraphData = new GraphData();
        }

        public GraphData MyGraphData { get; set; }
    }

    /*
     * 3ch生育状態グラフの単位表示（気温,地温,水分レベル）を作成
     */
    public class GraphChResourceDataCollection : ObservableCollection<GraphChResourceData>
    {
        public GraphChResourceDataCollection _GraphChResourceDataCollection;

        /// <summary>
        /// Labels are assigned by position: index 0 gets air temperature and index 1 soil
        /// temperature. Every later index below Define.DefChCount gets the moisture-level label, so
        /// a count above three repeats it.
        /// </summary>
        public GraphChResourceDataCollection()
        {
            for (int cnti = 0; cnti < Define.DefChCount; cnti++)
            {
                GraphChResourceData myGraphChResourceData = new GraphChResourceData();
                if (cnti == 0)
                {
                    myGraphChResourceData.UnitText = "気温（℃）";
                }
                else if (cnti == 1)
                {
                    myGraphChResourceData.UnitText = "地温（℃）";
                }
                else
                {
                    myGraphChResourceData.UnitText = "水分レベル";
                }
                this.Add(myGraphChResourceData);
            }
        }
    }

    /*
     * OneGraphInfoを複数作成
     */
    public class OneGraphInfoCollection : ObservableCollection<OneGraphInfo>
    {
        public OneGraphInfoCollection(List<string> graphFileName, int fileNameID)
        {
            int cnti = 0;
            OneGraphInfo myOneGraphInfo;
            MakeGraphData myMakeGraphData;
            foreach (string a in graphFileName)
            {
                myOneGraphInfo = new OneGraphInfo();
                myMakeGraphData = new MakeGraphData(a, fileNameID);
                // Only series 0 is tested. When either of its lists is empty, the entry is still
                // added, but MakeGraphObject is not assigned here.
                if ((myMakeGraphData.xData[0].Count != 0) && (myMakeGraphData.yData[0].Count != 0))
                {
                    myOneGraphInfo.MyGraphData.MakeGraphObject = myMakeGraphData;
                    // cnti never changes, so start and end values come from the first and last
                    // points of series 0. For example, x values 3, 5, 9 give StartxData 3 and
                    // EndxData 9. Zoom factors are then set to 1.0 and the offsets to 0.0.
                    myOneGraphInfo.MyGraphData.MakeGraphObject.StartxData = myMakeGraphData.xData[cnti][0];
                    myOneGraphInfo.MyGraphData.MakeGraphObject.EndxData = myMakeGraphData.xData[cnti][myMakeGraphData.xData[cnti].Count - 1];
                    myOneGraphInfo.MyGraphData.MakeGraphObject.StartyData = myMakeGraphData.yData[cnti][0];
                    myOneGraphInfo.MyGraphData.MakeGraphObject.EndyData = myMakeGraphData.yData[cnti][myMakeGraphData.yData[cnti].Count - 1];
                    myOneGraphInfo.MyGraphData.MakeGraphObject.gxZoomDataP = 1.0;
                    myOneGraphInfo.MyGraphData.MakeGraphObject.gyZoomDataP = 1.0;
                    myOneGraphInfo.MyGraphData.MakeGraphObject.VerticalOffset = 0.0;
                    myOneGraphInfo.MyGraphData.MakeGraphObject.HorizontalOffset = 0.0;
                    myOneGraphInfo.MyGraphData.SliderDataOffset = 0.0;
                }
                this.Add(myOneGraphInfo);
            }
        }
    }

    public partial class FloatingMainList : Window
    {
        Window _owner;
        /// <summary>
        /// Each window creates its own MyAppData; its MyRemoteInfoCollection becomes the
        /// DataContext once the window has loaded.
        /// </summary>
        private MyAppData myApp = new MyAppData();

        public FloatingMainList(Window owner)
        {
            InitializeComponent();

            _owner = owner;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = myApp.MyRemoteInfoCollection;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Any exception from the Win32API setup is swallowed, so the window still opens.
            try
            {
                var w = new Win32API(this);
                w.SourceInitialized();
            }
            catch
            {
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // A new Win32API wrapper is built for this window here; the one created in
            // OnSourceInitialized is not kept.
            var w = new Win32API(this);
            w.Close();
        }

        private void RemotelistBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is the selected item's position in RemotelistBox, or -1 when nothing is
            // selected. The casts throw if the event source is not a ListBox or if the owner
            // passed to the constructor is not a SettingCnt.
            int selectedId = RemotelistBox.Items.IndexOf(((System.Windows.Controls.ListBox)e.OriginalSource).SelectedItem);
            ((SettingCnt)_owner).DataGridManualScroll(selectedId);
        }
    }
}
