/*
 * Code-behind for a preview window that builds each tab's print document on demand, the first time
 * that tab is selected. Three flags record which documents exist, so reselecting a tab never calls
 * MyCreateDocument again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    /// <summary>
    /// PrintPreview.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintPreview : Window
    {
        /// <summary>
        /// Each flag stays true once set, for the window's lifetime.
        /// </summary>
        private bool dispFlagMarge;
        private bool dispFlagRec;
        private bool dispFlagSpr;

        public PrintPreview()
        {
            InitializeComponent();
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            // SelectionChanged bubbles, so items from nested selectors may not be TabItems.
            var selTabItem = e.AddedItems[0] as TabItem;
            if (selTabItem == null)
            {
                return; 
            }
            // Tabs are matched by header text, so renaming a header in XAML silently stops its
            // document being built.
            var selHeaderText = selTabItem.Header.ToString();
            // The graph tab has nothing built here.
            if (selHeaderText == "グラフ")
            {
                return;
            }
            if (selHeaderText == "記録データ／水やり記録一覧")
            {
                if (!dispFlagMarge)
                {
                    datalistCntMargePrint.MyCreateDocument();
                    dispFlagMarge = true;
                }
                return;
            }
            if (selHeaderText == "記録データ一覧")
            {
                if (!dispFlagRec)
                {
                    datalistCntPrint.MyCreateDocument();
                    dispFlagRec = true;
                }
                return;
            }
            if (selHeaderText == "水やり記録一覧")
            {
                if (!dispFlagSpr)
                {
                    datalistCntSprPrint.MyCreateDocument();
                    dispFlagSpr = true;
                }
                return;
            }
        }
    }
}
