/*
 * Runs one radio command against a sprinkler remote unit on a BackgroundWorker while this window
 * shows its status, then reports the outcome and updates stored data. Each constructor picks a
 * ComKindFunc, sets up the wait image and the worker, and calls a launcher that packs its
 * arguments into a ComDataObject and starts the worker. bw_DoWork dispatches on that object's
 * _commandFlag to one of the *Imp routines. Those routines run off the UI thread and hand back
 * their outcome through e.Result, _MyErrorID and ThreadResult. bw_RunWorkerCompleted reads these
 * on the UI thread to choose messages, write XML, refresh or close the owner window, or chain a
 * follow-up command. The window refuses the system close command, and refuses any Close while the
 * worker is busy, so it can only be dismissed once the run is over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using System.Windows.Forms.Integration;

using WaterSpCLRDLL;

using CommonUty;

namespace Sprinkler {
    /// <summary>
    /// ComStateDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ComStateDlg : Window {

        /// <summary>
        /// Win32 system-command message and its close code. Hook swallows this pair, so the
        /// title-bar close button and Alt+F4 do nothing.
        /// </summary>
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_CLOSE = 0xF060;

        /// <summary>
        /// Command kinds. The same enum serves as the worker's _commandFlag and as the dialog's
        /// _comKindFunc, and the two can differ. Registering from the window keeps
        /// RegistRemoteWindowID here while the worker gets RegistRemoteID. A time set after a reset
        /// runs as SetTimeID but completes as SetTime_DownloadID. DownloadID is 0, so a fresh
        /// ComDataObject defaults to it.
        /// </summary>
        public enum ComKindFunc {
            DownloadID = 0,       // GetRecStateInfo,GetSprinklerAllData,GetRhAllData
            SetTimeID,            // SetTime
            SetTime_DownloadID,   // SetTime
            SetSprID,             // SetSprinklerInfo
            GetSprID,
            OpenBulbID,           // OpenBulb
            CloseBulbID,          // CloseBulb
            RegistRemoteID,       // Add_Remote
            RegistRepeaterID,     // Add_Repeater
            RegistRemoteComTestID, // RemoteComTest
            RegistRepeaterComTestID,
            RegistRemoteWindowID,
            RegistRepeaterWindowID,
            RepairRemoteWindowID,
            DefaultID,
        };

        /// <summary>
        /// Outcome categories stored in _MyErrorID. SetErr yields ComError, ComError1, ComError2,
        /// ComError4, RemoteResError, RemoteComError and BaseComError. DownloadDataFuncImp assigns
        /// ResetError and NoDataError directly. Only BaseComError, RemoteComError and
        /// RemoteResError get their own message in bw_RunWorkerCompleted, and they take precedence
        /// over every command kind.
        /// </summary>
        public enum ErrorKind {
            ComError = 0,
            ResetError,
            TimeOutError,
            BatError,
            NoDataError,
            NoError,
            RemoteComError,
            BaseComError,
            RemoteResError,
            ComError1,
            ComError2,
            ComError4,
        }

        //=========================================================
        /// <summary>
        /// 通信に関するデータ
        /// </summary>
        //=========================================================
        public class ComDataObject {

            /// <summary>
            /// Request carried into bw_DoWork and, for several commands, the result handed back
            /// through e.Result. SetComDataObject fills only the fields a command needs; the rest
            /// keep their defaults (null, 0, false). This field selects the routine that bw_DoWork
            /// runs.
            /// </summary>
            public ComKindFunc _commandFlag;
            public RegistRouteInfo _regInfo;
            public RemoteTimeData _remoteTimeData;
            public string _remoteName;
            public string _repeaterName;
            public ushort _closeTime;
            /// <summary>
            /// For registration, RegistRemoteImp creates this from _remoteName and passes it by ref
            /// to Add_Remote; the completion handler then writes it to XML.
            /// </summary>
            public RemoteData _remoteData;
            public RepeaterData _repeaterData;
            /// <summary>
            /// Repeaters to register together with the remote. RegistRepeaterImp uses only element
            /// 0, so that command needs at least one entry.
            /// </summary>
            public List<RepeaterData> _repeaterDataList;

            public Window _owner;
            public RegistRouteInfo _registRouteInfo;

            public byte _batteryData;
            /// <summary>
            /// Success flag that EndMesText(ComDataObject) turns into the generic success or
            /// failure text.
            /// </summary>
            public bool _comState;
            public int _errState;

            public ComDataObject() {

            }

        }

        /// <summary>
        /// Single worker for the dialog; its handlers are attached once in SetBackgroundWorker.
        /// RunWorkerAsync throws while a run is active, so every launcher checks IsBusy first, and
        /// a request made during a run is dropped.
        /// </summary>
        protected BackgroundWorker _bw = new BackgroundWorker();

        /// <summary>
        /// One per dialog, so each command starts from NoError. The worker writes it and
        /// bw_RunWorkerCompleted reads it after the worker has ended; the routines other than
        /// DownloadDataFuncImp assign it only when they fail.
        /// </summary>
        private ErrorKind _MyErrorID = ErrorKind.NoError;

        /// <summary>
        /// 通信スレッド結果
        /// </summary>
        public bool ThreadResult { get; set; }
        
        /// <summary>
        /// Kind that bw_RunWorkerCompleted uses to pick the follow-up. The constructor sets it, and
        /// it changes only when a reset download turns into a time set.
        /// </summary>
        protected ComKindFunc _comKindFunc;
        /// <summary>
        /// Window closed after registration outcomes. For DownloadID the completion handler casts
        /// it to SettingCnt, so a download must be opened with a SettingCnt owner.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// The worker decrements this once per second; SprinklerComMes reads it on the UI thread to
        /// build the countdown text.
        /// </summary>
        private int _remainTime; // 開閉中の残り時間
        /// <summary>
        /// Remote name kept for the countdown message; the RemoteTimeData itself goes only to the
        /// worker.
        /// </summary>
        private string _remoteName_OpenBulb;

        /// <summary>
        /// Shared data store used to look up each remote's route and its last download times.
        /// </summary>
        private AllFileDataBase __wkDB = AllFileDataBase.GetInstance();

        /// <summary>
        /// Builds the dialog without starting any command. The worker is not configured, and only
        /// the message area shows, with the Stop button hidden.
        /// </summary>
        public ComStateDlg() {
            InitializeComponent();
            DispBtnPanel(false);
        }

        /// <summary>
        /// Entry point for registration and radio tests. The Close button stays disabled until
        /// bw_RunWorkerCompleted enables it. SetWaitImage and SetBackgroundWorker run before the
        /// launcher, so the worker already has its handlers when it starts.
        /// </summary>
        public ComStateDlg(Window owner, string remoteName, List<RepeaterData> repeaterDataList, ComKindFunc comKindFunc) {
            InitializeComponent();
            this.CloseBtn.IsEnabled = false;

            this._comKindFunc = comKindFunc;
            SetWaitImage(comKindFunc);
            SetBackgroundWorker();

            this._owner = owner;

            // RegistRemoteID falls through to the window variant. Both start the same worker
            // command, but _comKindFunc keeps the caller's kind for the completion handler.
            switch (_comKindFunc) {

                case ComKindFunc.RegistRemoteID:

                case ComKindFunc.RegistRemoteWindowID:
                    SetMesText("子機からの応答を待っています。。。");
                    RegistRemoteFunc(remoteName, repeaterDataList);
                    break;

                case ComKindFunc.RegistRepeaterID:
                    RegistRepeaterFunc(remoteName, repeaterDataList);
                    break;

                case ComKindFunc.RegistRemoteComTestID: // 子機無線通信テスト
                    RegistRemoteComTestFunc(remoteName);
                    break;

                case ComKindFunc.RegistRepeaterComTestID: // 中継機子機無線通信テスト
                    break;

            }

        }

        /// <summary>
        /// Repair entry point: re-registers an existing remote over the given route, with the same
        /// Close-button handling and setup order as the registration constructor.
        /// </summary>
        public ComStateDlg(Window owner, RemoteData remoteData, RegistRouteInfo registRouteInfo ,ComKindFunc comKindFunc) {
            InitializeComponent();

            this.CloseBtn.IsEnabled = false;

            this._comKindFunc = comKindFunc;
            SetWaitImage(comKindFunc);
            SetBackgroundWorker();

            this._owner = owner;

            switch (_comKindFunc) {

                case ComKindFunc.RepairRemoteWindowID:
                    SetMesText("子機からの応答を待っています。。。");
                    RepairRemoteFunc(remoteData, registRouteInfo);
                    break;

            }

        }
        
        /// <summary>
        /// Time-set entry point with no owner. The Close button is left enabled, but
        /// ComStateDlg_Closing still refuses to close while the worker runs.
        /// </summary>
        public ComStateDlg(RemoteTimeData remoteTimeData, ComStateDlg.ComKindFunc comKindFunc) {

            InitializeComponent();

            this._comKindFunc = comKindFunc;
            SetWaitImage(comKindFunc);
            SetBackgroundWorker();

            switch (_comKindFunc) {
                case ComKindFunc.SetTimeID:
                    this.SetTimeFunc(remoteTimeData);
                    break;
            }

        }

        /// <summary>
        /// Entry point for download and sprinkler setting. The Stop button is hidden; neither
        /// DownloadDataFuncImp nor SetSprDataFuncImp checks for cancellation.
        /// </summary>
        public ComStateDlg(RemoteTimeData remoteTimeData, Window owner, ComStateDlg.ComKindFunc comKindFunc) {

            InitializeComponent();

            this.StopButton.Visibility = Visibility.Hidden;

            this._comKindFunc = comKindFunc;
            SetWaitImage(comKindFunc);
            SetBackgroundWorker();
            
            this._owner = owner;

            switch (_comKindFunc) {

                case (ComKindFunc.DownloadID):
                    this.SetMesText(MySprinklerUty.DispRemoteName(remoteTimeData.Name, "データを吸い上げています..."));
                    this.CloseBtn.IsEnabled = false;
                    this.DownloadDataFunc(remoteTimeData);
                    break;

                case ComKindFunc.SetSprID:
                    SetSprDataFunc(remoteTimeData);
                    break;
            }

        }

        /// <summary>
        /// Manual watering entry point: opens the valve with closeTime and counts down from it.
        /// </summary>
        public ComStateDlg(RemoteTimeData remoteTimeData, ushort closeTime) {
            InitializeComponent();

            this._comKindFunc = ComKindFunc.OpenBulbID;
            SetWaitImage(_comKindFunc);
            SetBackgroundWorker();

            // One less than closeTime, because the countdown reports before each decrement and
            // stops at 0. closeTime 180 gives 179, so the worker sleeps 179 times and reports 179
            // down to 1. The ushort is promoted to int, so closeTime 0 gives -1 and the countdown
            // loop never runs.
            this._remainTime = closeTime - 1;
            this._remoteName_OpenBulb = remoteTimeData.Name;

            // Close stays blocked during watering; bw_RunWorkerCompleted re-enables it.
            SetCloseButtonEnabled(false);
            ManualOpenBulbFunc(remoteTimeData, closeTime);
        }

        /// <summary>
        /// Turns on progress reports and cancellation and attaches the three handlers. A second
        /// call would attach each handler twice, so each command-starting constructor calls this
        /// exactly once.
        /// </summary>
        protected void SetBackgroundWorker() {

            // Help stays collapsed until a failure, when EndMesText(false) reveals it.
            HelpBtn.Visibility = Visibility.Collapsed;

            _bw.WorkerReportsProgress = true;
            _bw.WorkerSupportsCancellation = true;
            _bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            _bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            _bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }

        /// <summary>
        /// The hook is added here because the window only has its native handle from this point;
        /// FromVisual has no source before that.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e) {

            //このウィンドウのHWNDソースを取得し、それにフックを追加する
            HwndSource src = (HwndSource)HwndSource.FromVisual(this);
            src.AddHook(Hook);
            //スーパークラスを呼び出す

            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Window-procedure hook that marks the system close command as handled, so the default
        /// close never runs. The low four bits of wParam are used by Windows itself and are masked
        /// off before the comparison. Every other message passes through, because handled stays
        /// false.
        /// </summary>
        private static IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            //WM_SYSCOMMANDからSC_CLOSEが来たら処理をキャンセルする
            if (msg == WM_SYSCOMMAND && (wParam.ToInt32() & 0xfff0) == SC_CLOSE) {
                handled = true;
            }

            return IntPtr.Zero;
        }

        //=======================================================
        /// <summary>
        /// 停止ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //======================================================= 
        protected virtual void StopButton_Click(object sender, RoutedEventArgs e) {
            // CancelAsync only sets CancellationPending. The run stops when the active routine
            // polls it, and only ManualOpenBulbImp, RegistRemoteImp and RepairRemoteImp do so.
            if( this._bw.WorkerSupportsCancellation)
                this._bw.CancelAsync();
        }

        //=======================================================
        /// <summary>
        /// Closeボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //=======================================================
        protected virtual void CloseBtn_Click(object sender, RoutedEventArgs e) {
            // Goes through ComStateDlg_Closing, so this has no effect while the worker is busy.
            this.Close();
        }

        //=======================================================
        /// <summary>
        /// ヘルプを表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //=======================================================
        private void HelpBtn_Click(object sender, RoutedEventArgs e) {

            // Opens the fixed help page through MySprinklerUty.MyShowHelp, with wfh.Child as the
            // parent.
            MySprinklerUty.MyShowHelp(wfh.Child, "/html/030_faq/020_soft.html#q3");

        }

        /// <summary>
        /// Worker-thread entry. The routines it calls must not touch UI elements. Their bool return
        /// is discarded here; the outcome reaches bw_RunWorkerCompleted through e.Result, e.Cancel,
        /// _MyErrorID and ThreadResult. An exception thrown in them surfaces there as e.Error.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e) {

            ComDataObject _gComData = new ComDataObject();

            // The launchers all pass a ComDataObject, which is taken as the request.
            if (e.Argument.GetType().Equals(typeof(ComDataObject))) {

                _gComData = (ComDataObject)e.Argument;
            }
            
            // Dispatch uses the request's _commandFlag, not _comKindFunc. Kinds without a case
            // (GetSprID, CloseBulbID, RegistRepeaterWindowID, DefaultID) leave e.Result null,
            // which the completion handler reports as a failure.
            switch (_gComData._commandFlag) {

                case ComKindFunc.DownloadID:   // 吸い上げ
                    DownloadDataFuncImp(_gComData, e);

                    break;

                case ComKindFunc.SetTimeID:     // パソコンに合わせる
                // The worker receives SetTimeID even for the post-reset time set, so both kinds
                // run the same routine.
                case ComKindFunc.SetTime_DownloadID:

                    SetTimeFuncImp(_gComData, e);
                    break;

                case ComKindFunc.SetSprID:
                    SetSprDataFuncImp(_gComData, e);

                    break;

                case ComKindFunc.OpenBulbID:

                    ManualOpenBulbImp(_gComData, e, sender);
                    break;

                case ComKindFunc.RegistRemoteID:
                case ComKindFunc.RegistRemoteWindowID:
                    RegistRemoteImp(_gComData, e, sender);
                    break;

                case ComKindFunc.RepairRemoteWindowID:
                    RepairRemoteImp(_gComData, e, sender);
                    break;

                case ComKindFunc.RegistRepeaterID:
                    RegistRepeaterImp(_gComData, e, sender);
                    break;

                case ComKindFunc.RegistRemoteComTestID:
                    RegistRemoteComTestImp(_gComData, e, sender);
                    break;

                case ComKindFunc.RegistRepeaterComTestID:
                    RegistRepeaterComTestImp(_gComData, e, sender);
                    break;
            }

        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call from ManualOpenBulbImp and redraws
        /// the countdown text.
        /// </summary>
        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e) {

            SprinklerComMes();
        }

        /// <summary>
        /// UI-thread completion, where the order of checks matters. Cancelled and Error come before
        /// any use of e.Result, because reading Result throws in either case. A null result then
        /// counts as failure. Next, the three transport errors in _MyErrorID override every command
        /// kind, and only after that does the kind-specific switch run. IsBusy is already false
        /// here, so this.Close() succeeds and a new run can start.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

            // Applies to every outcome, including cancellation.
            CloseBtn.IsEnabled = true;
            StopButton.Visibility = Visibility.Hidden;

            // ManualOpenBulbImp and RepairRemoteImp set e.Cancel. RegistRemoteImp stops on
            // cancellation without setting it, so a cancelled remote registration arrives through
            // the ThreadResult branch below.
            if (e.Cancelled) {

                // For watering, a cancel is an early end; the worker has already tried to send the
                // close command.
                if (this._comKindFunc == ComKindFunc.OpenBulbID) {

                    SetCloseButtonEnabled(true);
                    this.SetMesText("\r\n水やりが終わりました。");

                }else if( this._comKindFunc == ComKindFunc.RegistRemoteID // 登録ボタンから呼ばれたComStateDlg
                || this._comKindFunc == ComKindFunc.RegistRemoteWindowID  // 登録ウィンドウから呼ばれたComStateDlg
                || this._comKindFunc == ComKindFunc.RepairRemoteWindowID) { // 子機リペア登録

                    this.EndMesText("子機の登録をキャンセルしました。");
                    HelpBtn.Visibility = Visibility.Collapsed;

                    // Closes the owner; this dialog itself stays open with its message.
                    if (this._owner != null) {
                        this._owner.Close();
                    }
                } else if (this._comKindFunc == ComKindFunc.RegistRepeaterID || this._comKindFunc == ComKindFunc.RegistRepeaterWindowID) {

                    this.EndMesText("中継機の登録をキャンセルしました。");
                    HelpBtn.Visibility = Visibility.Collapsed;

                    if (this._owner != null) {
                        this._owner.Close();
                    }
                }

                // Other cancelled kinds only get the re-enabled Close button and the hidden Stop
                // button.
                return;
            }

            // The worker threw; the result is not read.
            if (e.Error != null) {
                EndMesText(false);
                return;
            }

            // Null here means no routine ran for the worker's _commandFlag.
            if (e.Result != null) {

                // These three checks come before the switch. A download that fails with a code
                // SetErr maps to BaseComError therefore shows this connection message, not the
                // generic failure text.
                if (_MyErrorID == ErrorKind.BaseComError) {
                    EndMesText("通信に失敗しました。\rドングルが正しく接続されているか確認してください。");
                    return;
                }
                if (_MyErrorID == ErrorKind.RemoteComError) {
                    EndMesText("子機がみつかりません。");
                    return;
                }

                if (_MyErrorID == ErrorKind.RemoteResError) {
                    EndMesText("子機の応答がありません。");
                    return;
                }

                switch (_comKindFunc) {

                    case ComKindFunc.DownloadID:

                        // NoError here means every download exchange succeeded. Each failure path
                        // of DownloadDataFuncImp assigns a SetErr value, and SetErr never returns
                        // NoError.
                        if (_MyErrorID == ErrorKind.NoError) {

                            ComDataObject comDataObject = e.Result as ComDataObject;

                            if (comDataObject != null) {

                                // The owner layout is refreshed for this remote. Then the
                                // sprinkler settings are fetched with this dialog passed along,
                                // and the time-settings layout is refreshed.
                                if (comDataObject._comState == true) {
                                    ((SettingCnt)this._owner).DownloadData_UpdateLayout(comDataObject._remoteName);

                                    GetSprSettings_StartClass getSprSettings = new GetSprSettings_StartClass();
                                    getSprSettings.GetSprDataFunc(this, comDataObject._remoteName);
                                    ((SettingCnt)this._owner).AllTimeSettings_UpdateLayout();
                                }

                                EndMesText((ComDataObject)e.Result);
                                // Battery level taken from the record-state reply.
                                MySprinklerUty.CheckBattery(comDataObject._batteryData);
                                Sprinkler.Properties.Settings.Default.LastDownloadTime = DateTime.Now;
                            } else {
                                EndMesText(false);
                            }

                        } else {
                            // With NoDataError, the sprinkler log was written, but humidity,
                            // temperature and the third field were not saved because at least one
                            // list came back empty. The result still has _comState true, so the
                            // normal end text follows, and the owner is not refreshed.
                            if (_MyErrorID == ErrorKind.NoDataError) {
                                MessageBox.Show("データがありません。\n\n記録間隔は10分です。\n初めての記録または前回の記録から10分経過していない\n場合にはグラフには反映されません。",
                                    "散水レコーダ for Windows",
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                EndMesText((ComDataObject)e.Result);

                            } else if (_MyErrorID == ErrorKind.ResetError) {
                                // With ResetError, e.Result is the original request rather than a
                                // received object, so it still holds the RemoteTimeData the time
                                // set needs.
                                MessageBoxResult rslt = MessageBox.Show("子機がリセットされています。\n電池を入れ替えた場合には、子機の時刻の設定\nをする必要があります。\n\n今、時刻を設定する場合はパソコンの時刻を確認後\n[OK]ボタンをクリックしてください。",
                                                            "散水レコーダ for Windows",
                                                            MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

                                if (MessageBoxResult.OK == rslt) {
                                    ComDataObject cDataObject = (ComDataObject)e.Result;

                                    // The kind is switched before the start, so the next
                                    // completion shows the set-time-then-download-again text. The
                                    // worker itself receives SetTimeID.
                                    _comKindFunc = ComKindFunc.SetTime_DownloadID;
                                    // Starts a second run from inside this completion handler.
                                    // IsBusy is already false, so the guard in SetTimeFunc lets it
                                    // through.
                                    this.SetTimeFunc(cDataObject._remoteTimeData);
                                } else {
                                    EndMesText(false);
                                }

                            } else {
                                EndMesText(false);
                            }
                        }

                        break;

                    case ComKindFunc.SetTimeID:
                        // Plain time set: generic success or failure text from _comState.
                        EndMesText((ComDataObject)e.Result);
                        break;

                    case ComKindFunc.SetTime_DownloadID:
                        // Post-reset time set. This text appears for any outcome the three error
                        // checks above did not catch.
                        EndMesText("子機の時刻を設定しました。\nもう一度、吸い上げをしてください。");
                        break;

                    case ComKindFunc.SetSprID:
                        EndMesText((ComDataObject)e.Result);
                        break;

                    case ComKindFunc.OpenBulbID:

                        // A successful open ends with the watering-finished text; a failed open
                        // shows the generic failure text with Help.
                        if (((ComDataObject)e.Result)._comState) {
                            this.SetMesText("\r\n水やりが終わりました。");
                        } else {
                            EndMesText((ComDataObject)e.Result);
                        }

                        SetCloseButtonEnabled(true);
                        break;

                    case ComKindFunc.GetSprID:
                        break;

                    case ComKindFunc.CloseBulbID:
                        break;

                    // Repair. ThreadResult and _comState come from the same rsltFlag. On success
                    // the repaired data goes to XML and the owner closes. On failure or timeout
                    // not caught above, both windows close without a message.
                    case ComKindFunc.RepairRemoteWindowID: {
                            MyAppData myApp = new MyAppData();

                            ComDataObject cData = (ComDataObject)e.Result;

                            if (this.ThreadResult) {

                                myApp.MyRemoteInfoCollection.Repair_RemoteXML(cData._remoteData);

                                if (((ComDataObject)e.Result)._comState == true) {
                                    EndMesText("子機を登録しました。");
                                    if (this._owner != null) {
                                        this._owner.Close();
                                    }
                                } else {
                                    EndMesText(false);
                                }
                            } else {
                                // Allowed because the worker is no longer busy.
                                this.Close();
                                if (this._owner != null) {
                                    this._owner.Close();
                                }
                            }

                            break;
                        }

                    // Remote registration, for both the button caller and the window caller.
                    case ComKindFunc.RegistRemoteID:

                    case ComKindFunc.RegistRemoteWindowID: {
                            MyAppData myApp = new MyAppData();

                            ComDataObject cData = (ComDataObject)e.Result;

                            string rtnChkStr = "";

                            if (this.ThreadResult) {

                                // Persists the remote data that Add_Remote filled in.
                                myApp.MyRemoteInfoCollection.Add_RemoteXML(cData._remoteData, ref rtnChkStr);

                                if (((ComDataObject)e.Result)._comState == true) {
                                    EndMesText("子機を登録しました。");
                                    if (this._owner != null) {
                                        this._owner.Close();
                                    }
                                } else {
                                    EndMesText(false);
                                }
                            } else {                                

                                // Failure, timeout or a Stop during the registration loop all lead
                                // here. The user is asked whether repeaters will be used.
                                MessageBoxResult rslt = MessageBox.Show("子機登録に失敗しました。\n親機と子機の距離が遠い場合は、中継機を設置後、[登録］画面の無線通信テストをしてください。\n\n中継機を使用しますか？",
                                                                "散水レコーダ for Windows",
                                                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                                if (MessageBoxResult.Yes == rslt) {

                                    // On Yes, the remote is still stored, with IsRegist false, and
                                    // the cancel text is set.
                                    cData._remoteData.IsRegist = false;                                    

                                    myApp.MyRemoteInfoCollection.Add_RemoteXML(cData._remoteData, ref rtnChkStr);

                                    
                                    EndMesText("子機の登録をキャンセルしました。");
                                    HelpBtn.Visibility = Visibility.Collapsed;
                                } else {

                                    EndMesText(false);
                                }
                                // Both windows close, whatever the user answered.
                                this.Close();
                                if (this._owner != null) {
                                    this._owner.Close();
                                }
                            }


                            break;
                        }

                    case ComKindFunc.RegistRemoteComTestID:

                        // The test result text is set, but this dialog and its owner both close
                        // right after.
                        EndMesText(((ComDataObject)e.Result)._comState);

                        if (this._owner != null) {
                            this._owner.Close();
                        }

                        this.Close();
                        break;

                    // Repeater registration. Success writes XML, confirms with a message box and
                    // closes the owner; this dialog closes in every case.
                    case ComKindFunc.RegistRepeaterID:

                        if (this.ThreadResult) {

                            MyAppData myApp = new MyAppData();

                            ComDataObject cData = (ComDataObject)e.Result;

                            myApp.MyRepeaterInfoCollection.Add_RepeaterXML(cData._repeaterData);

                            MessageBox.Show("中継機を登録しました。",
                                            "散水レコーダ for Windows",
                                            MessageBoxButton.OK, MessageBoxImage.Information);
                            if (this._owner != null) {
                                this._owner.Close();
                            }
                        }

                        this.Close();

                        break;

                    case ComKindFunc.RegistRepeaterComTestID:
                        break;

                    case ComKindFunc.RegistRepeaterWindowID:
                        break;
                }
            } else {
                EndMesText(false);
            }
        }


        private void SetMesText(string mes) {
            mesTextBlock.Text = mes;
        }

//=============================================================================
/// <summary>
/// 待ち画像の表示を作る
/// </summary>
/// <param name="kind"></param>
//=============================================================================
        private void SetWaitImage(ComKindFunc kind) {


            // Both images start hidden, so exactly one is visible after the switch.
            HideAllWaitImages();

            switch (kind) {
                case ComKindFunc.DownloadID:
                case ComKindFunc.SetSprID:
                    WaitImage_Comstate.Visibility = Visibility.Visible;
                    break;

                // The remote registration and radio-test kinds use WaitImage. Every other kind,
                // including repair and repeater registration, falls through to WaitImage_Comstate.
                case ComKindFunc.RegistRemoteID:
                case ComKindFunc.RegistRemoteComTestID:
                case ComKindFunc.RegistRemoteWindowID:
                    WaitImage.Visibility = Visibility.Visible;
                    break;

                default:
                    WaitImage_Comstate.Visibility = Visibility.Visible;
                    break;
            }

        }

        private void HideAllWaitImages() {
            this.WaitImage.Visibility = Visibility.Hidden;
            this.WaitImage_Comstate.Visibility = Visibility.Hidden;
        }

//=============================================================================
/// <summary>
/// [停止]ボタンの表示を制御する
/// </summary>
/// <param name="dispFlag"></param>
///=============================================================================
        void DispBtnPanel(bool dispFlag) {

            // Only the parameterless constructor calls this; UpdateLayout applies the visibility
            // change at once.
            if (dispFlag) {
                this.StopButton.Visibility = Visibility.Visible;
            } else {
                this.StopButton.Visibility = Visibility.Hidden;
            }

            this.UpdateLayout();
        }

//=============================================================================
/// <summary>
/// Messageを表示する共通　専用
/// </summary>
/// <param name="isSuccess"></param>
///=============================================================================
        void EndMesText(bool isSuccess) {

            // Failure also reveals the Help button that SetBackgroundWorker collapsed. The string
            // overload below never touches Help.
            if (isSuccess) {
                mesTextBlock.Text = "通信が終わりました。";

            } else {
                mesTextBlock.Text = "通信に失敗しました。";
                HelpBtn.Visibility = Visibility.Visible;
            }
        }

        //=============================================================================
        /// <summary>
        /// Messageを表示する共通　専用
        /// </summary>
        /// <param name="text"></param>
        ///=============================================================================
        private void EndMesText(string text) {
            // Sets the given text as is; used for error-specific and kind-specific messages.
            mesTextBlock.Text = text;
        }

        //=============================================================================
        /// <summary>
        /// Messageを表示する共通
        /// </summary>
        /// <param name="comData"></param>
        ///=============================================================================
        void EndMesText(ComDataObject comData) {

            // Maps the result's _comState onto the generic success or failure text.
            EndMesText(comData._comState);
        }


        /// <summary>
        /// Refuses every close while the worker runs, whether it comes from the Close button or
        /// from code. Together with Hook, this keeps the dialog up until the command ends.
        /// </summary>
        private void ComStateDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e) {

            e.Cancel = this._bw.IsBusy;
        }

        private void SetCloseButtonEnabled(bool isEnabled) {
            this.CloseBtn.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Request for registration and radio tests.
        /// </summary>
        ComDataObject SetComDataObject(string remoteName, List<RepeaterData> repeaterDataList, ComKindFunc comKindFlag) {

            return new ComDataObject() {

                _remoteName = remoteName,
                _repeaterDataList = repeaterDataList, 
                _commandFlag = comKindFlag
            };
        }

        /// <summary>
        /// Request for repair, carrying the existing remote and its route.
        /// </summary>
        ComDataObject SetComDataObject(RemoteData remoteData, RegistRouteInfo registRouteInfo, ComKindFunc comKindFlag) {

            return new ComDataObject() {

                _remoteData = remoteData, 
                _registRouteInfo = registRouteInfo,
                _commandFlag = comKindFlag
            };
        }

        /// <summary>
        /// Request for download, time set and sprinkler setting.
        /// </summary>
        ComDataObject SetComDataObject(RemoteTimeData remoteTimeData, ComKindFunc comKindFlag) {

            return new ComDataObject() { 

                _remoteTimeData = remoteTimeData, 
                _commandFlag = comKindFlag 
            };
        }

        /// <summary>
        /// Watering request: the basic time-data request plus the close time that OpenBulb sends.
        /// </summary>
        ComDataObject SetComDataObject(RemoteTimeData remoteTimeData, ushort closeTime, ComKindFunc comKindFlag) {

            ComDataObject comDataObject = SetComDataObject(remoteTimeData, comKindFlag);

            comDataObject._closeTime = closeTime;

            return comDataObject;
        }

        //=======================================================
        /// <summary>
        /// バックグランドワーカー実行 吸い上げ
        /// </summary>
        /// <param name="remoteTimeData"></param>
        //=======================================================
        private void DownloadDataFunc(RemoteTimeData remoteTimeData) {

            if (!this._bw.IsBusy) {
                ComDataObject comDataObject = SetComDataObject(remoteTimeData, ComKindFunc.DownloadID);

                // このメソッドが呼ばれると、別スレッドで実行される
                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        //=======================================================
        /// <summary>
        /// バックグランドワーカー実行 現在の子機時刻を、PC時刻に設定する
        /// </summary>
        /// <param name="remoteTimeData"></param>
        //=======================================================
        private void SetTimeFunc(RemoteTimeData remoteTimeData) {

            // Always sends SetTimeID, including for the post-reset time set.
            if (!this._bw.IsBusy) {
                ComDataObject comDataObject = SetComDataObject(remoteTimeData, ComKindFunc.SetTimeID);

                // このメソッドが呼ばれると、別スレッドで実行される
                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        //=======================================================
        /// <summary>
        /// バックグランドワーカー実行 散水設定
        /// </summary>
        /// <param name="remoteTimeData"></param>
        //=======================================================
        private void SetSprDataFunc(RemoteTimeData remoteTimeData) {

            if (!this._bw.IsBusy) {
                ComDataObject comDataObject = SetComDataObject(remoteTimeData, ComKindFunc.SetSprID);

                // このメソッドが呼ばれると、別スレッドで実行される
                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        private void ManualOpenBulbFunc(RemoteTimeData remoteTimeData, ushort closeTime) {

            if (!this._bw.IsBusy) {

                ComDataObject comDataObject = SetComDataObject(remoteTimeData, closeTime, ComKindFunc.OpenBulbID);

                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        //=======================================================
        /// <summary>
        /// 子機登録
        /// </summary>
        /// <param name="remoteName"></param>
        /// <param name="repeaterDataList"></param>
        //=======================================================
        private void RegistRemoteFunc(string remoteName, List<RepeaterData> repeaterDataList) {

            if (!this._bw.IsBusy) {

                // Sends RegistRemoteID even when the dialog's kind is RegistRemoteWindowID.
                ComDataObject comDataObject = SetComDataObject(remoteName, repeaterDataList, ComKindFunc.RegistRemoteID);

                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        private void RepairRemoteFunc(RemoteData remoteData, RegistRouteInfo registRouteInfo) {
            if (!this._bw.IsBusy) {
                ComDataObject comDataObject = SetComDataObject(remoteData, registRouteInfo, ComKindFunc.RepairRemoteWindowID);

                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        //=======================================================
        /// <summary>
        /// 子機無線通信テスト
        /// </summary>
        /// <param name="remoteName"></param>
        //=======================================================
        private void RegistRemoteComTestFunc(string remoteName) {
            if (!this._bw.IsBusy) {

                // A radio test needs no repeater list.
                ComDataObject comDataObject = SetComDataObject(remoteName, null, ComKindFunc.RegistRemoteComTestID);

                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        private void RegistRepeaterFunc(string remoteName, List<RepeaterData> repeaterDataList) {
            if (!this._bw.IsBusy) {
                ComDataObject comDataObject = SetComDataObject(remoteName, repeaterDataList, ComKindFunc.RegistRepeaterID);

                this._bw.RunWorkerAsync(comDataObject);
            }
        }

        //=======================================================
        /// <summary>
        /// 吸い上げ
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        //=======================================================
        private bool DownloadDataFuncImp(ComDataObject comDataObject, DoWorkEventArgs e) {

            // Downloads in three exchanges over one route. First comes record state (battery, log
            // positions, reset check), then the sprinkler log from lastTime_SprSettingLog, then
            // humidity, temperature and a third field from lastTime. The sprinkler log file is
            // written as soon as it is parsed, so it stays even if the later exchange fails. Each
            // failure returns early with a new ComDataObject whose _comState is false, and
            // _MyErrorID comes from SetErr.
            bool rsltFlag = false;
            int errState = 0;

            // Cleared first so the completion handler can tell a plain success from NoDataError,
            // which is set on a path that still succeeds.
            _MyErrorID = ErrorKind.NoError;
            // The route is looked up by the remote's name and applied to the USB link before any
            // exchange.
            RegistRouteInfo registRouteInfo = this.__wkDB.MyConnectList.GetRouteInfo(comDataObject._remoteTimeData.Name);

            ComDataObject comDataReceived = new ComDataObject();
            // Carried back so the completion handler can refresh the owner for this remote.
            comDataReceived._remoteName = comDataObject._remoteTimeData.Name;

            // パソコンへのデータダウンロード
            ComFunc_USB comFunc = new ComFunc_USB();
            comFunc.SetRouteInfo(registRouteInfo.GroupID,
                                registRouteInfo.ChannelID,
                                registRouteInfo.HopLength,
                                registRouteInfo.DeviceRoute);


            WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRecState_CLI> recStateInfo = new WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRecState_CLI>();

            var ret = false;
            uint lastTime = this.__wkDB.GetDownloadFileListLastTime(comDataObject._remoteTimeData.Name);
            uint lastTime_SprSettingLog = this.__wkDB.GetDownloadFileListLastTime_SprList(comDataObject._remoteTimeData.Name);
            // The request starts one past the stored sprinkler-log time: a stored 1000 asks from
            // 1001.
            lastTime_SprSettingLog++;

            // First exchange, record state; a failure here jumps to the final else.
            if (ret = comFunc.GetRecStateInfo(ref recStateInfo, ref errState)) {

                //---------------------------
                // リセットチェック
                //---------------------------
                if (!MySprinklerUty.IsReset(recStateInfo.cmdData.GetCrtTime_Clock())) {
                    // IsReset returning false is treated as a reset device. The original request
                    // is returned so the completion handler can offer a time set.
                    _MyErrorID = ErrorKind.ResetError;
                    e.Result = comDataObject;
                    return false;
                }

                comDataReceived._batteryData = recStateInfo.cmdData.GetBattery_Remain();
                // Log position passed to GetSprinklerAllData.
                ushort sprinklerPos = recStateInfo.cmdData.GetSprinklerPos();

                DownLoadDataInfo myDownLoadDataInfo = new DownLoadDataInfo();
                List<WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetSprinklerLoggingData_Recv_CLI>> myAllGetSprDataList
                    = new List<WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetSprinklerLoggingData_Recv_CLI>>();

                // GetSprinklerAllData fills existing entries by ref, so the list is pre-sized to
                // DefSPRALLDOWNLOADPACKET_COUNT empty packets.
                for (int DLCount = 0; DLCount < WaterSpCLRDLL.WaterSpCLR.DefSPRALLDOWNLOADPACKET_COUNT; DLCount++) {

                    WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetSprinklerLoggingData_Recv_CLI> myComData = new WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetSprinklerLoggingData_Recv_CLI>();
                    myAllGetSprDataList.Add(myComData);

                }

                if (ret = comFunc.GetSprinklerAllData(sprinklerPos,
                                                    lastTime_SprSettingLog,
                                                    ref myAllGetSprDataList,
                                                    ref errState)) {

                    SprLogFileInfoCollection _gSprLogFileInfoCollection = new SprLogFileInfoCollection();

                    bool end_flag = false;
                    AllSprLogFileData dLData = new AllSprLogFileData();
                    dLData.RemoteName = comDataObject._remoteTimeData.Name;
                                        
                    _gSprLogFileInfoCollection.RemoteName = comDataObject._remoteTimeData.Name;

                    // Each packet holds DefSPRONEDOWNLOAD_COUNT entries. Scanning stops at the
                    // first entry whose SprTime is an end or error marker, and end_flag carries
                    // the stop out of both loops.
                    for (int i = 0; i < myAllGetSprDataList.Count; i++) {

                        for (int j = 0; j < WaterSpCLRDLL.WaterSpCLR.DefSPRONEDOWNLOAD_COUNT; j++) {

                            OneSprLogFileData dLOneData = new OneSprLogFileData();

                            if (myAllGetSprDataList[i].cmdData.logData[j].SprTime ==
                                    WaterSpCLRDLL.WaterSpCLR.DefSPRDOWNLOADEND_DATA ||
                                myAllGetSprDataList[i].cmdData.logData[j].SprTime ==
                                    WaterSpCLRDLL.WaterSpCLR.DefSPRDOWNLOADERR_DATA) {

                                //--------------------
                                //-- 情報未設定だったので抜ける
                                end_flag = true;
                                break;
                            }else if(myAllGetSprDataList[i].cmdData.logData[j].SprTime ==
                                    WaterSpCLRDLL.WaterSpCLR.DefSPRDOWNLOADMYEND_DATA){
                                        
                                // The own end marker ends the scan the same way as the end and
                                // error markers above.
                                end_flag = true;
                                break;
                            }

                            // The entry time is derived from the packet's current clock and
                            // progress plus the entry's own SprTime.
                            dLOneData.Time = _gSprLogFileInfoCollection.RetSprinklerLocalTime(
                                                                    myAllGetSprDataList[i].cmdData.GetCrtTime_Clock(),
                                                                           myAllGetSprDataList[i].cmdData.GetCrtTime_Progress(),
                                                                           myAllGetSprDataList[i].cmdData.logData[j].SprTime);

                            //-----------------------
                            //-- 通常もしくは思うように動かなかった散水時間をチェック
                            if (myAllGetSprDataList[i].cmdData.logData[j].SprTimeCount <= WaterSpCLRDLL.WaterSpCLR.DefSPROPENBULBERR_DATA) {

                                // Entries whose SprTimeCount is above DefSPROPENBULBERR_DATA are
                                // skipped but do not end the scan.
                                dLOneData.TimeCount = myAllGetSprDataList[i].cmdData.logData[j].SprTimeCount;
                                dLData.OneSprLog.Add(dLOneData);
                            }

                        }   // for (int j = 0; j < WaterSpCLRDLL.WaterSpCLR.DefSPRONEDOWNLOAD_COUNT; j++)

                        if (end_flag) {
                            break;
                        }
                                                                
                    }
                    // All parsed entries go into one AllSprLogFileData for this remote, and
                    // SetXmlData then writes the collection.
                    _gSprLogFileInfoCollection.Add(dLData);

                    _gSprLogFileInfoCollection.SetXmlData();
                    

                    List<double> tmpBufdl = new List<double>();
                    List<double> tmpBufdlCount = new List<double>();

                    // Flattens times and counts into parallel lists, in collection order.
                    for (int i = 0; i < _gSprLogFileInfoCollection.Count; i++) {
                        for (int j = 0; j < _gSprLogFileInfoCollection[i].OneSprLog.Count; j++) {
                            tmpBufdl.Add(_gSprLogFileInfoCollection[i].OneSprLog[j].Time);
                            tmpBufdlCount.Add(_gSprLogFileInfoCollection[i].OneSprLog[j].TimeCount);
                        }
                    }

                    // The flattened sprinkler log is attached only if a marker ended the scan; if
                    // every packet was full, these fields stay unset.
                    if (end_flag) {
                        myDownLoadDataInfo.DownloadDataRh = myDownLoadDataInfo.BufToXmlData(tmpBufdl.ToArray());
                        myDownLoadDataInfo.DownloadDataRhSecCount = myDownLoadDataInfo.BufToXmlData(tmpBufdlCount.ToArray());
                    }



                } else {

                    // The sprinkler-log exchange failed; nothing more is requested and no file is
                    // written.
                    comDataReceived._comState = rsltFlag;
                    e.Result = comDataReceived;
                    _MyErrorID = SetErr(errState);
                    return rsltFlag;

                }

                if (ret) {

                    // Position passed to GetRhAllData. Its start time, lastTime, is sent as
                    // stored, without the increment the sprinkler log gets.
                    ushort rhPos = recStateInfo.cmdData.GetRhPos();

                    // Used only for its humidity conversion.
                    RemoteTimeData _gRemoteTimeData = new RemoteTimeData();

                    List<WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI>> myAllGetRhDataList
                        = new List<WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI>>();
                    
                    // Pre-sized for the same reason as the sprinkler packets.
                    for (int DLCount = 0; DLCount < WaterSpCLRDLL.WaterSpCLR.DefRHALLDOWNLOADPACKET_COUNT; DLCount++) {
                    
                        WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI> myComData = new WaterSpCLRDLL.WaterSpCLR.AllComData_CLI<WaterSpCLRDLL.WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI>();
                        myAllGetRhDataList.Add(myComData);
                    
                    }

                    if (ret = comFunc.GetRhAllData(rhPos,
                                                    lastTime,
                                                    ref myAllGetRhDataList,
                                                    ref errState)) {

                        List<double> tmpBufhm = new List<double>();
                        List<double> tmpBuftr = new List<double>();
                        List<double> tmpBufge = new List<double>();

                        for (int i = 0; i < myAllGetRhDataList.Count; i++) {

                            //--- 1個のデータで、相対湿度、温度、余裕フィールドが１つのデータとして来るので.
                            //--- 子機の問い合わせは３倍の回数がいるが、データ数は同じ.
                            myDownLoadDataInfo.RemoteName = comDataObject._remoteTimeData.Name;

                            // Each packet overwrites LastTime and Interval, so the values from the
                            // last packet examined are the ones saved.
                            myDownLoadDataInfo.LastTime = myAllGetRhDataList[i].cmdData.GetLastTime();
                            myDownLoadDataInfo.Interval = myAllGetRhDataList[i].cmdData.GetRecInterval();

                            myDownLoadDataInfo.IsCheckedDisp1 = false;
                            myDownLoadDataInfo.IsCheckedDisp2 = true;
                            myDownLoadDataInfo.IsCheckedDisp3 = true;

                            bool end_flag = false;

                            // Each entry yields humidity, temperature and the third field in that
                            // order, and an end marker in any of them stops everything. The lists
                            // can therefore differ by one. For example, three full entries
                            // followed by one with valid humidity and a temperature marker leave 4
                            // humidity values and 3 of each of the others.
                            for (int j = 0; j < WaterSpCLRDLL.WaterSpCLR.DefRHONEDOWNLOAD_COUNT; j++) {

                                if (end_flag = this.IsEndRhData(myAllGetRhDataList[i].cmdData.logData[j].RhData)) break;

                                // Humidity is converted from its raw byte by RetHumidityLevelData.
                                // Temperature and the third field are converted by
                                // DownLoadDataInfo and cast to int before being stored as double.
                                tmpBufhm.Add(_gRemoteTimeData.RetHumidityLevelData(myAllGetRhDataList[i].cmdData.logData[j].RhData));

                                if (end_flag = this.IsEndTemprData(myAllGetRhDataList[i].cmdData.logData[j].TemprData)) break;

                                tmpBuftr.Add(Convert.ToDouble((int)myDownLoadDataInfo.RetTemprData(myAllGetRhDataList[i].cmdData.logData[j].TemprData)));

                                if (end_flag = this.IsEndGeoData(myAllGetRhDataList[i].cmdData.logData[j].GeoData)) break;
                                tmpBufge.Add(Convert.ToDouble((int)myDownLoadDataInfo.RetGeoData(myAllGetRhDataList[i].cmdData.logData[j].GeoData)));

                            }   // for (int j = 0; j < WaterSpCLRDLL.WaterSpCLR.DefRHONEDOWNLOAD_COUNT; j++)
                            if (end_flag) {

                                break;
                            }

                        }   // for (int i = 0; i < myAllGetRhDataList.Count; i++)

                        // The three lists are reversed, so the value received last comes first.
                        List<double> tmpRevBufhm = new List<double>();  // -- 相対湿度
                        for (int i = tmpBufhm.Count - 1; i >= 0; i--) {
                            tmpRevBufhm.Add(tmpBufhm[i]);
                        }
                        tmpBufhm = tmpRevBufhm;

                        List<double> tmpRevBuftr = new List<double>();  // -- 温度
                        for (int i = tmpBuftr.Count - 1; i >= 0; i--) {
                            tmpRevBuftr.Add(tmpBuftr[i]);
                        }
                        tmpBuftr = tmpRevBuftr;

                        List<double> tmpRevBufge = new List<double>();  // -- 余裕フィールド
                        for (int i = tmpBufge.Count - 1; i >= 0; i--) {
                            tmpRevBufge.Add(tmpBufge[i]);
                        }
                        tmpBufge = tmpRevBufge;

                        // If any of the three lists is empty, nothing is saved and NoDataError is
                        // set, but the routine still ends as a success. A first entry whose
                        // humidity is already a marker, for example, leaves all three lists empty.
                        if (tmpBufhm.Count == 0 || tmpBuftr.Count == 0 || tmpBufge.Count == 0) {
                            _MyErrorID = ErrorKind.NoDataError;     // この変数はMessageBox用
                        } else {
                            // Temperature goes to DownloadData, the third field to DownloadData2
                            // and humidity to DownloadData3. SetXmlData then stores them under the
                            // remote's name.
                            myDownLoadDataInfo.DownloadData = myDownLoadDataInfo.BufToXmlData(tmpBuftr.ToArray(), 1);
                            myDownLoadDataInfo.DownloadData2 = myDownLoadDataInfo.BufToXmlData(tmpBufge.ToArray(), 1);
                            myDownLoadDataInfo.DownloadData3 = myDownLoadDataInfo.BufToXmlData(tmpBufhm.ToArray(), 1);

                            myDownLoadDataInfo.SetXmlData(comDataObject._remoteTimeData.Name);

                        }   // if (tmpBufhm.Count == 0 || tmpBuftr.Count == 0 || tmpBufge.Count == 0)

                    } else {

                        // The humidity exchange failed after the sprinkler log had already been
                        // written.
                        comDataReceived._comState = rsltFlag;
                        e.Result = comDataReceived;
                        _MyErrorID = SetErr(errState);
                        return rsltFlag;
                    }

                } else{

                    comDataReceived._comState = rsltFlag;
                    e.Result = comDataReceived;
                    _MyErrorID = SetErr(errState);
                    return rsltFlag;

                }                

            }else{

                // The record-state exchange failed; no log download was attempted.
                comDataReceived._comState = rsltFlag;
                e.Result = comDataReceived;
                _MyErrorID = SetErr(errState);
                return rsltFlag;

            }

            // Reached only after all three exchanges succeeded, including the NoDataError case.
            rsltFlag = true;

            comDataReceived._comState = rsltFlag;
            e.Result = comDataReceived;

            return rsltFlag;
        }

        /// <summary>
        /// True for the three end or error markers of the humidity byte; each one stops the scan in
        /// DownloadDataFuncImp.
        /// </summary>
        private bool IsEndRhData(byte rhData) {

            if (rhData == WaterSpCLRDLL.WaterSpCLR.DefRHENDDATA ||
                rhData == WaterSpCLRDLL.WaterSpCLR.DefRHERRDATA ||
                rhData == WaterSpCLRDLL.WaterSpCLR.DefRHMYENDDATA) {
                return true;
            }

            return false;

        }

        /// <summary>
        /// True for the three end or error markers of the temperature byte.
        /// </summary>
        private bool IsEndTemprData(byte tempr) {

            if (tempr == WaterSpCLRDLL.WaterSpCLR.DefTEMPRENDDATA || 
                tempr == WaterSpCLRDLL.WaterSpCLR.DefTEMPRERRDATA ||
                tempr == WaterSpCLRDLL.WaterSpCLR.DefTEMPRMYENDDATA) {

                return true;
            }

            return false;

        }

        /// <summary>
        /// True for the three end or error markers of the third field's byte.
        /// </summary>
        private bool IsEndGeoData(byte geo) {

            if (geo == WaterSpCLRDLL.WaterSpCLR.DefGEOENDDATA ||
                geo == WaterSpCLRDLL.WaterSpCLR.DefGEOERRDATA ||
                geo == WaterSpCLRDLL.WaterSpCLR.DefGEOMYENDDATA) {
                return true;
            }

            return false;

        }

        //=======================================================
        /// <summary>
        /// 時刻設定
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        //=======================================================
        private bool SetTimeFuncImp(ComDataObject comDataObject, DoWorkEventArgs e) {

            // Sets the remote's clock over the stored route. errState keeps the code from the last
            // attempt, and _MyErrorID changes only on failure.
            bool rsltFlag = false;
            int errState = 0;

            RegistRouteInfo registRouteInfo = this.__wkDB.MyConnectList.GetRouteInfo(comDataObject._remoteTimeData.Name);

            ComDataObject comDataReceived = new ComDataObject();

            ComFunc_USB comFunc = new ComFunc_USB();

            comFunc.SetRouteInfo(registRouteInfo.GroupID ,
                                registRouteInfo.ChannelID,
                                registRouteInfo.HopLength,
                                registRouteInfo.DeviceRoute);


            // At most two attempts; the loop stops at the first success.
            for( int wkI = 0; wkI < 2; wkI++ ){

                rsltFlag = comFunc.SetTime(ref errState);
                if (rsltFlag) {
                    break;
                }

            }
            
            comDataReceived._comState = rsltFlag;
            e.Result = comDataReceived;

            if (!rsltFlag) {
                _MyErrorID = SetErr(errState);
            }
            return rsltFlag;
        }

        //=======================================================
        /// <summary>
        /// 散水設定
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        //=======================================================
        private bool SetSprDataFuncImp(ComDataObject comDataObject, DoWorkEventArgs e) {

            // Sends the sprinkler schedule. For sending, humidity thresholds in the caller's
            // RemoteTimeData are replaced by raw values; afterwards they are restored. The
            // caller's object thus ends up holding clamped display values whether or not the send
            // worked: an entry holding -5 is sent as the raw value for 0 and reads 0 afterwards.
            bool rsltFlag = false;
            int errState = 0;

            RegistRouteInfo registRouteInfo = this.__wkDB.MyConnectList.GetRouteInfo(comDataObject._remoteTimeData.Name);

            RemoteTimeData remoteTimeData = new RemoteTimeData();
            ComDataObject comDataReceived = new ComDataObject();

            // 湿度下限値をチェック
            for (int i = 0; i < comDataObject._remoteTimeData.AllTimeData.Count; i++) {

                TimeDataInfo newTimeData = new TimeDataInfo();
                remoteTimeData.AllTimeData.Add(newTimeData);

                double hData = comDataObject._remoteTimeData.AllTimeData[i].HumidityData;
                // Negative thresholds are clamped to 0 before conversion.
                if (hData < 0) {

                    hData = 0;
                }
                remoteTimeData.AllTimeData[i].HumidityData = hData;
                comDataObject._remoteTimeData.AllTimeData[i].HumidityData
                    = remoteTimeData.RetHumidityRowData(hData);
            }

            ComFunc_USB comFunc = new ComFunc_USB();

            comFunc.SetRouteInfo(registRouteInfo.GroupID ,
                                registRouteInfo.ChannelID,
                                registRouteInfo.HopLength,
                                registRouteInfo.DeviceRoute);

            for( int wkI = 0; wkI < 2; wkI++ ){

                rsltFlag = comFunc.SetSprinklerInfo(comDataObject._remoteTimeData, ref errState);
                if (rsltFlag) {
                    break;
                }
            }

            // Puts back the clamped values that the raw ones replaced for sending, then calls
            // SetTimeInfo on the caller's object.
            for (int i = 0; i < comDataObject._remoteTimeData.AllTimeData.Count; i++) {
                comDataObject._remoteTimeData.AllTimeData[i].HumidityData = remoteTimeData.AllTimeData[i].HumidityData;
            }
            comDataObject._remoteTimeData.SetTimeInfo();

            comDataReceived._comState = rsltFlag;
            e.Result = comDataReceived;

            if (!rsltFlag) {
                _MyErrorID = SetErr(errState);
            }
            return rsltFlag;

        }

        /// <summary>
        /// Opens the valve with _closeTime, then keeps the worker alive for the countdown,
        /// reporting once per second. Only a cancel sends a close command; when the countdown
        /// reaches 0, the routine just ends. If the valve did not open, the countdown is skipped
        /// and _MyErrorID comes from the last attempt.
        /// </summary>
        private bool ManualOpenBulbImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {

            bool rsltFlag = false;
            int errState = 0;

            AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();

            ComDataObject comDataReceived = new ComDataObject();

            ComFunc_USB comFunc = new ComFunc_USB();

            // The route comes from the shared database instance, as in the other routines.
            RegistRouteInfo registInfo = allFileDataBase.MyConnectList.GetRouteInfo(comDataObject._remoteTimeData.Name);
            comFunc.SetRouteInfo(registInfo.GroupID,
                                registInfo.ChannelID,
                                registInfo.HopLength,
                                registInfo.DeviceRoute);

            //送受信を2回やってみる （1回目は失敗の可能性大）
            for (int wkI = 0; wkI < 2; wkI++) {

                rsltFlag = comFunc.OpenBulb(comDataObject._closeTime, ref errState);

                if (rsltFlag) {
                    break;
                }
            }
            // sender is the dialog's _bw, which bw_DoWork passes in.
            BackgroundWorker bWorker = sender as BackgroundWorker;

            if (rsltFlag) {

                // _remainTime is shared with the UI thread, which reads it in SprinklerComMes.
                while (_remainTime > 0) {

                    // Checked once per second, so after a Stop click the close is sent within
                    // about one second.
                    if (bWorker.CancellationPending) {
                        // With e.Cancel set, the completion handler takes the Cancelled branch and
                        // never reads e.Result.
                        e.Cancel = true;

                        //ここで閉める
                        //送受信を3回やってみる （CancelButtonで、途中にはいることがあるだろう）
                        for (int wkI = 0; wkI < 3; wkI++) {
                            // Up to three close attempts. Their errState does not reach
                            // _MyErrorID, because rsltFlag is still true from the open.
                            if (comFunc.CloseBulb(ref errState)) {
                                break;
                            }
                        }

                        break;
                    }

                    // One tick per second; with _remainTime at 179 the loop runs 179 times. The
                    // post-decrement takes effect before ReportProgress is called, so when the UI
                    // handler reads _remainTime it holds at most one less than the reported value:
                    // 178 or lower for a report of 179.
                    Thread.Sleep(1000);

                    // 減らす前の残り時間を通知する
                    // bw_ProgressChanged does not use the number passed here; SprinklerComMes
                    // reads _remainTime itself on the UI thread.
                    bWorker.ReportProgress(_remainTime--);
                }
            }

            if (!rsltFlag) {
                _MyErrorID = SetErr(errState);
            }

            comDataReceived._comState = rsltFlag;
            e.Result = comDataReceived;

            return rsltFlag;
        }

        /// <summary>
        /// Retries Add_Remote every two seconds until it succeeds, Stop is pressed, or more than
        /// Define.MAX_REGISTWAITTIME whole seconds have passed. Elapsed time is counted in integer
        /// seconds, so 1999 ms counts as 1. The outcome goes out through _comState, e.Result (the
        /// request object itself) and ThreadResult.
        /// </summary>
        private bool RegistRemoteImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {

            bool rsltFlag = false;
            int errState = 0;

            MyAppData myApp = new MyAppData();

            RemoteData remoteData = new RemoteData();
            remoteData.Name = comDataObject._remoteName;
            // The request carries the new RemoteData, so Add_Remote can fill it by ref and the
            // completion handler can save it.
            comDataObject._remoteData = remoteData;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            while (!rsltFlag) {

                // Stops without setting e.Cancel, so the outcome is handled as an unsuccessful
                // registration.
                if (_bw.CancellationPending) {
                    break;
                }

                // The dialog itself is passed to Add_Remote.
                rsltFlag = myApp.MyRemoteInfoCollection.Add_Remote(ref comDataObject._remoteData, comDataObject._repeaterDataList, this, ref errState);
                if (rsltFlag) {
                    break;
                }

                //  1000=1秒
                //  600秒=10分
                if ((stopwatch.ElapsedMilliseconds / 1000) > Define.MAX_REGISTWAITTIME || rsltFlag == true) {
                    break;
                }

                Thread.Sleep(2000);   // ウェイトを入れるとLongClickが失敗することがある
            }

            if (rsltFlag) {

                // 中継機登録をいっしょに使用するケース.
                if (comDataObject._repeaterDataList != null) {

                    // With a repeater list, the remote is also added to the connect list, and each
                    // repeater is inserted for it. If the connect list refuses the remote, the
                    // whole registration counts as failed, and _MyErrorID is left unchanged.
                    AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();
                    if (allFileDataBase.MyConnectList.Add_Remote(comDataObject._remoteData)) {	// マスタに登録できた時.

                        foreach (RepeaterData repeaterData in comDataObject._repeaterDataList) {
                            allFileDataBase.MyConnectList.Insert_Repeater(repeaterData, remoteData);
                        }
                    } else {	// 登録できなかった

                        rsltFlag = false;
                    }
                }
            } else {
                // Error code from the last Add_Remote attempt. With no attempt made, for example a
                // Stop before the first one, errState is 0, which maps to ComError.
                _MyErrorID = SetErr(errState);
            }

            if (e != null) {
                comDataObject._comState = rsltFlag;
                e.Result = comDataObject;
            }
            // Read by bw_RunWorkerCompleted after the worker has ended.
            ThreadResult = rsltFlag;


            return rsltFlag;

        }

        /// <summary>
        /// Same retry loop as RegistRemoteImp, but using Repair_Remote with the stored route. Here
        /// a Stop sets e.Cancel, so the completion handler treats it as a cancellation.
        /// </summary>
        private bool RepairRemoteImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {

            bool rsltFlag = false;
            int errState = 0;

            MyAppData myApp = new MyAppData();

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            while (!rsltFlag) {

                if (this._bw.CancellationPending) {
                    e.Cancel = true;
                    break;
                }

                rsltFlag = myApp.MyRemoteInfoCollection.Repair_Remote(comDataObject._remoteData, 
                    comDataObject._registRouteInfo, 
                    this,   // .DialogResult で見に行くため.こっちは処理が終わらないと、見に来ない
                    ref errState);
                if (rsltFlag) {
                    break;
                }

                //  1000=1秒
                //  600秒=10分
                if ((stopwatch.ElapsedMilliseconds / 1000) > Define.MAX_REGISTWAITTIME || rsltFlag == true) {
                    break;
                }

                System.Threading.Thread.Sleep(2000);   // ウェイトを入れるとLongClickが失敗することがある
            }

            stopwatch.Stop();

            if (e != null) {
                comDataObject._comState = rsltFlag;
                e.Result = comDataObject;
            }

            if (!rsltFlag) {
                _MyErrorID = SetErr(errState);
            }

            this.ThreadResult = rsltFlag;

            return rsltFlag;

        }

        //=======================================================
        /// <summary>
        /// 子機無線通信テスト
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        //=======================================================
        private bool RegistRemoteComTestImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {


            // Runs the radio test along the remote's stored route. rcvRssi holds one signal value
            // per hop and is sized for the maximum hop count.
            bool rsltFlag = false;
            int errState = 0;

            // A fresh result object; unlike registration, the request is not handed back.
            ComDataObject retCom = new ComDataObject();

            AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();
            
            // Looked up by name; null means no stored route, so no test is made, errState stays 0
            // and the failure maps to ComError.
            RegistRouteInfo wkInfo = allFileDataBase.MyConnectList.GetRouteInfo(comDataObject._remoteName);
            if (wkInfo != null) {
                
                ComFunc_USB comFunc = new ComFunc_USB();

                ushort[] rcvFrom = new ushort[WaterSpCLRDLL.WaterSpCLR.DefMAXHOP_COUNT];
                ushort[] rcvTo = new ushort[WaterSpCLRDLL.WaterSpCLR.DefMAXHOP_COUNT];
                sbyte[] rcvRssi = new sbyte[WaterSpCLRDLL.WaterSpCLR.DefMAXHOP_COUNT];
                DataInfo rcvDataInfo = new DataInfo();


                for( int dlCount = 0; dlCount < 2; dlCount++ ){

                    // Up to two tries. Only a successful test updates the stored result, using the
                    // per-hop rcvRssi values and the route's HopLength.
                    if (rsltFlag = comFunc.RemoteComTest(wkInfo , ref rcvFrom, ref rcvTo, ref rcvRssi, ref rcvDataInfo, ref errState)) {
                        //----------------
                        //-- データベース更新
                        allFileDataBase.MyConnectList.SetComTestResult(comDataObject._remoteName, rcvRssi, wkInfo.HopLength);
                    }

                    if (rsltFlag) {
                        break;
                    }
                }

            }

            retCom._comState = rsltFlag;
            e.Result = retCom;

            if (!rsltFlag) {
                _MyErrorID = SetErr(errState);
            }

            return rsltFlag;

        }

        //=======================================================
        /// <summary>
        /// 中継機登録
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        //=======================================================
        private bool RegistRepeaterImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {

            // Registers the first repeater in the list with a single Add_Repeater call, with no
            // retry loop and no cancellation check. The outcome is carried only by ThreadResult;
            // _MyErrorID is not set, and e.Result is always the request.
            bool rsltFlag = false;

            MyAppData myApp = new MyAppData();

            comDataObject._repeaterData = comDataObject._repeaterDataList[0];

            // 中継機子機無線通信テスト用にダミーの子機データを作っておく
            RemoteData remoteData = new RemoteData();
            remoteData.Name = comDataObject._remoteName;
            comDataObject._remoteData = remoteData;

            rsltFlag = myApp.MyRepeaterInfoCollection.Add_Repeater(ref comDataObject._repeaterData, this);

            e.Result = comDataObject;
            this.ThreadResult = rsltFlag;

            return rsltFlag;

        }

        //=======================================================
        /// <summary>
        /// 中継機前方子機無線通信テスト
        /// </summary>
        /// <param name="comDataObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        //=======================================================
        private bool RegistRepeaterComTestImp(ComDataObject comDataObject, DoWorkEventArgs e, object sender) {

            // The repeater radio test uses the same route lookup and test as the remote one, keyed
            // by _remoteName.
            return RegistRemoteComTestImp(comDataObject, e, sender);
        }


        //=======================================================
        /// <summary>
        /// 散水中の子機に表示されるコメント
        /// </summary>
        //=======================================================
        public void SprinklerComMes() {

            // Above 60 seconds, the time is shown in whole minutes by integer division, so 179
            // gives 2. At 60 or below it is shown in seconds, and DispRemoteName then adds the
            // remote's name.
            string comment = "";
            if (_remainTime > 60) {
                comment = "水をまいています...\r\n   "
                         + string.Format("残り {0:s} {1:d}{2:s} です。",
                                        "およそ", _remainTime / 60, "分");

            } else {
                comment = "水をまいています...\r\n\t"
                    + string.Format("残り {0:s} {1:d}{2:s} です。", "", _remainTime, "秒");
            }

            comment = MySprinklerUty.DispRemoteName(this._remoteName_OpenBulb, comment);
            SetMesText(comment);

        }

//=============================================================================
/// <summary>
/// 通信のエラー値をErrorKindに変換する
/// </summary>
/// <param name="errCode"></param>
///=============================================================================
        public ErrorKind SetErr(int errCode) {

            // Maps the link's error code to ErrorKind. 0xE00A is tested before the 0xE000 to
            // 0xE00F range, so it gives RemoteComError, while the rest of that range and 0x1005
            // give BaseComError; in that condition && binds tighter than ||. Any other code,
            // including 0, gives ComError, and NoError is never returned.
            if (errCode == 0x1001) {
                // 子機の返事がないので再試行
                return ErrorKind.ComError1;
            } else if (errCode == 0x1002) {
                // エラーが返ってきたので再試行。
                return ErrorKind.ComError2;
            } else if (errCode == 0x1003) {
                // タイムアウト　子機応答無し
                return ErrorKind.RemoteResError;
            } else if (errCode == 0x1004) {
                // 応答がextra_errのものだった場合　またはエラー通知
                return ErrorKind.ComError4;
            } else if (errCode == 0xE00A) {
                return ErrorKind.RemoteComError;
            } else if (errCode == 0x1005 || errCode >= 0xE000 && errCode <= 0xE00F) { // 親機ドングルエラー
                return ErrorKind.BaseComError;
            } else {
                return ErrorKind.ComError;
            }

        }
    }
}
