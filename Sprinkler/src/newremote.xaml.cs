/*
 * Dialog that registers a new remote unit under a typed name. NewRemoteRegist_Click checks the
 * name with the MySprinklerUty helpers, the registration limit and the existing names, then opens
 * a ComStateDlg whose kind depends on the constructor's startFlag and copies back its
 * ThreadResult. Window_Loaded resets LastNewRemote and ThreadResult, overwriting any values set
 * before loading. Cancel clears LastNewRemote only after a successful registration, then closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Interop;
using CommonUty;

namespace Sprinkler {
	public partial class NewRemote : Window {
        MyAppData   myApp = new MyAppData();
		int			_startFlag;

		public NewRemote(int startFlag) {
			this.InitializeComponent();
			_startFlag = startFlag;
		}

		public string LastNewRemote { get; set; }
		public bool ThreadResult { get; set; }

		void Window_Loaded(object sender, RoutedEventArgs e) {
			RemoteDataInfo.RemoteNameCombo.ItemsSource = myApp.MyRemoteInfoCollection;
			LastNewRemote = "";
			ThreadResult = false;
		}
		void NewRemoteRegist_Click(object sender, RoutedEventArgs e) {
			RemoteData	remoteData = new RemoteData();
			remoteData.Name = RemoteNameCombo.Text;
			// Set before any check, so LastNewRemote also keeps names that are then rejected.
			LastNewRemote = remoteData.Name;

			// 同じ名前で左右余白スペースのみの名前は不可能
			if(!MySprinklerUty.IsNameValidate(remoteData.Name)) {
				return ;
			}
			if(!MySprinklerUty.IsNameMaxLength(remoteData.Name)) {
				return ;
			}
            if (myApp.MyRemoteInfoCollection.IsOverMaxRegistCount()) {
				MessageBox.Show( "登録数の最大を超えたため、これ以上、登録はできません。",
							"散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning );
				return;
			}
			// 子機リストで同じ名前が見つからなかったときは受信機にも登録できるか調べる
            if (myApp.MyRemoteInfoCollection.IsExistRemote(remoteData.Name) == -1) {
                if (!MySprinklerUty.IsSystemCanUseName(remoteData.Name)) {
                    MessageBox.Show("指定された名前はシステムで使用されています。\n別の名前を付けてください。",
                                "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else {
				// 同じ名前があったとき
                MessageBox.Show("指定された子機は既に登録されています。",
							"散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning );
				return ;
			}
			
			// 0 selects RegistRemoteID; any other value selects RegistRemoteWindowID.
			if( _startFlag == 0 ) {
				ComStateDlg	comStateDlg = new ComStateDlg( this, remoteData.Name, null, ComStateDlg.ComKindFunc.RegistRemoteID );
				comStateDlg.ShowDialog();
				ThreadResult = comStateDlg.ThreadResult;
			}
			else {
				// 子機登録、窓番号登録、同期時刻登録
				ComStateDlg	comStateDlg = new ComStateDlg( this, remoteData.Name, null, ComStateDlg.ComKindFunc.RegistRemoteWindowID );
				comStateDlg.ShowDialog();
				ThreadResult = comStateDlg.ThreadResult;
			}
		}
		void CancelRegist_Click(object sender, RoutedEventArgs e) {
			if( ThreadResult ) {
				LastNewRemote = "";
			}
			Close();
		}
		void RemoteHelp_Click(object sender, RoutedEventArgs e) {
			// Opens the remote-registration help page through the hosted control in wfh.
			MySprinklerUty.MyShowHelp(wfh.Child, "/html/020_operation_list/010_regist/010_regist_remote.html");
		}
	}
}
