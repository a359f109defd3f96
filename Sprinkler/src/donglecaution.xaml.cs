/*
 * Dialog shown for a dongle that is already registered, offering to reuse the registration or to
 * register anew. The radio handlers set checkNo to 0 for the first choice and 1 for the second,
 * and checkNo stays 0 if neither fires. OK closes the window so the caller can read checkNo
 * afterwards, and the cancel handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler {
	// ********************************************************************************
	// セキュリティーキーの使用状態確認用
	// ********************************************************************************
	public partial class DongleCaution : Window {
		public int	checkNo;
		public DongleCaution() {
			this.InitializeComponent();
			radioButton1.Content = "同じ登録情報を使用する\n" +
								"- おんどとり easeと同じドングルで通信する場合は、こちらを選択してください。\n" +
								"- 別のPCで設定した散水レコーダの登録情報を使う場合は、登録情報をこのPCに\n  コピーしてください。";
			radioButton2.Content = "新規に登録する\n- ワイアレスドングルを初期化します。";
			textBox1.Text = "このワイアレスドングルは、既に登録されています。";
		}

		void Check1(object sender, RoutedEventArgs e) {
			checkNo = 0;
		}
		void Check2(object sender, RoutedEventArgs e) {
			checkNo = 1;
		}
		void DongleCautionOK_Click(object sender, RoutedEventArgs e) {
			Close();
		}
		void DongleCautionCancel_Click(object sender, RoutedEventArgs e) {	// メニューからは呼ばれない
		}
	}
}
