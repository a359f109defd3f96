/*
 * Window for arranging registered remotes and repeaters. The tree and two list views are bound to
 * shared data, and drag-and-drop managers attach to them and to the cancel, delete and comm-test
 * panels. Buttons open modal dialogs to add units, after which the tree is rebound. A named mutex
 * is taken on load and released on close, and closing also reopens the watering settings window.
 * When no base dongle is registered, loading or adding a repeater sends the user to registration
 * and the setup wizard instead, and this window closes.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using WaterSpCLRDLL;

#endregion

namespace Sprinkler
{

    /// <summary>
    /// UnitRegist.xaml の相互作用ロジック
    /// </summary>
    public partial class UnitRegist : Window
    {
        /// <summary>
        /// Both collections come from application resources in CreateConnectListResource and are
        /// also handed to the delete and comm-test panel managers, so that call must come before
        /// those managers are built.
        /// </summary>
        private RemoteInfoCollection _myRemoteInfoCollection;
        private RepeaterInfoCollection _myRepeaterInfoCollection;

        /// <summary>
        /// The drag managers are created in Window_Loaded and stay null when loading closes the
        /// window early.
        /// </summary>
        private MyDragAndDropManager_TreeView dragTreeView;
        private MyDragAndDropManager_Panel dragCancelPanel;
        private MyDragAndDropManager_DelPanel dragDeletePanel;
        private MyDragAndDropManager_CommandPanel_ComTestPanel dragComTestPanel;
        private MyDragAndDropManager_ListView dragListView;
        private MyDragAndDropManager_ListView dragListView_Repeater;

        private MyAppData myApp = new MyAppData();

        public UnitRegist()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set on a left press over a panel and cleared on every release, so the drag hint appears
        /// only when a release follows such a press.
        /// </summary>
        private Boolean PanelMouseDownFlag = false;

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Any failure of the Win32 setup is ignored, so the window still opens.
            try
            {
                Win32API wAPI = new Win32API(this);
                wAPI.SourceInitialized();
            }
            catch
            {
            }
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // ウィンドウが閉じられるときも正常に動作するようにする
            base.OnClosing(e);

            // Runs after the base handler, whether or not closing was cancelled.
            Win32API wAPI = new Win32API(this);
            wAPI.Close();
        }

        private Mutex mutex = null;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A zero timeout means this check never blocks. The mutex is named, so a registration
            // window of another copy of the program holds the same one. When it cannot be taken it
            // is closed, the field is nulled and the window closes, so ConnectData_Closed skips the
            // release.
            mutex = new Mutex(false, "Sprinkler_UnitRegist");
            if (!mutex.WaitOne(0, false))
            {
                mutex.Close();
                mutex = null;
                Close();
                return;
            }

            // The one-point lesson is modal, so the rest of the setup waits until it is dismissed.
            if (Sprinkler.Properties.Settings.Default.OnePoint_regist)
            {
                //ワンポイントレッスン
                OnePointHelp onePointHelp = new OnePointHelp(DataTemplateLoader.Keys.regist);
                onePointHelp.ShowDialog();
            }

            // With no base dongle registered, InitParent either hands over to the registration
            // wizard or closes this window; both close it.
            if (myApp.MyParentInfoCollection.Count == 0)
            {
                InitParent();
                return;
            }
            // Binds the tree and lists before the drag managers below take the collections.
            CreateConnectListResource();


            //ドラッグアンドドロップの設定
            dragTreeView = new MyDragAndDropManager_TreeView(this, connectTree);
            dragCancelPanel = new MyDragAndDropManager_Panel(this, cancelConnectPanel);
            dragDeletePanel = new MyDragAndDropManager_DelPanel(this, deleteUnitPanel, _myRemoteInfoCollection, _myRepeaterInfoCollection);
            dragComTestPanel = new MyDragAndDropManager_CommandPanel_ComTestPanel(this, ComTestPanel, _myRemoteInfoCollection, _myRepeaterInfoCollection);
            dragListView = new MyDragAndDropManager_ListView(this, ListViewRemote);
            dragListView_Repeater = new MyDragAndDropManager_ListView(this, ListViewRepeater);

        }

        private void AddRemoteButton_Click(object sender, RoutedEventArgs e)
        {
            AddRemoteWindow();
        }
        private void AddRepeaterButton_Click(object sender, RoutedEventArgs e)
        {
            AddRepeaterWindow();
        }
        private void Panel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PanelMouseDownFlag = true;
        }
        private void Panel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PanelMouseDownFlag) // ボタン上でマウスアップ
            {
                MessageBox.Show("子機または中継機をこの位置にマウスでドラッグしてください。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            PanelMouseDownFlag = false;

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("子機または中継機をこの位置にマウスでドラッグしてください。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// ウィンドウを閉じた時に処理させる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectData_Closed(object sender, EventArgs e)
        {
            //水やり設定windowを閉じる
            MySprinklerUty.KillSettingInitWindow("水やり設定");

            //水やり設定windowを開く
            MySprinklerUty.StartSettingInitWindow();

            // mutex is null when Window_Loaded could not take it, so only a window that owns it
            // releases it; the release happens on the UI thread that acquired it, as a mutex
            // requires.
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        /// <summary>
        /// ヘルプ表示（ハイパーリンク形式で表示）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectData_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens help for the control hosted in wfh.
            if (e.Key == Key.F1)
                MySprinklerUty.MyShowHelp(wfh.Child);
        }

        /// <summary>
        /// 機器登録にあるリソースを生成
        /// </summary>
        public void CreateConnectListResource()
        {
            //＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
            // DB から登録済みのリモート名、中継機名のリストを作成

            AllFileDataBase myAllFileDataBase = AllFileDataBase.GetInstance();

            // The tree is bound directly to the database's connect list.
            ConnectData.connectTree.ItemsSource = myAllFileDataBase.MyConnectList;

            //子機一覧のリストビューのバインド
            //＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
            this._myRemoteInfoCollection = (RemoteInfoCollection)Application.Current.Resources["RemoteInfo001"];
            ConnectData.ListViewRemote.ItemsSource = this._myRemoteInfoCollection;

            //中継機一覧のリストビューのバインド
            //＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

            this._myRepeaterInfoCollection = (RepeaterInfoCollection)Application.Current.Resources["RepeaterInfo001"];
            ConnectData.ListViewRepeater.ItemsSource = this._myRepeaterInfoCollection;
        }

        public void UnitRegist_UpdateLayout()
        {
            AllFileDataBase myAllFileDataBase = AllFileDataBase.GetInstance();
            // Rebinding and refreshing the tree picks up units added by the modal dialogs.
            ConnectData.connectTree.ItemsSource = myAllFileDataBase.MyConnectList;

            this.connectTree.Items.Refresh();
        }

        /// <summary>
        /// ウィンドウ:子機追加ウィンドウを表示
        /// </summary>
        private void AddRemoteWindow()
        {
            NewRemote newRemoteWindow = new NewRemote(1);
            newRemoteWindow.Owner = this;
            newRemoteWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog blocks until the dialog closes, so the refresh below sees whatever it
            // added.
            newRemoteWindow.ShowDialog();

            UnitRegist_UpdateLayout();
        }
        /// <summary>
        /// ウィンドウ:中継機追加ウィンドウを表示
        /// </summary>
        private void AddRepeaterWindow()
        {
            // A repeater can only be added while a parent is registered; otherwise this window
            // hides, the setup wizard opens unless a window with that title already exists, and
            // this window closes.
            if (myApp.MyParentInfoCollection.Count > 0)
            {
                NewRepeater newRepeaterWindow = new NewRepeater();
                newRepeaterWindow.Owner = this;
                newRepeaterWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                newRepeaterWindow.ShowDialog();

                UnitRegist_UpdateLayout();
            }
            else
            {
                this.Visibility = Visibility.Hidden;
                if (false == MySprinklerUty.IsExistWindow("かんたん登録設定"))
                {
                    RegistWizard newWindow = new RegistWizard();
                    newWindow.Show();
                }
                Close();
            }
        }

        private void InitParent()
        {
            // Registration is retried until it succeeds or the user picks Cancel; on success the
            // wizard opens unless a window with that title already exists, and this window closes.
            do
            {
                if (MySprinklerUty.InitParent())
                {
                    this.Visibility = Visibility.Hidden;
                    if (false == MySprinklerUty.IsExistWindow("かんたん登録設定"))
                    {
                        RegistWizard newWindow = new RegistWizard();
                        newWindow.Show();
                    }
                    Close();
                    return;
                }
                else
                {
                    // The window stays hidden while the retry prompt is shown.
                    this.Visibility = Visibility.Hidden;
                }
            } while (MessageBoxResult.Cancel != MessageBox.Show("最初にワイヤレスドングルを親機として登録する必要があります。\nパソコンにワイヤレスドングルを挿してください。\n\n既にワイヤレスドングルをパソコンに接続してある場合は\nワイヤレスドングルを挿し直してください。", "散水レコーダ for Windows", MessageBoxButton.OKCancel, MessageBoxImage.Warning));

            // Reached only on Cancel; the window closes without a parent registered.
            Close();
        }
    }
}
