/*
 * Static helpers for the application's UI. Checks on names, paths, input times, battery level and
 * download age show a MessageBox themselves and return a flag. Time values are converted between
 * the WaterSp internal time and display strings through CommonUtyClass. The parent unit is
 * initialised from the first registered unit or repeater. Click handlers validate a unit name and
 * then open the communication, settings or graph windows for it. Shared state is read through a
 * fresh MyAppData, the AllFileDataBase or RemoteGroupInfo singletons, or Settings.Default rather
 * than through parameters. Other processes are found, killed or started by their main-window
 * title.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Reflection;
using WaterSpCLRDLL;
using CommonUty;
using Sprinkler.Properties;
using System.Windows.Interop;
using System.Diagnostics;
using System.Windows.Threading;
using WPF.MyControls.Utilities;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using Control = System.Windows.Forms.Control;



namespace Sprinkler
{
    /// <summary>アプリケーション固有のユーティリティクラス</summary>
    public static class MySprinklerUty
    {

        /// <summary>吸い上げから一定期間が経過したかどうかをチェックする</summary>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <returns>true:一定期間が経過していない false:一定期間が経過している</returns>
        public static bool IsDownloadIntervalCheck(Window owner)
        {
            TimeSpan diff;
            string message;

            // If the saved download time is later than now, the method returns true at once with
            // no message.
            if (Settings.Default.LastDownloadTime.CompareTo(DateTime.Now) > 0)
                return true;

            // The elapsed time is compared with DownloadInterval days at 86400 s per day, and an
            // interval of 0 turns the check off. For example, interval 7 with the last download 8
            // days ago gives 691200 s ≥ 604800, so the message says 8 days and the method returns
            // false.
            diff = DateTime.Now.Subtract(Settings.Default.LastDownloadTime);
            if (diff.TotalSeconds >= (Settings.Default.DownloadInterval * 86400) &&
                 (Settings.Default.DownloadInterval != 0))
            {
                message = string.Format("前回データを吸い上げてから{0:d}日間、経過しています。\n\n" +
                    "散水レコーダに保存できるデータは最大10日分です。\n10日間より前のデータを保存したい場合は必ずデータを吸い上げてください。", diff.Days);
                MessageBox.Show(owner,message, Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            return true;

        }


        /// <summary>時刻フォーマットに変換して返す</summary>
        /// <param name="value">WaterSp内部時刻</param>
        /// <returns>文字列 例.　2013/1/12 11:12:26</returns>
        public static string RetDateTimeString(double value)
        {
            CommonUtyClass commonUty = new CommonUtyClass();
            DateTime dateTime;
            // Convert.ToUInt32 rounds to the nearest whole number, with ties going to the even
            // number. It throws OverflowException for negative values or values above
            // uint.MaxValue.
            uint time = Convert.ToUInt32(value);

            dateTime = commonUty.ChgTimeSRToDateTime(time);
            // The output follows the current culture's short date and long time patterns.
            return dateTime.ToShortDateString() + " " + dateTime.ToLongTimeString();
        }
        /// <summary>時刻フォーマットからWaterSp内部時刻に変換して返す</summary>
        /// <param name="value">文字列 例.　2013/01/12 21:12:26</param>
        /// <returns>WaterSp内部時刻</returns>
        public static double RetStringToDateTime(string value)
        {
            CommonUtyClass commonUty = new CommonUtyClass();
            DateTime dateTime;

            // Parsing uses the current culture and throws FormatException on text it cannot read.
            dateTime = System.DateTime.Parse(value);
            return commonUty.ChgDateTimeToSR_Local(dateTime);

        }

        /// <summary>データベースが保存されているディレクトリか</summary>
        /// <param name="filename">ファイルのフルパス</param>
        /// <returns>ディレクトリの場合はtrue</returns>
        public static bool IsMySystemDataBaseDirectory(string filename)
        {
            // The folders are taken relative to the directory of the running executable.
            string exeFullName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            string checkDir = exeFullName + "\\xmldata~system";

            // The system folder is tested first and the backup folder second. The warning is shown
            // once, whichever folder matches.
            bool status = IsMySystemDataBaseDirectoryImp(filename, checkDir);

            if (!status)
            {
                checkDir = exeFullName + "\\xmlbackupdata";
                status = IsMySystemDataBaseDirectoryImp(filename, checkDir);

            }
            if (status == true)
            {
                MessageBox.Show("このフォルダには保存できません。\n\n" +
                          "このフォルダはシステムがデータベース用に使用するフォルダです。\n" +
                          "もう一度、別のフォルダに保存してください。", Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Stop);
            }

            return status;
        }

        private static bool IsMySystemDataBaseDirectoryImp(string filename, string dirPath)
        {
            // The walk starts at the file's own folder and moves up one parent at a time. For
            // example, for …\xmlbackupdata\a\b.csv it tries …\xmlbackupdata\a and then
            // …\xmlbackupdata, which matches.
            string backWorkString = Directory.GetParent(filename).ToString() ;
            bool status = false;

            while (backWorkString != "")
            {

                // Both sides are lower-cased, so the comparison ignores case. It is still an exact
                // string match, so different path spellings do not match.
                backWorkString = backWorkString.ToLower();
                dirPath = dirPath.ToLower();

                if (backWorkString == dirPath)
                {
                    status = true;
                    break;
                }

                // GetParent returns null at the root, which ends the walk with status false.
                if (Directory.GetParent(backWorkString) == null) break;
                backWorkString = Directory.GetParent(backWorkString).ToString();
            }

            return status;
        }

        /// <summary>子機名/中継機名が正しいかをチェック</summary>
        /// <param name="name">子機名/中継機名</param>
        /// <returns>true:正しい false:不正ファイル名</returns>
        public static bool IsNameValidate(string name)
        {
            bool validName = true;

            // The empty string is rejected. Any other name fails as soon as it contains one of the
            // nine characters below, which Windows does not allow in file names.
            if (name != "")
            {
                foreach (char wck in name)
                {
                    switch (wck)
                    {
                        case '\\':
                        case '/':
                        case ':':
                        case '*':
                        case '?':
                        case '\"':
                        case '<':
                        case '>':
                        case '|':
                            validName = false;
                            break;
                    }
                    if (!validName) break;
                }
            }
            else
                validName = false;

            if (!validName)
            {
                // The warning is shown before returning false, so callers only need to check the
                // result.
                MessageBox.Show("子機名または中継機名には空白または次の文字は使えません。\n\t \\ / : * ? \" < > |", Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return validName;
            }
            return validName;

        }

        /// <summary>登録名、インストールフォルダのパス名が、正しいかどうかを調べる</summary>
        /// <param name="filename">登録名、インストールフォルダのパス名</param>
        /// <returns>true:正しい false:パス名が長すぎる</returns>
        public static bool IsNameMaxLength(string filename)
        {
            bool isValid = true;
            Define def = new Define();

            // The name is measured as part of the full path under XmlPath. A total length equal to
            // MAX_PATH is already rejected.
            filename = def.XmlPath + filename;

            // ディレクトリパスがMAX_PATH(256)を超えている場合
            if (filename.Length >= Define.MAX_PATH)
            {
                MessageBox.Show("登録名またはアプリケーションのインストールフォルダの\nパス名が長すぎます。\n\n登録名を短く変更してください。", Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Stop);
                isValid = false;
            }
            return isValid;
        }


        /// <summary>なにかしらの子機または中継機が登録されていたらtrueを返す</summary>
        /// <returns>true:なにかしらの子機がいる  false:登録されていない</returns>
        public static bool IsExistAnyRemote()
        {
            MyAppData appData = new MyAppData();

            // Only the unit collection is checked; repeaters are checked by IsExistAnyRepeater.
            if (appData.MyRemoteInfoCollection == null || appData.MyRemoteInfoCollection.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>中継機が登録されていたらtrueを返す</summary>
        /// <returns>true:中継機がいる  false:中継機が登録されていない</returns>
        public static bool IsExistAnyRepeater()
        {
            MyAppData appData = new MyAppData();

            if (appData.MyRepeaterInfoCollection == null || appData.MyRepeaterInfoCollection.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>吸い上げた時刻と残りログ時刻を比較する</summary>
        /// <param name="time">WaterSp内部時刻</param>
        /// <returns>true:59日経過していない  false: 59日無交信</returns>
        public static bool IsReset(uint time)
        {
            uint resetTime;
            CommonUtyClass commonUty = new CommonUtyClass();

            // 5097600 is 59 × 86400, matching the 59-day span in the summary. The addition is
            // unchecked, so a time near uint.MaxValue wraps to a small value and the method
            // returns false.
            resetTime = time + 5097600u;

            if (resetTime < commonUty.ChgDateTimeToSR(DateTime.Now))
            {
                return false; // リセットされている
            }
            return true;
        }

        /// <summary>電池の残量チェック</summary>
        /// <param name="batData">電池残量のパーセント 0% 〜 100%</param>
        /// <returns>true:電池残量に問題なし false:電池残量が少ない、または交換が必要</returns>
        public static bool CheckBattery(byte batData)
        {
            bool status = false;
            string strBat = "";
            // 電池の容量が少なくなっていたら
            if (Define.BAT_CHANGE_LIMIT < batData && batData <= Define.BAT_WARNING_LIMIT)
            {
                strBat = "電池残量が少なくなっています。";

            }
            else if (batData <= Define.BAT_CHANGE_LIMIT)
            {
                strBat = "電池を交換してください。\n\n" +
               "電池を交換する場合は記録データと時刻がリセットされます。\n" +
               "交換する前に記録データを吸い上げてください。";
            }
            else
            {
                status = true;
            }
            if (!status)
            {
                MessageBox.Show(strBat, Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return status;
        }


        /// <summary>ヘルプを開く 指定したキーワードを表示する</summary>
        /// <param name="child">子ウィンドウのオブジェクト</param>
        /// <param name="htmStr">ヘルプキーワード</param>
        public static void MyShowHelp(Control child, string htmStr)
        {
            Define def = new  Define();

            // HelpPath must be an absolute URI, or the Uri constructor throws UriFormatException.
            // LocalPath turns a file URI into a file-system path for Help.ShowHelp.
            Help.ShowHelp(child, new Uri(def.HelpPath, UriKind.Absolute).LocalPath, HelpNavigator.Topic, htmStr);
        }

        /// <summary>ヘルプを開く</summary>
        /// <param name="child">子ウィンドウのオブジェクト</param>
        public static void MyShowHelp(Control child)
        {
            Define def = new Define ();
            // Opens the help file at its index topic.
            Help.ShowHelp(child, new Uri(def.HelpPath, UriKind.Absolute).LocalPath, HelpNavigator.Topic, "/html/index.html");
        }



        /// <summary>吸い上げた散水判定時刻が上限を超えているかチェック</summary>
        /// <param name="jgData">散水判定時刻</param>
        /// <returns>true:超えている false:超えていない</returns>
        public static bool IsOverSprJudgeTimeLimit(double jgData)
        {
            // The comparison is strict, so a value equal to RHMaxData is not over the limit.
            if (jgData > Define.RHMaxData)
            {
                return true;
            }
            return false;
        }

        /// <summary>散水レコーダ子機ユーザが入力した時間が異常値かをチェック</summary>
        /// <param name="min">0-23</param>
        /// <param name="sec">0-59</param>
        /// <returns>true:異常値 false:正常値</returns>
        public static bool IsErrorInputTime(int min, int sec)
        {
            // Only upper limits are checked, so negative values are treated as valid.
            if (min > 23 || sec > 59)
            {
                return true;
            }

            return false;
        }

        /// <summary>指定された名前が子機/中継機にふさわしくないかをチェック</summary>
        /// <param name="name">入力された子機/中継機の名前</param>
        /// <returns>true:名前に使用可  false:名前に使用できない「子機」「親機」</returns>
        public static bool IsSystemCanUseName(string name)
        {
            // システムが使用している名前だったらダメ
            if (name == "親機" || name == "子機")
            {
                return false;
            }
            // システムで使われている名前ではない
            return true;
        }


        /// <summary>親機を初期化
        /// 登録された子機/中継機の先頭のデータを使用する
        /// 子機/中継機が登録されていない時は仮づくりの値を使用する
        /// </summary>
        /// <returns>true:初期化成功  false:初期化失敗</returns>
        public static bool InitParent()
        {
            bool result;
            bool isInitRemoteHdl = false;

            MyAppData appData = new MyAppData();
            DataInfo parentInfo = new DataInfo();

            // 子機が登録されている
            if (IsExistAnyRemote())
            {
                // The first registered unit's four identifiers are copied; if there is none, the
                // first repeater's are copied.
                parentInfo.SerialID = appData.MyRemoteInfoCollection[0].Data.SerialID;
                parentInfo.GroupID = appData.MyRemoteInfoCollection[0].Data.GroupID;
                parentInfo.AddrID = appData.MyRemoteInfoCollection[0].Data.AddrID;
                parentInfo.ChannelID = appData.MyRemoteInfoCollection[0].Data.ChannelID;

                isInitRemoteHdl = true;
            }
            // 中継機が登録されてる
            else if (IsExistAnyRepeater())
            {
                parentInfo.SerialID = appData.MyRepeaterInfoCollection[0].Data.SerialID;
                parentInfo.GroupID = appData.MyRepeaterInfoCollection[0].Data.GroupID;
                parentInfo.AddrID = appData.MyRepeaterInfoCollection[0].Data.AddrID;
                parentInfo.ChannelID = appData.MyRepeaterInfoCollection[0].Data.ChannelID;

                isInitRemoteHdl = true;
            }
            // This runs after the copy, so the parent always gets AddrID 1 and never the source
            // unit's address. Add_Remote starts its routes at this same address.
            parentInfo.AddrID = 1;
            // With no unit or repeater registered, the parameterless Add_Parent is used and
            // parentInfo is not passed.
            if (!isInitRemoteHdl)
            {
                result = appData.MyParentInfoCollection.Add_Parent();
            }
            else
            {
                result = appData.MyParentInfoCollection.Add_Parent(parentInfo);
            }

            return result;
        }

        /// <summary>秒数から10分単位に切り捨てたタイマ値を作成する</summary>
        /// <param name="tm">秒数</param>
        /// <returns>作成したTimeSpan型</returns>
        public static TimeSpan Make10minTimeSpan(double tm)
        {

            // Above one unit, tm is floored to a whole multiple of Define.TM_10MINUTES seconds and
            // scaled by 10^7, since a TimeSpan tick is 100 ns. A value equal to the unit takes the
            // else branch.
            if (tm > Define.TM_10MINUTES)
            {
                /* 終了時刻 */
                long wckDate = (long)(tm / Define.TM_10MINUTES) * Define.TM_10MINUTES;
                // A TimeSpan tick is 100 ns, so seconds × 10^7 gives ticks. For example, tm = 2.7
                // units becomes 2 whole units of seconds.
                wckDate = (long)(wckDate * Math.Pow(10, 7));
                return new TimeSpan(wckDate);

            }
            else
            {
                // At or below one unit, tm is only truncated to whole seconds and is not rounded
                // to the unit.
                return new TimeSpan(0, 0, ((int)(tm)));

            }

        }

        /// <summary>リストボックスに表示するフォーマットで返却</summary>
        /// <param name="remoteName">子機名</param>
        /// <param name="mes">表示メッセージ</param>
        /// <returns>&lt; 子機名 &gt;
        ///            表示メッセージ</returns>
        public static string DispRemoteName(string remoteName, string mes)
        {
            // For example, ("A", "ok") returns "< A >", a newline, then "  ok".
            return "< " + remoteName + " >\n" + "  " + mes;
        }

        /// <summary>情報スキャン処理を開始する前の前処理</summary>
        /// <param name="remoteName">呼び出し子機名</param>
        /// <param name="owner">オーナーウィンドウ</param>
        public static void DownloadPanel_Click(string remoteName, Window owner)
        {
            // An empty name means no unit is selected, and nothing is opened.
            if (remoteName == "")
                return;

            RemoteTimeData rmTmData = new RemoteTimeData();
            rmTmData.Name = remoteName;

            // The download runs in a modal dialog, so this call returns only after the dialog
            // closes.
            ComStateDlg comStateDlg = new ComStateDlg(rmTmData, owner, ComStateDlg.ComKindFunc.DownloadID);
            comStateDlg.ShowDialog();

        }


        /// <summary>散水レコーダ子機の設定書き込み処理を開始する</summary>
        public static void SendCom_Click(RemoteTimeData remoteTimeData, Window owner)
        {
            AllFileDataBase myFileDataBase = AllFileDataBase.GetInstance();

            // Returns silently if there is no downloaded data at all, or if no unit name is set.
            if (!myFileDataBase.IsExistDownloadData()) return;
            if (remoteTimeData.Name == "") return;

            SetSprinklerSettingWindow setting = new SetSprinklerSettingWindow(remoteTimeData);
            // A null dialog result counts as confirmed. Only an explicit false cancels the write.
            if (setting.ShowDialog() ?? true)
            {
                // 設定書き込みダイアログ呼び出し
                ComStateDlg comStateDlg = new ComStateDlg(remoteTimeData, owner, ComStateDlg.ComKindFunc.SetSprID);
                comStateDlg.ShowDialog();

            }
        }



        /// <summary>散水レコーダ子機の止水処理を開始する前の前処理</summary>
        /// <param name="remoteName">呼び出し子機名</param>
        public static void Sprinkler_ClickImp(string remoteName)
        {
            if (remoteName == "")
                return;

            SetSprinkerStopTimeWindows sprIni = new SetSprinkerStopTimeWindows(remoteName);
            RemoteTimeData rmTmData = new RemoteTimeData();
            rmTmData.Name = remoteName;

            // Same null-as-confirmed rule. The communication dialog is opened modeless, without an
            // owner, and carries the stop time chosen in the window.
            if (sprIni.ShowDialog() ?? true)
            {
                ComStateDlg comStateDlg = new ComStateDlg(rmTmData, sprIni._sprTime);
                comStateDlg.Show();

            }
        }



        public static void GraphPanel_ClickImp(string remoteName, Window owner)
        {
            if (remoteName == "")
                return;

            AllFileDataBase af = AllFileDataBase.GetInstance();
            OnePointHelp onePointHelp;

            // The graph opens only when the unit's first download-data entry names a file.
            if (af.GetOneRemoteDownloadDataFileInfo(remoteName)[0].DownloadData != "")
            {
                // The one-point help is modal, so it must be closed before the graph window
                // appears.
                if (Settings.Default.OnePoint_graph)
                {
                    onePointHelp = new OnePointHelp(DataTemplateLoader.Keys.graph);
                    onePointHelp.ShowDialog();
                }
                GraphWindow graphWin = new GraphWindow(remoteName, 2, owner);
                graphWin.Show();
            }
        }


        /// <summary>指定されたタイトルを持つウィンドウがあるかを確認</summary>
        /// <param name="wTitle">ウィンドウタイトル</param>
        /// <return>true:いる  false:いない</return>
        public static bool IsExistWindow(string wTitle)
        {
            bool isExist = false;

            // First, every process whose main window is titled "ワンポイント" is killed, with a 500 ms
            // pause after each. Then a second scan looks for wTitle. Processes without a main
            // window are ignored in both scans.
            foreach (Process pck in Process.GetProcesses())
            {
                if (!IntPtr.Zero.Equals(pck.MainWindowHandle) && pck.MainWindowTitle == "ワンポイント")
                {
                    pck.Kill();
                    Thread.Sleep(500);
                }
            }
            foreach (Process pck in Process.GetProcesses())
            {
                if (!IntPtr.Zero.Equals(pck.MainWindowHandle) && pck.MainWindowTitle == wTitle)
                {
                    isExist = true;
                    break;
                }
            }

            return isExist;
        }


        /// <summary>初期化コマンドで開始したSprinklerをkillする</summary>
        /// <param name="wTitle">ウィンドウタイトル</param>
        public static void KillSettingInitWindow(string wTitle)
        {
            foreach (Process pck in Process.GetProcesses())
            {
                // Every matching process is killed, not just the first one.
                if (!IntPtr.Zero.Equals(pck.MainWindowHandle) && pck.MainWindowTitle != "")
                {
                    if (pck.MainWindowTitle == wTitle)
                    {
                        pck.Kill();
                    }
                }
            }
        }


        /// <summary>初期化専用のSprinklerを起動する</summary>
        public static void StartSettingInitWindow()
        {
            string executeFullName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            executeFullName = executeFullName + "\\Sprinkler.exe";
            // Starts Sprinkler.exe from the running executable's directory with the argument "0".
            Process.Start(executeFullName, "0");
        }

    }
}
