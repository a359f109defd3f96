/*
 * Lays out the bound list as a paged fixed document in a viewer and prints all of its pages or a
 * chosen range. MyCreateDocument picks the row type from the exact type of DataContext and splits
 * the rows into pages of a fixed size. Each page gets a print control holding a sub-collection
 * plus a page-number label, and the finished document goes to the viewer. The print handler gets a
 * printer and a page range through ShowPrintDialog, which stores the range in a field that the
 * handler reads next.
 */
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Sprinkler
{
    /// <summary>
    /// DataListCntPrint.xaml の相互作用ロジック
    /// </summary>
    public partial class DataListCntPrint : UserControl
    {
        /// <summary>
        /// MyCreateDocument sets this before it builds any page, and MakeOnePrintList reads it to
        /// choose the print control and the slicing method.
        /// </summary>
        private enum TypeFlag : int { List = 0, ListSpr = 1, ListMarge = 2 };
        private TypeFlag _tFlag;
        private double _listH;
        /// <summary>
        /// Page range from the last accepted print dialog; the print handler reads it right after
        /// ShowPrintDialog returns a queue.
        /// </summary>
        private PageRange _range;
        /// <summary>
        /// Rows per printed page; every page except the last is full.
        /// </summary>
        private int _prBlockCount = 44;

        public DataListCntPrint()
        {
            // In a designer the constructor returns before InitializeComponent, so the control's
            // XAML content is not loaded there.
            MyAppData myApp = new MyAppData();
            if (myApp.IsInDesignMode())
            {
                return;
            }

            InitializeComponent();
        }

        public void SetListH(double listH)
        {
            _listH = listH;
        }

        /// <summary>
        /// FixedDocumentを生成する
        /// </summary>
        public void MyCreateDocument()
        {

            // With no DataContext nothing is built.
            if (this.DataContext == null)
            {
                return;
            }

            int cnt;

            // The comparison is on the exact type, so any DataContext that is neither of the first
            // two types falls to the merged branch and must then be a
            // DataListMargeObjectCollection for that cast to succeed.
            if (this.DataContext.GetType() == typeof(DataListObjectCollection))
            {
                _tFlag = TypeFlag.List;
                cnt = ((DataListObjectCollection)this.DataContext).Count;
            }
            else if (this.DataContext.GetType() == typeof(DataListObjectSprinklerCollection))
            {
                _tFlag = TypeFlag.ListSpr;
                cnt = ((DataListObjectSprinklerCollection)this.DataContext).Count;
            }
            else
            {
                _tFlag = TypeFlag.ListMarge;
                cnt = ((DataListMargeObjectCollection)this.DataContext).Count;
            }
   
            // An empty list builds no document, so documentViewer1.Document is left as it was.
            if (cnt > 0)
            {
                FixedDocument fixdoc = new FixedDocument();
                // The page count is rows divided by 44, rounded up. 100 rows give 100 / 44 = 2
                // with remainder 12, so 3 pages, and the last page gets 100 - 2 * 44 = 12 rows.
                // Exactly 44 rows takes the single-page branch.
                if (cnt > _prBlockCount)
                {
                    int i;
                    int dataCount = cnt;
                    cnt /= _prBlockCount;
                    if ((dataCount % _prBlockCount) != 0)
                    {
                        cnt++;
                    }

                    for (i = 0; i < cnt; i++)
                    {
                        if (i != (cnt - 1))
                        {
                            MakeOnePrintList(ref fixdoc, i, _prBlockCount);
                        }
                        else
                        {
                            MakeOnePrintList(ref fixdoc, i, (dataCount - (i * _prBlockCount)));
                        }
                    }
                }
                else
                {
                    MakeOnePrintList(ref fixdoc, 0, cnt);
                }
 
                // The print handler later casts the viewer's document back to
                // FixedDocumentSequence, so this wrapping is required.
                documentViewer1.Document = CreatePopulatedFixedDocumentSequence(fixdoc);
            }
        }

        /// <summary>
        /// Wraps the single FixedDocument in a sequence through one DocumentReference.
        /// </summary>
        private FixedDocumentSequence CreatePopulatedFixedDocumentSequence(FixedDocument fixdoc)
        {
            FixedDocumentSequence fixdocseq = new FixedDocumentSequence();
 
            // Add first page of document

            DocumentReference doc1 = new DocumentReference();

            doc1.SetDocument(fixdoc);

            fixdocseq.References.Add(doc1);

            return fixdocseq;
        }

        /// <summary>
        /// Appends one page: a FixedPage inside a PageContent is added to the document. The page
        /// then gets the print control for the current row type, bound to range rows starting at
        /// pageNum * 44, and a page-number label counted from 1.
        /// </summary>
        private void MakeOnePrintList(ref FixedDocument fixedoc, int pageNum, int range)
        {
            FixedPage fp = new FixedPage();
            PageContent pc = new PageContent();
            ((System.Windows.Markup.IAddChild)pc).AddChild(fp);
            fixedoc.Pages.Add(pc);

            if (_tFlag == TypeFlag.List)
            {
                PrintOneList prOneList = new PrintOneList();
                SetPrintListSize(prOneList);
                prOneList.DataContext = GetOnePageInfo_List((pageNum * _prBlockCount), range);
                fp.Children.Add(prOneList);
                fp.Children.Add(WritePage((pageNum + 1)));
            }
            else if (_tFlag == TypeFlag.ListSpr)
            {
                PrintOneListSpr prOneList = new PrintOneListSpr();
                SetPrintListSize(prOneList);
                prOneList.DataContext = GetOnePageInfo_ListSpr((pageNum * _prBlockCount), range);
                fp.Children.Add(prOneList);
                fp.Children.Add(WritePage((pageNum + 1)));
            }
            else
            {
                PrintOneListMarge prOneList = new PrintOneListMarge();
                SetPrintListSize(prOneList);
                prOneList.DataContext = GetOnePageInfo_ListMarge((pageNum * _prBlockCount), range);
                fp.Children.Add(prOneList);
                fp.Children.Add(WritePage((pageNum + 1)));
            }
        
        }

        /// <summary>
        /// Copies rows startPos through startPos + range - 1 of the bound list into a new
        /// collection for one page. The caller's page arithmetic keeps that span inside the list;
        /// for the third page of 100 rows it is indices 88 to 99.
        /// </summary>
        private DataListObjectCollection GetOnePageInfo_List(int startPos, int range)
        {
            DataListObjectCollection dlCollect = new DataListObjectCollection();

            for (int i = startPos; i < (startPos + range); i++)
            {
                dlCollect.Add(((DataListObjectCollection)this.DataContext)[i]);
            }
            return dlCollect;
        }

        private DataListObjectSprinklerCollection GetOnePageInfo_ListSpr(int startPos, int range)
        {
            DataListObjectSprinklerCollection dlCollect = new DataListObjectSprinklerCollection();

            for (int i = startPos; i < (startPos + range); i++)
            {
                dlCollect.Add(((DataListObjectSprinklerCollection)this.DataContext)[i]);
            }
            return dlCollect;
        }

        private DataListMargeObjectCollection GetOnePageInfo_ListMarge(int startPos, int range)
        {
            DataListMargeObjectCollection dlCollect = new DataListMargeObjectCollection();

            for (int i = startPos; i < (startPos + range); i++)
            {
                dlCollect.Add(((DataListMargeObjectCollection)this.DataContext)[i]);
            }
            return dlCollect;
        }

    
        // レイアウトサイズを設定
        private void SetPrintListSize(PrintOneList prOneList)
        {
            // Each list control is 696 by 936 with a 50 margin on every side, so it fills 796 by
            // 1036 on the page; the other two overloads apply the same sizes.
            Thickness margin = new Thickness();
            margin.Top = 50;
            margin.Left = 50;
            margin.Bottom = 50;
            margin.Right = 50;
            prOneList.Width = 696;
            prOneList.Height = 936;
            prOneList.Margin = margin;
        }

        private void SetPrintListSize(PrintOneListSpr prOneList)
        {
            Thickness margin = new Thickness();
            margin.Top = 50;
            margin.Left = 50;
            margin.Bottom = 50;
            margin.Right = 50;
            prOneList.Width = 696;
            prOneList.Height = 936;
            prOneList.Margin = margin;
        }

        private void SetPrintListSize(PrintOneListMarge prOneList)
        {
            Thickness margin = new Thickness();
            margin.Top = 50;
            margin.Left = 50;
            margin.Bottom = 50;
            margin.Right = 50;
            prOneList.Width = 696;
            prOneList.Height = 936;
            prOneList.Margin = margin;
        }


        /// <summary>
        /// ページを書き出す
        /// </summary>
        /// <param name="pageCount">ページ数</param>
        /// <returns>UIElement</returns>
        private UIElement WritePage(int pageCount)
        {
            Label label1 = new Label();
            // Page 3 reads "- 3 -".
            label1.Content = "- " + pageCount.ToString() + " -";
            // At 716, 1006 the label sits near the lower-right corner of the 796 by 1036 area that
            // the list uses.
            FixedPage.SetLeft(label1, 716.0);
            FixedPage.SetTop(label1, 1006.0);
            return label1;

        }


        /// <summary>
        /// ページ設定用ダイアログを表示
        /// </summary>
        /// <returns>プリンタキューを返します。</returns>
        public System.Printing.PrintQueue ShowPrintDialog()
        {
            PrintDialog editprint = new PrintDialog();
            editprint.UserPageRangeEnabled = true;
            // A range is kept within the document's pages. An empty list has no document.
            if (documentViewer1.Document != null)
            {
                editprint.MinPage = 1;
                editprint.MaxPage = (uint)documentViewer1.Document.DocumentPaginator.PageCount;
            }

            // Only an accepted dialog updates _range and returns a queue; a cancelled dialog
            // returns null, and the handler then stops.
            if (editprint.ShowDialog() == true)
            {
                _range = editprint.PageRange;
                return editprint.PrintQueue;
            }
            return null;
        }

        /// <summary>
        /// 複数ページを部数分出力する
        /// </summary>
        private void DocumentViewer_PrintDocument(object sender, RoutedEventArgs e)
        {

            System.Printing.PrintQueue docPrinter = ShowPrintDialog();
            if (docPrinter == null)
            {
                return;
            }

            // Any exception during printing ends it with a message.
            try
            {
                //部数指定を使う場合
                XpsDocumentWriter docwriter = System.Printing.PrintQueue.CreateXpsDocumentWriter(docPrinter);

                // The sender is the viewer, whose document MyCreateDocument set to a
                // FixedDocumentSequence.
                FixedDocumentSequence fixdocseq = ((DocumentViewer)sender).Document as FixedDocumentSequence;


                // A range with a zero bound, or with its end before its start, prints the whole
                // document in one Write call.
                if (_range.PageFrom == 0 || _range.PageTo == 0 || _range.PageTo < _range.PageFrom)
                {
                    //全てのページ
                    docwriter.Write(fixdocseq);
                }
                else
                {
                    // Selected pages are written one at a time inside a single batch between
                    // BeginBatchWrite and EndBatchWrite.
                    VisualsToXpsDocument visualDoc = (VisualsToXpsDocument)docwriter.CreateVisualsCollator();

                    visualDoc.BeginBatchWrite();
                    if (_range.PageFrom == _range.PageTo)
                    {
                        ContainerVisual perPage = new ContainerVisual();
                        // Dialog pages count from 1 and the paginator counts from 0, hence the
                        // minus one; each page's visual goes into its own ContainerVisual before
                        // it is written.
                        DocumentPage originalPage = fixdocseq.DocumentPaginator.GetPage(_range.PageFrom - 1);
                        perPage.Children.Add(originalPage.Visual);
                        visualDoc.Write(perPage);
                    }
                    else
                    {
                        // Example: pages 2 to 4 fetch paginator indices 1, 2 and 3.
                        for (int i = _range.PageFrom; i <= _range.PageTo; i++)
                        {
                            ContainerVisual perPage = new ContainerVisual();
                            DocumentPage originalPage = fixdocseq.DocumentPaginator.GetPage(i - 1);
                            perPage.Children.Add(originalPage.Visual);
                            visualDoc.Write(perPage);
                        }
                    }
                    visualDoc.EndBatchWrite();
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message, Define.appName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
