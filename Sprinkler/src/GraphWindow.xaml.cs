/*
 * Shows one recorded XML data file as a graph plus three tabbed lists (all records, record data,
 * watering records). The user can reopen a file, reset the zoom, recolour the background and the
 * lines, and print. The file name and ID from the constructor are loaded once the window has
 * loaded, and Open_Click reloads through the same OpenGraph path with ID 1. Colour changes go into
 * the application settings and, when an owner was given, are pushed to it, so that owner must be a
 * SettingCnt. Printing composes the graph and its scale adorners into one bitmap, saves it as a
 * PNG and previews it with the three lists.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Printing;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using CommonUty;
using System.IO.Ports;
using System.Timers;


namespace Sprinkler
{
    /// <summary>
    /// GraphWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GraphWindow : Window
    {
        /// <summary>
        /// 開くファイル名
        /// </summary>
        private string _openFileName = "";
        /// <summary>
        /// Set only by the three-argument constructor; when it is not null, colour changes call
        /// back into it after a cast to SettingCnt.
        /// </summary>
        public Window _ownerWindow;
        /// <summary>
        /// Passed to OneGraphInfoCollection when a file is opened; the parameterless constructor
        /// and Open_Click both use 1.
        /// </summary>
        private int _openID;

        private MyAppData myApp = new MyAppData();

        private System.Windows.Input.Cursor org = System.Windows.Input.Mouse.OverrideCursor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GraphWindow()
        {
            InitializeComponent();
            listView.DataContext = new GraphChResourceDataCollection();

            _openID = 1;
        }

        public GraphWindow(string openFileName,int openID,Window owner)
        {
            InitializeComponent();
            _openFileName = openFileName;
            listView.DataContext = new GraphChResourceDataCollection();

            _openID = openID;
            _ownerWindow = owner;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With the parameterless constructor the name is empty, so OpenGraph does nothing and
            // the window starts blank.
            OpenGraph(this._openFileName);
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // The ID is reset before the dialog opens, so a cancelled open still leaves it at 1;
            // the cancelled dialog returns an empty name and nothing is reloaded.
            this._openID = 1;
            OpenGraph(this.GetOpenFileName());
        }

        private void ZoomDef_Click(object sender, RoutedEventArgs e)
        {
            graphCnt.ImpZoomDefault();
        }

        private void GraphBackground_Click(object sender, RoutedEventArgs e)
        {
            ColorSettingWindow dlg = new ColorSettingWindow();
            bool? ret = dlg.ShowDialog();

            // Only a confirmed dialog changes the colour, but the layout refresh and the owner
            // update below run either way.
            if (ret == true)
            {
                this.graphCnt.SetGraphBackground(dlg.SetColors);
                Sprinkler.Properties.Settings.Default.Graph_BackColor = dlg.SetColors.Color;
            }
            if (this.graphCnt != null)
            {
                this.graphCnt.UpdateLayout();
            }

            if (this._ownerWindow != null)
            {
                ((SettingCnt)this._ownerWindow).ColorSetting_UpdateLayout();
            }
        }

        private void DataListTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs; an event with no
            // added item, or whose item is not a TabItem, is ignored.
            if( e.AddedItems.Count==0){
                return;
            }
            TabItem tb = e.AddedItems[0] as TabItem;

            if (tb != null)
            {
                // Tabs are told apart by header text: the record list gets ID 1, the watering list
                // ID 2, and any other tab (the combined list) ID 0, the same IDs OpenGraph
                // assigns.
                if (tb.Header.ToString() == "記録データ一覧")
                {
                    this.datalistCnt.SetDispID(1);
                    return;
                }
                if (tb.Header.ToString() == "水やり記録一覧")
                {
                    this.datasprlistCnt.SetDispID(2);
                    return;
                }
                this.dataAlllistCnt.SetDispID(0);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            graphCnt.SetResourceData();
        }

        /// <summary>
        ///ウィンドウサイズ変更
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //操作スイッチパネルの移動
            this.MoveWindowGrid(e.NewSize.Width);
        }


        /// <summary>
        ///グリッドパネルのサイズ変更
        /// </summary>
        private void WindowGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //操作スイッチパネルの移動
            this.MoveWindowGrid(e.NewSize.Width);
        }

        private void SetLineColorButton_Click(object sender, RoutedEventArgs e)
        {
            //グラフラインの色を変更する

            ColorSettingWindow dlg = new ColorSettingWindow();
            bool? ret = dlg.ShowDialog();
            GraphChResourceDataCollection items = (GraphChResourceDataCollection)this.listView.DataContext;

            if (ret == true)
            {
                // The clicked button's border colour tells which line it edits. It is compared,
                // RGB only, with the stored temperature, soil and moisture colours in that order,
                // so if two lines share a colour the first match wins, and a colour matching none
                // changes nothing.
                if(this.IsEqualColor((SolidColorBrush)((Button)sender).BorderBrush,Sprinkler.Properties.Settings.Default.DataLine_tempr)){
                    // The setting actually written is chosen by that row's UnitText, not by its
                    // index.
                    items[0].GraphLineColor=dlg.SetColors;
                }
                else if (this.IsEqualColor((SolidColorBrush)((Button)sender).BorderBrush, Sprinkler.Properties.Settings.Default.DataLine_geo))
                {
                    items[1].GraphLineColor = dlg.SetColors;
                }
                else if (this.IsEqualColor((SolidColorBrush)((Button)sender).BorderBrush, Sprinkler.Properties.Settings.Default.DataLine_rh))
                {
                    items[2].GraphLineColor = dlg.SetColors;
                }
                // The rows raise no change notification, so the list is refreshed by hand, and the
                // graph reloads its data to pick up the new colour.
                this.listView.Items.Refresh();
                this.graphCnt.DataLoad();
                this.graphCnt.UpdateLayout();
                if (this._ownerWindow != null)
                {
                    ((SettingCnt)this._ownerWindow).ColorSetting_UpdateLayout();
                }
            }
        }

        private void GraphPrint_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is printed until a file has been loaded into the graph.
            if (this.graphCnt == null)
            {
                return;
            }
            if (this.graphCnt.DataContext == null)
            {
                return;
            }
            Define def = new Define();

            // Also writes the composed image as a PNG to the path in def.printImage, replacing any
            // existing file there.
            RenderTargetBitmap targetBitmap = CreateBitmapFromVisual(this.graphCnt.GraphGrid,
                this.graphCnt._xscaleLineAdorner,
                this.graphCnt._yscaleLineAdorner,
                this.graphCnt._xscaleAdorner,
                this.graphCnt._yscaleAdorner,
                this.graphCnt._yscaleAdorner_geo,
                def.printImage);

            PrintPreview previewWindow = new PrintPreview();
            // The first row's rendered height is reused as the row height of all three print
            // lists, so listView must already have a generated container for index 0.
            ListViewItem listItem = (ListViewItem)this.listView.ItemContainerGenerator.ContainerFromIndex(0);

            previewWindow.datalistCntPrint.SetListH(listItem.ActualHeight);
            previewWindow.datalistCntPrint.DataContext = this.datalistCnt.RetDataList();

            previewWindow.datalistCntSprPrint.SetListH(listItem.ActualHeight);
            previewWindow.datalistCntSprPrint.DataContext = this.datasprlistCnt.RetDataSprList();

            previewWindow.datalistCntMargePrint.SetListH(listItem.ActualHeight);
            previewWindow.datalistCntMargePrint.DataContext = this.dataAlllistCnt.RetDataMargeList();

            ImageBrush ibrush = new ImageBrush(targetBitmap);
            
            previewWindow.graphPrint.DataContext = ibrush;

            previewWindow.ShowDialog();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // F1 opens help for the control hosted in wfh.
                MySprinklerUty.MyShowHelp(this.wfh.Child);
            }
        }

        private string GetOpenFileName()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "xml files(*.xml)|*.xml";
            ofd.FilterIndex = 2;
            ofd.RestoreDirectory = false;

            bool? ret = ofd.ShowDialog();

            if (ret == true)
            {
                return ofd.FileName;
            }
            // An empty string means the dialog was cancelled; OpenGraph treats it as nothing to
            // open.
            return "";
        }

        //グラフ描画
        private void OpenGraph(string openFileName)
        {
            //初期値の設定
            if (openFileName != "")
            {
                DataGridInfo gridInfo = new DataGridInfo();
                List<string> files = new List<string>();
                files.Add(openFileName);
                // Built from a one-file list, so the graph data taken is element 0.
                OneGraphInfoCollection graphCol = new OneGraphInfoCollection(files,this._openID);
                gridInfo.MyOneGraphInfo.MyGraphData = graphCol[0].MyGraphData;
                // The panel height follows the window height, while the width is derived through
                // RetInitPanelWidth from the window width.
                gridInfo.MyOneGraphInfo.MyGraphData.MakeGraphObject.GraphPanelHeight = this.Height;
                gridInfo.MyOneGraphInfo.MyGraphData.MakeGraphObject.GraphPanelWidth = gridInfo.RetInitPanelWidth(this.Width);

                // The graph is cleared and given its new context before the colour, load and zoom
                // calls run against it.
                this.graphCnt.ClearAllGraphData();
                this.graphCnt.NameData = files[0];
                this.graphCnt.DataContext = gridInfo;
                this.graphCnt.SetInitDispColor();
                this.graphCnt.DataLoad();
                this.graphCnt.ImpZoomDefault();

                // Each list control is cleared, given a list built from the same graph object,
                // loaded and tagged with the display ID the tab handler also uses.
                this.dataAlllistCnt.ClearAllData();
                this.dataAlllistCnt.DataContext = this.dataAlllistCnt.RetDataList(gridInfo.MyOneGraphInfo.MyGraphData.MakeGraphObject);
                this.dataAlllistCnt.DataLoad();
                this.dataAlllistCnt.SetDispID(0);

                //記録データ一覧用
                this.datalistCnt.ClearAllData();
                this.datalistCnt.DataContext = this.datalistCnt.RetDataList(gridInfo.MyOneGraphInfo.MyGraphData.MakeGraphObject);
                this.datalistCnt.DataLoad();
                this.datalistCnt.SetDispID(1);

                //水やり記録データ
                this.datasprlistCnt.ClearAllData();
                this.datasprlistCnt.DataContext = this.datasprlistCnt.RetDataList(gridInfo.MyOneGraphInfo.MyGraphData.MakeGraphObject);
                this.datasprlistCnt.DataLoad();
                this.datasprlistCnt.SetDispID(2);
            }
        }

        /// <summary>
        /// 操作スイッチグリッドの移動
        /// </summary>
        /// <param name="wSize"></param>
        private void MoveWindowGrid(double wSize)
        {
            double widthDisp;

            //上大スイッチ部分のコントロール移動
            GridLengthConverter lConvert = new GridLengthConverter();
            // Column 0 takes whatever is left after column 1's width. A 900-wide window with
            // column 1 at 250 gives column 0 650; a window narrower than column 1 collapses column
            // 0 to 0 rather than a negative width.
            widthDisp = wSize - this.WindowGrid.ColumnDefinitions[1].Width.Value;

            // A plain number string converts to a pixel-unit GridLength.
            GridLength lenh = (GridLength)lConvert.ConvertFromString(widthDisp.ToString());
            if (lenh.Value > 0)
            {
                this.WindowGrid.ColumnDefinitions[0].Width = lenh;
            }
            else
            {
                this.WindowGrid.ColumnDefinitions[0].Width = new GridLength(0);
            }
        }

        /// <summary>
        /// 色が同じかどうか
        /// </summary>
        /// <param name="brush"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private bool IsEqualColor(SolidColorBrush brush, System.Windows.Media.Color col)
        {
            // Only R, G and B are compared and alpha is ignored on both sides, so a translucent
            // border still matches its opaque setting.
            SolidColorBrush opaqueBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, col.R, col.G, col.B));
            if (brush.Color.R == opaqueBrush.Color.R)
            {
                if (brush.Color.G == opaqueBrush.Color.G)
                {
                    if (brush.Color.B == opaqueBrush.Color.B)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Imageに表示する内容をビットマップデータとして作成する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private RenderTargetBitmap CreateBitmapFromVisual(Visual target,
            Visual xLineAdorner,Visual yLineAdorner,
            Visual xScaleAdorner,Visual yScaleAdorner1, Visual yScaleAdorner2, string filename)
        {
            if (target == null)
            {
                return null;
            }

            // Each visual is measured separately: the target's bounds set the bitmap size, and the
            // others set the size of each strip drawn over it.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Rect xBounds = VisualTreeHelper.GetDescendantBounds(xScaleAdorner);
            Rect xlineBounds = VisualTreeHelper.GetDescendantBounds(xLineAdorner);
            Rect ylineBounds = VisualTreeHelper.GetDescendantBounds(yLineAdorner);
            Rect yBounds = VisualTreeHelper.GetDescendantBounds(yScaleAdorner1);
            Rect yBounds2 = VisualTreeHelper.GetDescendantBounds(yScaleAdorner2);

            // At 96 DPI one device-independent unit is one pixel, and sizes are truncated, so
            // bounds of 800.6 by 500.9 give an 800 by 500 bitmap.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);

            DrawingVisual dv = new DrawingVisual();
            // These casts require the line adorners to be yScaleLineAdorner and xScaleLineAdorner,
            // whose first display positions offset the grid lines.
            yScaleLineAdorner yLAdorn = (yScaleLineAdorner)yLineAdorner;
            xScaleLineAdorner xLAdorn = (xScaleLineAdorner)xLineAdorner;

            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(target);
                // The plot is drawn first at the origin, and each scale strip is then painted over
                // it at fixed offsets. The two y-scale columns sit at x 0 and 40 with y 65, and
                // the x-scale sits 80 in from the left and 40 above the bottom, for example at y
                // 460 for bounds running from 0 to 500.
                ctx.DrawRectangle(vb, null, new Rect(new Point(), bounds.Size));

                VisualBrush xScaleOption = new VisualBrush(xScaleAdorner);
                ctx.DrawRectangle(xScaleOption, null, new Rect(new Point(80, bounds.Bottom - 40.0), xBounds.Size));

                VisualBrush xLineOption = new VisualBrush(xLineAdorner);
                ctx.DrawRectangle(xLineOption, null, new Rect(new Point(80 + xLAdorn.drawXScale.GetDispFirstPos(), 65), xlineBounds.Size));

                VisualBrush yLineOption = new VisualBrush(yLineAdorner);
                ctx.DrawRectangle(yLineOption, null, new Rect(new Point(80, 65 + yLAdorn.drawYScale.GetDispFirstPos()), ylineBounds.Size));

                VisualBrush yScaleOption1 = new VisualBrush(yScaleAdorner1);
                ctx.DrawRectangle(yScaleOption1, null, new Rect(new Point(0, 65), yBounds.Size));

                VisualBrush yScaleOption2 = new VisualBrush(yScaleAdorner2);
                ctx.DrawRectangle(yScaleOption2, null, new Rect(new Point(40, 65), yBounds2.Size));
            }

            rtb.Render(dv);

            PngBitmapEncoder png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(rtb));
            using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create))
            {
                png.Save(fs);
            }

            // The same bitmap is returned so the caller can wrap it in the preview's image brush.
            return rtb;
        }


    }//宣言の終わり
}
