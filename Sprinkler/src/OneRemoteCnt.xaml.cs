/*
 * Sizes one row's graph control bound to a DataGridInfo and warns on load when the row's remote
 * time data is missing; both handlers return at once when no DataContext is set.
 */
using System.Windows;
using System.Windows.Controls;

using Sprinkler.Properties;

namespace Sprinkler
{
    /// <summary>
    /// OneRemoteCnt.xaml の相互作用ロジック
    /// </summary>
    public partial class OneRemoteCnt : UserControl
    {
        public OneRemoteCnt()
        {
            InitializeComponent();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.DataContext == null) return;

            // Throws if the DataContext is not a DataGridInfo, and resizing waits until the graph
            // object exists.
            DataGridInfo mi = (DataGridInfo)this.DataContext;
            if (mi.MyOneGraphInfo.MyGraphData.MakeGraphObject == null) return;

            // For example, a new width of 500 beside a 200-wide settings panel gives the graph
            // 300; a result of zero or less keeps its old width.
            double graphWidth = e.NewSize.Width - AllTimeSettingsCnt.Width;
            if (graphWidth > 0d) myGraph.Width = e.NewSize.Width - AllTimeSettingsCnt.Width;
            // Height comes from the DataGridW setting, not from the new size.
            this.Height = Settings.Default.DataGridW;
            myGraph.UpdateLayout();
            this.UpdateLayout();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null) return;
            
            DataGridInfo mi = (DataGridInfo)this.DataContext;
            if (mi.MyRemoteTimeData == null)
            {
                //不安定になって時の対策
                MessageBox.Show("アプリケーションの初期化に失敗しました。\n画面を再起動してください。", "散水レコーダ for Windows", MessageBoxButton.OK,
                   MessageBoxImage.Exclamation);
            }

        }
    }
}
