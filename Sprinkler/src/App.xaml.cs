/*
 * Controls how the WPF application starts. OnStartup first checks open windows against the screen
 * requested by the first command-line argument and ends the program on a match; otherwise
 * base.OnStartup raises the Startup event. AppStartup picks the start window from that argument
 * and the saved settings, and makes sure the data folder exists. It then loads three XML-backed
 * collections into application resources under fixed keys, or reports the error and shuts down.
 * Each collection falls back to an empty one, so each key holds an object whether or not its file
 * loaded.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.IO;

namespace Sprinkler
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Supplies the folder path and the three XML file names used during startup; as a field
        /// initializer it is ready before any startup code runs.
        /// </summary>
        public Define def = new Define();

        // XMLフォルダがない場合作成
        #region XMLフォルダ・ファイル作成

        /// <summary>
        /// XMLファイルを置くフォルダを作成する。
        /// </summary>
        private bool MakeXmlDataDirectory()
        {
            // Stays false unless the folder already exists or was created; any exception from the
            // check or the creation is swallowed and yields false, which AppStartup turns into an
            // error message and shutdown.
            bool ret = false;
            try
            {
                if (Directory.Exists(def._xmlDirPath) == false)
                {
                    Directory.CreateDirectory(def._xmlDirPath);
                }
                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// 起動時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void AppStartup(object sender, StartupEventArgs args)
        {
            //デバッグメッセージを出力するリスナの追加
            Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));

            //起動するWindowの変更
            this.SetStartUpUri(args);

            // If the folder cannot be made, none of the three list resources are added, so the
            // user is told why and the program ends.
            if (MakeXmlDataDirectory())
            {
                // Loading order is remote, repeater, then parent; each method registers its own
                // resource key, so the three calls do not depend on one another.
                this.SetRemoteInfoListData(def.remoteInfo_Xml);
                this.SetRepeaterInfoListData(def.repeaterInfo_Xml);
                this.SetParentInfoData(def.parentInfo_Xml);
            }
            else
            {
                MessageBox.Show("アプリケーションをインストールしたフォルダにアクセス権がありません。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Error);
                // No window opens, since none could find its lists.
                this.StartupUri = null;
                this.Shutdown();
            }
        }

        /// <summary>
        /// Runs before the Startup event, which base.OnStartup raises at the end; returning early
        /// after Shutdown means that event is not raised for this launch.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            //二重起動していないかチェック
            foreach (Process process in Process.GetProcesses())
            {
                // Only processes that own a main window are compared, and titles are checked
                // across every process returned by GetProcesses.
                if (process.MainWindowHandle.Equals(IntPtr.Zero) == false)
                {
                    bool isStart = true;
                    // With no arguments, or a window without a title, isStart stays true, so a
                    // launch without arguments is never stopped here.
                    if (e.Args.Length > 0 && process.MainWindowTitle != "")
                    {
                        // Each title is paired with the argument that opens that screen; this one
                        // matches "0" and, when StartWizard is off, "2", in line with
                        // SetStartUpUri, which sends both of those to SettingCnt.xaml.
                        if (process.MainWindowTitle == "水やり設定")
                        {
                            if (e.Args[0] == "0")
                            {
                                isStart = false;
                            }
                            else if (Sprinkler.Properties.Settings.Default.StartWizard == false)
                            {
                                if (e.Args[0] == "2")
                                {
                                    isStart = false;
                                }
                            }
                        }
                        else if (process.MainWindowTitle == "登録")
                        {
                            if (e.Args[0] == "1")
                            {
                                isStart = false;
                            }
                        }
                        else if (process.MainWindowTitle == "かんたん登録設定")
                        {
                            if (e.Args[0] == "2")
                            {
                                isStart = false;
                            }
                        }
                        else if (process.MainWindowTitle == "水やりグラフ")
                        {
                            if (e.Args[0] == "3")
                            {
                                isStart = false;
                            }
                        }
                        else if (process.MainWindowTitle == "詳細設定")
                        {
                            if (e.Args[0] == "4")
                            {
                                isStart = false;
                            }
                        }
                    }
                    // The first match ends both the scan and the launch; for example, argument "3"
                    // while a window titled 水やりグラフ is open ends here.
                    if (isStart == false)
                    {
                        //二つ以上起動していたらアプリケーション終了
                        Application.Current.Shutdown();
                        return;
                    }
                }
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// ランチャーから起動パラメータが指定された場合指定された画面を起動
        /// 起動オプションが指定されていない場合、初期設定画面起動
        /// </summary>
        private void SetStartUpUri(StartupEventArgs args)
        {
            // Pack URI base for XAML compiled into this application; the chosen file name is
            // appended to it.
            string pack = "pack://application:,,,/";
            // Default when no arguments are given or the first argument is not recognised.
            string inifilePath = "SettingCnt.xaml";
            if (args.Args.Length > 0)
            {
                // StartInit overrides whatever screen was asked for, but it is only read when at
                // least one argument is present; a launch without arguments opens SettingCnt.xaml
                // regardless.
                if (Sprinkler.Properties.Settings.Default.StartInit == true)
                {
                    inifilePath = "InitWizard.xaml";
                }
                else
                {
                    switch (args.Args[0])
                    {
                        // 水やり設定画面
                        case "0":
                            inifilePath = "SettingCnt.xaml";
                            break;
                        // 機器登録画面 LpdcPreRegist
                        case "1":
                            inifilePath = "UnitRegist.xaml";
                            break;
                        // かんたん登録 LpdcEasyRegist
                        case "2":
                            // Same StartWizard flag that OnStartup reads when deciding whether "2"
                            // duplicates an open window.
                            if (Sprinkler.Properties.Settings.Default.StartWizard == true)
                            {
                                inifilePath = "RegistWizard.xaml";
                            }
                            else
                            {
                                inifilePath = "SettingCnt.xaml";
                            }
                            break;
                        // グラフ画面 LpdcShowProfile
                        case "3":
                            inifilePath = "GraphWindow.xaml";
                            break;
                        // 水やり詳細 LpdcDetailData
                        case "4":
                            inifilePath = "DetailSettings.xaml";
                            break;
                        // テスト起動用
                        case "20":
                            inifilePath = "TestLauncher.xaml";
                            break;
                        // Any other value, e.g. "7", opens the default screen.
                        default:
                            inifilePath = "SettingCnt.xaml";
                            break;
                    }
                }
            }
            // Set before the folder check runs; the failure branch of AppStartup resets it.
            this.StartupUri = new Uri(pack + inifilePath);
        }
        #region 親機XML情報

        // 親機情報一覧登録
        private void SetParentInfoData(string fileName)
        {
            // Reads the file named by fileName through MyXmlSerializeFunc and casts the result to
            // ParentInfoCollection.
            MyXmlSerializeFunc<ParentInfoCollection> Collection = new MyXmlSerializeFunc<ParentInfoCollection>(fileName);
            ParentInfoCollection parentInfoData = (ParentInfoCollection)Collection.GetXMLObject();

            // A null result is replaced by an empty collection, so the key "ParentInfo001" always
            // gets an object.
            if (parentInfoData == null)
            {
                parentInfoData = new ParentInfoCollection();
            }

            // Registered in the application-wide resource dictionary under a fixed key, so any
            // element in the application can resolve it by that key.
            Application.Current.Resources.Add("ParentInfo001", parentInfoData);
        }

        #endregion

        #region 子機XML情報

        // 子機情報一覧登録
        private void SetRemoteInfoListData(string fileName)
        {
            MyXmlSerializeFunc<RemoteInfoCollection> Collection = new MyXmlSerializeFunc<RemoteInfoCollection>(fileName);
            RemoteInfoCollection remoteInfoCollection = (RemoteInfoCollection)Collection.GetXMLObject();

            // Same fallback as the parent list: null becomes an empty RemoteInfoCollection under
            // "RemoteInfo001".
            if (remoteInfoCollection == null)
            {
                remoteInfoCollection = new RemoteInfoCollection();
            }

            Application.Current.Resources.Add("RemoteInfo001", remoteInfoCollection);
        }

        #endregion

        #region 中継器XML情報

        // 中継器情報一覧登録
        private void SetRepeaterInfoListData(string fileName)
        {
            MyXmlSerializeFunc<RepeaterInfoCollection> Collection = new MyXmlSerializeFunc<RepeaterInfoCollection>(fileName);
            RepeaterInfoCollection repeaterInfoCollection = (RepeaterInfoCollection)Collection.GetXMLObject();

            // Same fallback again: null becomes an empty RepeaterInfoCollection under
            // "RepeaterInfo001".
            if (repeaterInfoCollection == null)
            {
                repeaterInfoCollection = new RepeaterInfoCollection();
            }

            Application.Current.Resources.Add("RepeaterInfo001", repeaterInfoCollection);
        }

        #endregion

    }
}
