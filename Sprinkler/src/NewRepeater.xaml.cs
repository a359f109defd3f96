/*
 * Registers a new repeater by name. The combo box lists the repeaters in MyRepeaterInfoCollection,
 * and the OK handler checks the typed name in order (validity, length, registration limit,
 * duplicate, reserved system name) before opening a ComStateDlg modally with a one-item list. The
 * constructor arguments supply the remote name and choose the communication kind passed to that
 * dialog.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sprinkler
{
	/// <summary>
	/// NewRepeater.xaml の相互作用ロジック
	/// </summary>
	public partial class NewRepeater : Window
	{
        private string _remoteName = "";
        /// <summary>
        /// Zero selects RegistRepeaterID and any other value selects RegistRepeaterWindowID; the
        /// parameterless constructor leaves it at 0 and the remote name empty.
        /// </summary>
        private int _startFlag;

        public NewRepeater()
		{
            this.InitializeComponent();
		}
        public NewRepeater(string remoteName, int startFlag)
        {
            this.InitializeComponent();
            this._remoteName = remoteName;
            this._startFlag = startFlag;
        }

        /// <summary>
        /// 最後に中継機登録処理を行った時の名前
        /// </summary>
        public string LastNewRepeaterName { get; set; }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //中継機の一覧取得
            MyAppData myAppData = new MyAppData();
            // Binding the collection lets the user pick an existing name or type a new one, and
            // the OK handler reads Text, so both end up checked the same way.
            this.RepeaterNameCombo.ItemsSource = myAppData.MyRepeaterInfoCollection;

        }

        /// <summary>
        /// OK click
        /// </summary>
        private void NewRepeaterRegist_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MyAppData myAppData = new MyAppData();
            //コンボボックスに入力された名前をチェックして、利用可能だったら保存処理を行う。
            RepeaterData nRData = new RepeaterData();
            nRData.Name = RepeaterNameCombo.Text;
            if (!MySprinklerUty.IsNameValidate(nRData.Name))
            {	//空チェック
                return;
            }
            if (!MySprinklerUty.IsNameMaxLength(nRData.Name))
            {	//文字列制限
                return;
            }

            // This runs before the name lookup, so when the limit is reached even an already
            // registered name is turned away here without a message from this method.
            if (myAppData.MyRepeaterInfoCollection.IsOverMaxRegistCount() == true)
            {
                //中継機の登録の最大数チェック
                return;
            }

            List<RepeaterData> upDateRepeaterList = new List<RepeaterData>();
            upDateRepeaterList.Add(nRData);

            // Set before the duplicate and reserved-name checks, so it also keeps a name that is
            // rejected just below.
            this.LastNewRepeaterName = nRData.Name;

            // -1 means no repeater has this name; only such a name goes on to the reserved-name
            // check.
            if (myAppData.MyRepeaterInfoCollection.IsExistRepeater(nRData.Name) == -1)
            {
                //入力された名前が予約語じゃないことを確認して、予約されていたら、注意メッセージを出す。
                if (MySprinklerUty.IsSystemCanUseName(nRData.Name) == false)
                {
                    MessageBox.Show("指定された名前はシステムで使用されています。\n別の名前を付けてください。",
                                                            "散水レコーダ for Windows", System.Windows.MessageBoxButton.OK,
                                                            MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                //登録済の中継機は登録できないとメッセージを出す。
                MessageBox.Show("指定された中継機は既に登録されています。", "散水レコーダ for Windows",
                                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }


            ComStateDlg comStartLoadDlg = null;
            if (this._startFlag == 0)
            {
                comStartLoadDlg = new ComStateDlg(this, this._remoteName, upDateRepeaterList, 
                                                    ComStateDlg.ComKindFunc.RegistRepeaterID);
            }
            else
            {
                comStartLoadDlg = new ComStateDlg(this, this._remoteName, upDateRepeaterList, 
                                                    ComStateDlg.ComKindFunc.RegistRepeaterWindowID);
            }

            // The dialog is modal, so this handler waits for it, and this window stays open
            // afterward.
            comStartLoadDlg.ShowDialog();

        }

        /// <summary>
        /// Cancel click
        /// </summary>
        private void CancelRegist_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void RepeaterHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help page is shown with the hosted control wfh.Child passed as its owner.
            MySprinklerUty.MyShowHelp(wfh.Child, "/html/020_operation_list/010_regist/030_regist_repeater.html");
        }
    }
}
