/*
 * Central definitions for the application. Define holds compile-time constants: data file and
 * folder names, limits and scales, UI captions and user messages. Each Define instance builds
 * absolute paths from the folder of the executing assembly, and GetErr turns numeric communication
 * error codes into display text. BackupData creates a fresh Define on every call to find folders,
 * so the two classes share nothing beyond those derived paths. CreateBackupDirectory moves a
 * remote's whole data folder into a timestamped folder under a given backup root. MoveDownloadFile
 * shuttles a remote's download XML files between its live Download folder and its backup Download
 * folder, using a cut-off from RetOneRemoteLastTime: the last listed file's LastTime minus the
 * GraphDispInterval setting in days.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Sprinkler
{
    /// <summary>
    /// アプリケーションで使用される定数定義クラスです
    /// </summary>
    public class Define
    {
        /// <summary>アプリケーションの名称です</summary>
        public const string MyAppName = "散水レコーダ for Windows";
        /// <summary>メッセージボックスのタイトルです（アプリケーションの名称）</summary>
        public const string appName = MyAppName;
        /// <summary>メッセージボックスのタイトルです（アプリケーションの名称）</summary>
        public const string RECO_TITLE = MyAppName;
    	/// <summary>データベースファイル格納フォルダ名です</summary>
        public const string MyDataBasePath = "xmldata~system";
    	/// <summary>バックアップファイル格納フォルダ名です</summary>
        public const string MyBackupDataBasePath = "xmlbackupdata";
    	/// <summary>親機情報ファイル名です</summary>
        private const string parentInfo_Xml_f = "ParentInfo.xml";
    	/// <summary>子機情報ファイル名です</summary>
        private const string remoteInfo_Xml_f = "RemoteInfo.xml";
    	/// <summary>中継機情報ファイル名です</summary>
        private const string repeaterInfo_Xml_f = "RepeaterInfo.xml";
        /// <summary>設定情報（詳細設定）ファイル名です</summary>
        private const string softSettingsInfo_Xml_f = "SoftSettingsInfo.xml";
        /// <summary>子機データダウンロードファイル格納フォルダ名です</summary>
        public const string downloadDir_d = "Download";
        /// <summary>登録情報管理ファイル名です</summary>
        public const string connectInfo_Xml_f = "RegistInfo.xml";
        /// <summary>水やり予定時間設定管理ファイル名です</summary>
        public const string reserveTimeInfo_Xml_f = "ReserveTimeInfo.xml";
        /// <summary>散水記録管理ファイル名です</summary>
        public const string sprlogInfo_Xml_f = "SprLogFileInfo.xml";
        /// <summary>子機データダウンロードファイル管理ファイル名です</summary>
        public const string downloadfileInfo_f = "DownloadFileInfo";      // __YM#.xml
        /// <summary>散水設定データ管理ファイル名です</summary>
        public const string sprSettingsInfo_Xml_f = "SprSettingsInfo.xml";
        // 拡張子
        /// <summary>xmlファイルの拡張子です</summary>
        public const string ExtXML = ".xml";
        // 画像ファイル
	    /// <summary>登録完了アイコンのファイル名です</summary>
        private const string wirImage1_f = "wirImage1.png";
        /// <summary>実験中アイコンのファイル名です</summary>
        private const string wirImage2_f = "wirImage2.png";
        /// <summary>測定終了アイコンのファイル名です</summary>
        private const string wirImage3_f = "wirImage3.png";
        /// <summary>登録無しアイコンのファイル名です</summary>
        private const string wirImage4_f = "wirImage4.png";
        /// <summary>Errorアイコンのファイル名です</summary>
        private const string wirImage5_f = "wirImage5.png";
        /// <summary>登録無しアイコンのファイル名です</summary>
        private const string wirNoImage_f = "wirNoImage.png";
        /// <summary>親機アイコンのファイル名です</summary>
        private const string parentImage_f = "Parent.png";
        /// <summary>子機アイコンのファイル名です</summary>
        private const string remoteImage_f = "Remote.png";
        /// <summary>中継機アイコンのファイル名です</summary>
        private const string repeaterImage_f = "repeaterImage.png";
        /// <summary>印刷時のグラフ画像ファイル名です</summary>
        private const string graphPrintImage_f = "~printImage.png";
        /// <summary>水分判定線表示ファイル名です</summary>
        private const string rhDataImage_f = "reserve.png";
        // 画像キーワード
        /// <summary>画像のキーワードです</summary>
        public const string componentImagestr_Uri = "/Sprinkler;component/Images/";
        // 散水記録
        /// <summary>1記録テキスト情報表示形式（西暦）です</summary>
        public const string RECSTART_TEXT_YMD = "yyyy/MM/dd HH:mm:ss";
        // 定数をまとめる
        /// <summary>水やり時間設定値の数です</summary>
        public const int timeSettingsCount = 4;
        /// <summary>データの読み込みに失敗した場合の値です</summary>
        public const double GRAPH_ERRORDATA = double.MaxValue;

        /// <summary>有効チャネル数のchを独自に定義しています</summary>
        public const int DefChCount = 3;

        /// <summary>ファイルパスの最大長（MAX_PATH）</summary>
        public const int MAX_PATH = 256;
        /// <summary>登録する際の名称の最大値</summary>
        public const int REGIST_NAME_MAXLEN = 100;
        // マルチ時刻設定
        /// <summary>マルチ時刻設定の上限値です</summary>
        public const int MaxTimeSettingsCount = 10;
        /// <summary>水やり判定線の最大値です</summary>
        public const double RHMaxData = 10.0;
        /// <summary>水やり判定線の最小値です</summary>
        public const double RHMinData = 0.0;
        /// <summary>水やり判定線の間隔です</summary>
        public const double RHSetMargin = 0.0;

        // Yscale
        /// <summary>温度スケールの上限値です</summary>
        public const double UP_LIMIT = 60.0;
        /// <summary>温度スケールの下限値です</summary>
        public const double LOW_LIMIT = -9.0;
        /// <summary>グラフ右上限値です</summary>
        public const double UP_RH_LIMIT = 162.0;
        /// <summary>グラフ右下限値です</summary>
        public const double LOW_RH_LIMIT = 15.0;

        //Battery
        /// <summary>電池残量の警告を出す値です</summary>
        public const byte BAT_WARNING_LIMIT = 100;
        /// <summary>電池の交換を促す値です</summary>
        public const byte BAT_CHANGE_LIMIT = 89;

        // 散水レコーダ
        /// <summary>一度に送受信する水やり設定の最大数です</summary>
        public const int DefMaxSendSprCount = 62;
        /// <summary>デフォルトの記録間隔（600s=10分間隔）です</summary>
        public const double DefRecInterval = 600.0;
        /// <summary>10分間の秒数です</summary>
        public const int TM_10MINUTES = 600;

        /// <summary>子機の最大登録台数です</summary>
        public const int MAX_REMOTE_REGCOUNT = 60;
        /// <summary>中継機の最大登録台数です</summary>
        public const int MAX_REPEATER_REGCOUNT = 60;
        /// <summary>アプリケーション上で指定できる散水記録機の水やり時間の最大値です</summary>
        public const int MAX_SPRINKLERTIME = 999;
        /// <summary>アプリケーション上で指定できる通信タイムアウト時間の上限値です</summary>
        public const int MAX_REGISTWAITTIME = 600;

        // 通信エラー定義
        /// <summary>成功を示すコードです</summary>
        public const int COM_SUCCESS = 100;
        /// <summary>ワイヤレスドングルと親機のエラーを示すコードです</summary>
        public const int ERRCODE_FP = 1100;
        /// <summary>通信系エラーを示すコードです</summary>
        public const int ERRCODE_COM = 1000;
        /// <summary>指定した登録数を越えた場合のエラーを示すコードです</summary>
        public const int ERRCODE_MAXGROUP = 1200;
        /// <summary>最大登録数です</summary>
        public const int MAXGROUP = 60;
        /// <summary>最大周波数数です</summary>
        public const int MAXFREQ = 128;
        /// <summary>最大中継機周波数数です</summary>
        public const int MAXREPEATERFREQ = 16;
        /// <summary>１ホップ分の通信時間です</summary>
        public const double MINCOMTIME_ONEHOP = 0.33;

        // TextBox BackgroundColor
        /// <summary>よく使われる背景色のリソースキーです</summary>
        public const string REMOTENAMEBACK_COLOR = "RemoteNameBackground";
        /// <summary>選択時の背景色のリソースキーです</summary>
        public const string REMOTENAMESELECT_COLOR = "RemoteNameSelectBackground";
        /// <summary>グラフの名称表示のマージンです</summary>
        public const double DefNameMargin = 40.0;
        /// <summary>グラフのY方向のマージン（左右表示軸の温度流用方式）です</summary>
		public const double DefYMargin = 40.0;
        /// <summary>グラフのX方向のマージン（左右表示軸の温度流用方式）です</summary>
        public const double DefXMargin = 40.0;
        /// <summary>水分判定データ表示エリアのX座標マージンです</summary>
        public const double DefRhMargin = 25.0;
        /// <summary>グラフのY方向の最小流用値です</summary>
		public const double DefYScaleMin = 1.0;
        /// <summary>子機一覧の表示の1列幅です（ScrollViewerの幅と合わせる）</summary>
        public const double DefRemoteColumnWidth = 350.0;
        /// <summary>散水グラフ画面の最大表示枠（高さ）です</summary>
        public const double DefMaxWindowHeight = 200.0;
        /// <summary>HelpChm画面の最大表示枠（高さ）です（-200[散水グラフ画面の最大表示枠（高さ）]+48mm）</summary>
        public const double DefMaxWindowWidth = 100.0;

        // 操作ログ
        /// <summary>ファイル設定操作時を表すファイルＩＤです</summary>
        public const int OpFileID_File = 1;
        /// <summary>子機操作時を表すファイルＩＤです</summary>
        public const int OpFileID_Remote = 2;

        // CSV出力
        /// <summary>エンコードの種類です</summary>
        public const int CSV_ENCODEDATA = 932;
        /// <summary>グラフのX軸の気温を表すキーワードです</summary>
        public const string TEMPRSTR = "気温（℃）";
        /// <summary>グラフのX軸の地温を表すキーワードです</summary>
        public const string GEOSTR = "地温（℃）";
        /// <summary>グラフの水分レベルを表すキーワードです</summary>
        public const string RHSTR = "水分レベル";
        /// <summary>グラフのY軸の水やり時間を表すキーワードです</summary>
        public const string RHTIMESTR = "水やり時間（秒）";
        /// <summary>グラフのX軸の単位を表すキーワードです</summary>
        public const string TEMPRUNIT = "気温";
        /// <summary>グラフのY軸の単位を表すキーワードです</summary>
        public const string GEOUNIT = "地温";
        /// <summary>グラフのR軸の単位を表すキーワードです</summary>
        public const string RHSUNIT = "水分";
        /// <summary>グラフのY軸の記録日時を表すキーワードです</summary>
        public const string RECTIMESTR = "記録日時";
        /// <summary>秒を表すキーワードです</summary>
        public const string SECSTR = "秒";
        /// <summary>分を表すキーワードです</summary>
        public const string MINSTR = "分";
        /// <summary>日を表すキーワードです</summary>
        public const string DAYSTR = "日";
        /// <summary>親機を表すキーワードです</summary>
        public const string PARENTMODULE = "親機";
        /// <summary>子機を表すキーワードです</summary>
        public const string REMOTEMODULE = "子機";

        // ListName
        /// <summary>一覧の名称を表すグラフのキーワードです</summary>
        public const string LISTNAME_GRAPH = "グラフ";
        /// <summary>一覧の名称を表す記録データと水やり記録のキーワードです</summary>
        public const string LISTNAME_MARGEDATA = "記録データ／水やり記録一覧";
        /// <summary>一覧の名称を表す記録データのキーワードです</summary>
        public const string LISTNAME_RECDATA = "記録データ一覧";
        /// <summary>一覧の名称を表す水やり記録のキーワードです</summary>
        public const string LISTNAME_SPRDATA = "水やり記録一覧";

        /// <summary>フォントの指定です</summary>
        public const string FONT_MEIRYO = "メイリオ";
        /// <summary>詳細設定の水やり開閉ボタンを一緒に表すキーワードです</summary>
        public const string DETAILSETTINGS_COLUMN_SPR = "水やり";
        /// <summary>詳細設定の水やり開閉ボタンを一緒に表すキーワードです</summary>
        public const string DETAILSETTINGS_COLUMN_SPRSET = "水やり設定";

        // メッセージ
        /// <summary>水やり設定を行う際に利用者に促す注意のメッセージです</summary>
        public const string NODOWNLOADDATA_MES =
            "水やり設定をするためには設定基準となる記録データが子機に\n" +
            "既に記録されている必要があります。\n\n" +
            "記録間隔は10分間です。\n" +
            "子機本体を設置後、必要な時間分の記録データが記録された後に\n" +
            "データを吸い上げて表示されるグラフの水分レベルを元にして\n" +
            "水やり設定をしてください。";
        /// <summary>グラフデータをCSV化する際に利用者に促す注意のメッセージです</summary>
        public const string DRAGDROP_MES =
            "このアイコンを下のメニューにドラッグ＆ドロップします。";

        // 開閉弁
        /// <summary>開閉弁操作中に表示させるメッセージです</summary>
        public const string MANOPENBULB_MES =
            "水をまいています...";
        /// <summary>
        /// The word for "about" or "approximately", a qualifier that goes with the approximate
        /// remaining-time wording shown while the valve is open.
        /// </summary>
        public const string MANOPENBULB_ABOUTSTR =
            "およそ";
        /// <summary>水やりの経過の中で表示するメッセージです（{0:s}1秒 or {1:d}分をキーワードで表示する）</summary>
        public const string MANOPENBULB_REMAIN_MES =
            "残り {0:s} {1:d}{2:s} です。";
        /// <summary>水やり終了を促す際に表示するメッセージです</summary>
        public const string MANOPENBULB_STOP_MES =
            "\r\n水やりが終わりました。";

        // 通信
        /// <summary>吸い上げ開始を促す際に表示させるメッセージです</summary>
        public const string DOWNLOADRECDATA_CONFIRMMES =
            "データを吸い上げます。 よろしいですか？";
        /// <summary>吸い上げ実施中に表示させるメッセージです</summary>
        public const string DOWNLOADRECDATA_MES =
            "データを吸い上げています...";
        /// <summary>吸い上げを行った際に吸い上げの間隔を超えた際に利用者に注意を促すメッセージです</summary>
        public const string OVER_DOWNLOADINTERVAL_MES =
            "前回データを吸い上げてから{0:d}日間、経過しています。\n\n" +
            "散水レコーダに保存できるデータは最大10日分です。\n" +
            "10日間より前のデータを保存したい場合は必ずデータを吸い上げてください。";
        /// <summary>通信が成功した際に利用者に促すメッセージです</summary>
        public const string COMSUCCESS_MES =
            "通信が終わりました。";
        /// <summary>通信が失敗した際に利用者に促すための部分的なメッセージです</summary>
        public const string COMERROR_MES =
            "通信に失敗しました。";
        /// <summary>親機と通信できない際に利用者に促すメッセージです</summary>
        public const string COM_DONGLE_PARENT_ERROR =
            "親機がパソコンと通信できません。\n既にパソコンに接続されている場合は、親機をパソコンに挿し直してください。";
        /// <summary>親機に中継機として登録されているワイヤレスドングルを接続した場合のメッセージです</summary>
        public const string COM_DONGLE_REPEATER_ERROR =
            "パソコンに中継機が接続されています。\n無線通信をするためには親機をパソコンに接続してください。";

        /// <summary>時刻の設定の際に表示させるメッセージです</summary>
        public const string SETTIME_MES =
            "選択されている子機にパソコンの時刻を再設定します。\r\n" +
            "パソコンの時間を確認をしてください。\n\n" +
            "注意 ！！\n" +
            "時刻を設定すると以前受信した記録データと時刻がずれる\n場合があります。\n\n" +
            "よろしいですか？";

        /// <summary>水やり記録機に毎日を表すキーワードです</summary>
        public const string EVERYDAY = "毎日";
        /// <summary>水やりの予約をさせる際に表示させるメッセージの一部です</summary>
        public const string SENDSPRRESERVETIME =
            "水やり予定時間を送信します。　よろしいですか？";
        /// <summary>設定済みの水やり時間を削除する際に表示されるメッセージです</summary>
        public const string DELSPRRESERVE =
            "水やり予定時間を全て削除します。\n\nよろしいですか？";

        // 水分判定線
        /// <summary>指定された水分判定値が誤っている際に表示されるエラーメッセージです</summary>
        public const string SETHUMIDATA_ERROR =
            "指定された水分判定値が誤っています。\n" +
            "まだデータを吸い上げていない場合にはデータを吸い上げ後、\n" +
            "再度設定をしてください。";
        /// <summary>通信中にリセットされた場合のメッセージです</summary>
        public const string MES_SETTIMETODOWNLOAD =
            "子機の時刻を設定しました。\nもう一度、吸い上げをしてください。";
        // 定義値以上の表示がかのうかチェック
        /// <summary>水やり時間の最大値を超えた場合に表示するメッセージです</summary>
        public const string MAX_SPRINKLERTIME_ERROR =
            "水やり時間は{0:d1}分以内に設定してください。";
        /// <summary>水分判定値の最大値を超えた場合に表示するメッセージです</summary>
        public const string LIMIT_SPRJUDGEDATA_ERROR =
            "水分判定量は0～10.0以内に設定してください。";

        // 登録/削除
        /// <summary>親機を削除する際に警告を表示するメッセージです</summary>
        public const string DEL_PARENT_CONFIRM =
        "親機を削除するとこのシステム全ての通信ができなくなります。\n" +
        "再度、登録済みの子機と通信をするためには\n" +
        "削除後に新しい親機をパソコンに接続してください。\n\n" +
        "よろしいですか？";
        /// <summary>親機が既に存在すると利用者に促すメッセージです</summary>
        public const string EXIST_PARENT_DEL =
        "既に親機が登録されています。\n" +
        "親機を交換したい場合は［詳細設定］画面で親機を削除してください。";
        /// <summary>親機未登録の場合のエラーメッセージです</summary>
        public const string ERROR_NOEXIST_PARENT_SYSTEM =
            "親機が登録されていません。\n" +
            "通信をするためには親機を登録する必要があります。\n" +
            "親機をパソコンに接続してください。";
        /// <summary>親機未登録の場合かつワイヤレスドングルの接続がされているが親機としてシステムに登録されていない場合のエラーメッセージです</summary>
        public const string ERROR_NOEXIST_PARENT =
            "ワイヤレスドングルがパソコンに接続されています。\n" +
            "最初にこのワイヤレスドングルを親機として登録する必要がありますので、\n" +
            "もう一度ワイヤレスドングルを挿し直してください。";
        /// <summary>指定された子機が未登録の場合のエラーメッセージです</summary>
        public const string ERROR_NOEXIST_REMOTE =
            "指定された子機は登録されていません。";
        /// <summary>指定された子機が登録済みの場合のエラーメッセージです</summary>
        public const string ERROR_EXIST_REMOTE =
            "指定された子機は既に登録されています。";
        /// <summary>指定された中継機が未登録の場合のエラーメッセージです</summary>
        public const string ERROR_NOEXIST_REPEATER =
            "指定された中継機は登録されていません。";
        /// <summary>指定された中継機が登録済みの場合のエラーメッセージです</summary>
        public const string ERROR_EXIST_REPEATER =
            "指定された中継機は既に登録されています。";
        /// <summary>ワイヤレスドングルが接続されていない場合のエラーメッセージです</summary>
        public const string ERROR_DONGLE_COM =
            "親機がパソコンに接続されていません。";
        /// <summary>接続されているワイヤレスドングルが親機として既存で登録されている場合のエラーメッセージです</summary>
        public const string ERROR_DUPPARENT =
            "このワイヤレスドングルは既にこのシステムに親機として登録されています。";
        /// <summary>接続されている中継機が子機として既存で登録されている場合のエラーメッセージです</summary>
        public const string ERROR_DUPSERIALID_REPEATER =
            "この中継機は既にこのシステムに別の名前で登録されています。\n" +
            "重複する登録済みの中継機は通信ができなくなります。\n\n" +
            "よろしいですか？";

        /// <summary>ワイヤレスドングルが未登録の場合のエラーメッセージです</summary>
        public const string ERROR_REGIST_PARENT =
            "最初にワイヤレスドングルを親機として登録する必要があります。\n" +
            "パソコンにワイヤレスドングルを挿してください。\n\n" +
            "既にワイヤレスドングルをパソコンに接続してある場合は\n" +
            "ワイヤレスドングルを挿し直してください。";
        /// <summary>子機登録に失敗した場合のエラーメッセージです</summary>
        public const string ERROR_REGIST_REMOTE =
            "子機の登録に失敗しました。" + 
            "パソコンに親機を挿し直してもう一度登録してください。";
        /// <summary>リセットが実行された場合に表示させるメッセージです</summary>
        public const string ERROR_DOWNLOAD_RESET =
            "子機がリセットされています。\n" +
            "電池を入れ替えた場合には、子機の時刻の設定\n" +
            "をする必要があります。\n\n" +
            "今、時刻を設定する場合はパソコンの時刻を確認後\n" +
            "[OK]ボタンをクリックしてください。";
        /// <summary>既に親機として登録されている同じ名前がある場合のエラー表示メッセージです</summary>
        public const string ERROR_REMOTENAME_SAMEPARENT =
            "指定された名前はシステムで使用されています。\n" +
            "別の名前を付けてください。";
        /// <summary>水やり時間設定値の受信に失敗した場合に表示させるエラーメッセージです</summary>
        public const string ERROR_GETSPRSETTINGS_START =
            "\n\n水やり設定の値の受信に失敗しました。\n通信状態を確認してください。";

        /// <summary>違う親機を指定して登録しようとした場合に表示させるエラーメッセージです</summary>
        public const string ERROR_CHANGE_PARENT_EXIST_SERIALID =
            "このワイヤレスドングルは既にシステムに存在します。\n" +
            "このワイヤレスドングルを親機として登録すると通信ができない\n" +
            "子機がある場合があります。\n\n" +
            "よろしいですか？";

        /// <summary>中継機を追加した状態で子機登録をしようとしてもエラー時に表示させるメッセージです</summary>
        public const string ERROR_REGIST_ADDREPEATER =
            "子機登録に失敗しました。\n" +
            "親機と子機の距離が遠い場合は、中継機を設置後、[登録］画面の無線通信テストをしてください。\n\n" +
            "中継機を使用しますか？";

        /// <summary>電池残量の警告が出た場合に一覧に表示されるエラーメッセージです</summary>
        public const string BATTERY_WARNING_MES =
            "電池残量が少なくなっています。";
        /// <summary>電池の交換を促す警告が出た場合に一覧に表示されるエラーメッセージです</summary>
        public const string BATTERY_CHANGE_MES =
            "電池を交換してください。\n\n" +
            "電池を交換する場合は記録データと時刻がリセットされます。\n" +
            "交換する前に記録データを吸い上げてください。";

        /// <summary>記録データが1件も記録されていない場合のエラーメッセージです</summary>
        public const string NODATA_ERROR_MES =
            "データがありません。\n\n記録間隔は10分です。\n" +
            "初めての記録または前回の記録から10分経過していない\n場合にはグラフには反映されません。";

        /// <summary>子機が表示されている際に削除をする場合の警告メッセージです。</summary>
        public const string CONFIRM_DEL_UNIT =
            "この子機のデータはシステムから完全に削除されます。\n\n" +
            "注意！！\n" +
            "記録データを保存する必要がある場合には削除する前に\n" +
            "水やりグラフで必要なデータを保存してください。\n\n" +
            "よろしいですか？";


        /// <summary>子機を削除する確認をする確認のメッセージです。　これはかんたん登録時に親機の電波の到達距離の問題で登録ができない場合に登録済みの子機を削除するという判断が利用者にさせやすくなるためには詳しいメッセージとしています</summary>
        public const string CONFIRM_DEL_REMOTEUNIT =
            "子機を削除すると、登録情報と一緒に現在までのデータ\n" +
            "は全て削除されます。\n\n" +
            "よろしいですか？";

        // かんたん設定用
        public const string SPLK_SEND_SETTINGS =
            "****　\n\n" +
            "で、水やりの予約をします。\nよろしいですか？";
        /// <summary>
        /// Confirmation text for receiving the watering schedule currently held by the device; it
        /// is the receive counterpart of SPLK_SEND_SETTINGS above.
        /// </summary>
        public const string SPLK_RECV_SETTINGS =
            "現在設定されている水やり時刻の予定を受信します。\nよろしいですか？";

        /// <summary>削除操作に失敗した際に表示させるメッセージです。</summary>
        public const string ERROR_DEL_UNIT =
            "削除に失敗しました。";

        /// <summary>子機登録画面にて登録出来る子機数を超えた場合にエラー表示させるメッセージです。</summary>
        public const string ERROR_OVER_MAXGROUP =
            "登録数の最大を超えたため、これ以上、登録はできません。";

        /// <summary>子機登録終了画面にて子機の登録後登録完了した際のメッセージです。</summary>
        public const string COMTEST_MES =
            "子機を設置して無線通信テストをしてください。";

        /// <summary>子機登録終了画面にて子機登録を途中で中止した場合のメッセージです。</summary>
        public const string REGIST_STOPMES =
            "子機登録を中止しました。";

        /// <summary>子機登録終了画面にて子機の登録をした場合の登録完了時のメッセージです。</summary>
        public const string REGIST_ENDMES =
            "[終了]ボタンをクリックして、登録を終了してください。";

        /// <summary>子機登録が成功して[次へ]ボタンをクリック時のメッセージです。</summary>
        public const string REGIST_NEXT_REMOTE =
            "もう一台追加する";

        /// <summary>通常画面から子機を登録済みの場合に登録終了時のメッセージを表示させます。</summary>
        public const string END_REGIST_REMOTE =
            "子機を登録しました。";
        /// <summary>通常画面から中継機を登録済みの場合に登録終了時のメッセージを表示させます。</summary>
        public const string END_REGIST_REPEATER =
            "中継機を登録しました。";

        /// <summary>通常画面から子機を削除し終了時のメッセージを表示させます。</summary>
        public const string END_DEL_REMOTE =
            "子機を削除しました。";
        /// <summary>通常画面から中継機を削除し終了時のメッセージを表示させます。</summary>
        public const string END_DEL_REPEATER =
            "中継機を削除しました。";

        /// <summary>子機登録するために子機の応答が終わるまで待つ必要があるのでその際に表示させるメッセージです。</summary>
        public const string REGIST_REMOTE_WAIT =
            "子機からの応答を待っています。。。";
        /// <summary>かんたん登録設定を終了する際に確認をするためのメッセージです。</summary>
        public const string REGIST_WIZARD_END_CONFIRM =
            "子機・中継機は登録画面から手動で登録することもできます。\n\n" +
            "登録を終了しても、よろしいですか？";
        /// <summary>子機登録をしようとしたが、もし応答がない場合の格納でしょと判断するためのメッセージです。</summary>
        public const string REGIST_REMOTEMODE_ERROR =
            "子機の登録に失敗しました。\n子機が登録モードになっているか確認してください。\n\nOKボタンをクリックすると再登録します。";
        /// <summary>アクセス権を持たないフォルダにインストールした際に子機を登録しようとした場合に表示させるメッセージです。</summary>
        public const string REGIST_ACCESS_ERROR =
            "アプリケーションをインストールしたフォルダにアクセス権がありません。";
        
        /// <summary>通信エラーで中継機の登録失敗時のエラーメッセージです。</summary>
        public const string REGIST_REPEATER_COMERROR =
            "中継機の登録に失敗しました。\n" +
            "パソコンに挿し直して再度登録してください。";
        /// <summary>子機を登録する場合に最初に促す際のメッセージです。</summary>
        public const string REGIST_REMOTE_HARDMES =
            "子機の登録を開始します。次へボタンをクリックしてください。\n\n" +
            "子機本体を登録モードに変更して、[新しく子機を追加する]　画面で\n" +
            "子機名を入力後に登録ボタンをクリックしてください。";
        /// <summary>接続されたワイヤレスドングルが既に登録されている場合のメッセージです。</summary>
        public const string REGIST_PARENT_MES =
            "このワイアレスドングルは、既に登録されています。";
        /// <summary>既存の登録情報を使用する選択肢のメッセージです。</summary>
        public const string REGIST_PARENT_SEL1 =
            "同じ登録情報を使用する\n" +
            "- おんどとり easeと同じドングルで通信する場合は、こちらを選択してください。\n" +
            "- 別のPCで設定した散水レコーダの登録情報を使う場合は、登録情報をこのPCに\n" +
            "  コピーしてください。";
        /// <summary>新規に登録する選択肢のメッセージです。</summary>
        public const string REGIST_PARENT_SEL2 =
            "新規に登録する\n" +
            "- ワイアレスドングルを初期化します。";
        /// <summary>中継機を登録する場合に最初に促す際のメッセージです。</summary>
        public const string REGIST_REPEATER_HARDMES =
            "今、接続されているワイヤレスドングルを中継機として登録します。";

        /// <summary>登録済みの親機と同一の親機としてシステムに子機登録する際のメッセージです。</summary>
        public const string REGIST_EXIST_PARENT_SERIALIDMES =
            "新しい子機を登録する場合は、[次へ]ボタンをクリックしてください。";

        /// <summary>既に登録済みの中継機を繋いだ状態で子機登録をしようとした際に中継機を利用しているかを判断して使っていない場合に子機の登録を促すメッセージです。</summary>
        public const string REGIST_EXIST_REPEATER_SERIALIDMES =
            "このワイヤレスドングルは既に中継機として登録されています。";

        /// <summary>子機登録時に子機と通信をしようとして登録出来なかった場合の表示するメッセージです。（登録できていない状態です。）</summary>
        public const string REGIST_REMOTE_WITHREPEATERMES =
            "子機の登録に失敗しました。\n" +
            "パソコンと子機との距離が遠い場合は中継機が必要になります。\n\n" 
            +"親機がパソコンに接続されている場合はパソコンから親機を抜いて\n\n" +
            "中継機を接続して [次へ]ボタンをクリックしてください。";

        /// <summary>中継機を登録していて登録の属性から対象となる中継機が1つ登録されている場合に[次へ]ボタンをクリックして再度サーチ後に対象となる中継機が見つからない場合に注意を促すメッセージです。</summary>
        public const string REGIST_REMOTE_WITHREPEATERSHOW =
            "子機の登録に失敗しました。\n" +
            "パソコンと子機との距離が遠い場合は中継機が必要になります。\n" +
            "現在登録されている中継機はありません。\n" +
            "登録可能な中継機がある場合にはこのまま登録を続けることができます。\n\n" +
            "このまま、続けますか？";

        /// <summary>子機登録の際中継機を登録している場合に属性から対象となる中継機が2つ以上登録している場合に[次へ]ボタンをクリックしてサーチして選択式にしたリストを表示させる前のメッセージです。</summary>
        public const string REGIST_REMOTE_WITHPSBLEREPEATER =
            "子機の登録に失敗しました。\n" +
            "パソコンと子機との距離が遠い場合は中継機が必要になります。\n現在登録されている中継機を経由して子機を登録できます。\n\n経由する中継機を選択して、[はい]ボタンをクリックしてください。";

        /// <summary>子機登録の場合にこのメッセージはリストに登録されている名前（Screenタグの_Name）と実機の名前を対比した場合に整合性がない場合で名前だけを変えて対象に存在しない機器を指定した場合に警告を出させるメッセージです。</summary>
        public const string REGIST_DUMMY_REMOTE =
            "子機の登録に失敗しました。\n" +
            "この子機は現在無線通信ができません。\n\n" +
            "パソコンと子機との距離が遠い場合は中継機を使用してください。";

        /// <summary>子機登録の場合に登録ウィザードの[次へ]ボタンをクリック時にキャンセルするとこのメッセージが表示させます。</summary>
        public const string REGIST_CANCEL_REMOTE =
            "子機の登録をキャンセルしました。";

        /// <summary>中継機登録の場合に登録ウィザードの[次へ]ボタンをクリック時にキャンセルするとこのメッセージが表示させます。</summary>
        public const string REGIST_CANCEL_REPEATER =
            "中継機の登録をキャンセルしました。";


        /// <summary>子機登録の場合に親機と子機の間に中継機を挿入した場合に再度親機で子機のサーチする際に次の更新ボタンをクリックするまでにメッセージを促すウィンドウに記載しているメッセージです。</summary>
        public const string REGIST_REPEATER_SETTINGMES =
            "\n中継機を設置後、子機を登録モードにして、\n[次へ]ボタンをクリックしてください。";

        /// <summary>ユーザー操作で登録解除を子機側操作で実施したその後子機登録を再度完了させるために登録をしようとしたが、子機と通信できない場合に注意を促します</summary>
        public const string REGIST_NOTEXIST_REMOTE =
            "この子機は再登録して無線通信ができる状態にする必要があります。\n\n[OK]ボタンをクリックして子機本体を登録モードにしてください。";

        /// <summary>無効な値や使用できない値を登録名に使用した際のエラーメッセージです。</summary>
        public const string REGIST_NAME_ERROR =
            "子機名または中継機名には空白または次の文字は使えません。\n\t \\ / : * ? \" < > |"; 

        /// <summary>登録名の文字数（フルパス）が違反の名称を使用した際のエラーメッセージです。</summary>
        public const string REGIST_NAME_LEN_FPERROR =
            "登録名またはアプリケーションのインストールフォルダの\nパス名が長すぎます。\n\n登録名を短く変更してください。";

        /// <summary>グラフのズーム操作でＹ軸方向にズームしようとした際に限界値を超えた場合のエラーメッセージです。</summary>
        public const string GRAPH_YZOOM_ERROR =
            "Y軸方向にはこれ以上拡大はできません。";

        /// <summary>グラフのズーム操作でＸ軸方向にズームしようとした際に限界値を超えた場合のエラーメッセージです。</summary>
        public const string GRAPH_XZOOM_ERROR =
            "X軸方向にはこれ以上拡大はできません。";

        /// <summary>グラフのズーム操作でＸ、Ｙ軸方向にズームしようとした際に限界値を超えた場合のエラーメッセージです。</summary>
        public const string GRAPH_ZOOM_ERROR =
            "これ以上拡大はできません。";

        
        // ２回クリック以上するべき内容として必ずパネルの存在箇所に持ってくるように注意するメッセージ表示
        /// <summary>かんたん設定２ページ目の閉じる機能の２回クリック必要性を促すメッセージです。</summary>
        public const string PANELCLICK_MES =
            "子機のアイコンをこの位置にマウスでドラッグしてください。";

        // 仕様で、クリックせずに、ドラッグ＆ドロップという流れが必ず必要になる
        public const string UNITREGPANELCLICK_MES =
            "子機または中継機をこの位置にマウスでドラッグしてください。";
        /// <summary>
        /// Caption for the data-reception notice setting. This string and the ones down to
        /// HELP_DETAIL_DISPLAY are short item titles naming individual settings, not full
        /// sentences.
        /// </summary>
        public const string AUTO_DOWNLOAD_INTERVAL =
            "データ受信のお知らせ";
        /// <summary>
        /// Caption for the setting that chooses how long a period the graph shows;
        /// DOWNLOADINTERVAL_LIMITMES, MAX_OVERDAY_LIMITMES and WARNING_OVERDAY_LIMITMES below carry
        /// the warnings about the range of this value.
        /// </summary>
        public const string GRAPH_DISPLAY_SPAN =
            "グラフ表示の期間の設定";
        /// <summary>
        /// Caption for the height of the watering settings window, the subject WINDOWHEIGHT_MES
        /// also addresses.
        /// </summary>
        public const string GRAPH_DISPLAY_HEIGHT =
            "水やり設定画面の高さ設定";
        /// <summary>
        /// Caption for whether the easy registration window is shown.
        /// </summary>
        public const string REGIST_WIZARD_DISPLAY =
            "かんたん登録設定画面の表示設定";
        /// <summary>
        /// Caption for the remote list attached to the watering settings window.
        /// </summary>
        public const string MAIN_DISPLAY_LIST =
            "水やり設定画面付属の子機一覧画面";
        /// <summary>
        /// Caption for whether the explanation of the moisture judgement line is shown.
        /// </summary>
        public const string MAIN_DISPLAY_RHSTRING =
            "水分判定線の説明表示設定";
        /// <summary>
        /// Captions from here to HELP_DETAIL_DISPLAY each name the on/off setting for one
        /// explanation screen: watering settings, graph, registration and detail settings.
        /// </summary>
        public const string HELP_MAIN_DISPLAY =
            "水やり設定説明画面の表示設定";
        /// <summary>
        /// Caption for the graph explanation screen setting.
        /// </summary>
        public const string HELP_GRAPH_DISPLAY =
            "グラフ説明画面の表示設定";
        /// <summary>
        /// Caption for the registration explanation screen setting.
        /// </summary>
        public const string HELP_REGIST_DISPLAY =
            "登録説明画面の表示設定";
        /// <summary>
        /// Caption for the detail settings explanation screen setting.
        /// </summary>
        public const string HELP_DETAIL_DISPLAY =
            "詳細設定説明画面の表示設定";

        /// <summary>
        /// Confirmation shown once changed settings have been applied.
        /// </summary>
        public const string APPLY_CHANGE_MES =
            "変更が適用されました。";
        /// <summary>
        /// Generic message for an invalid input value.
        /// </summary>
        public const string INPUT_ERROR =
            "入力値に誤りがあります。";
        /// <summary>
        /// Confirmation that the recorder keeps at most ten days of data, so anything older than
        /// that and not yet downloaded can no longer be viewed; it asks the user to accept this
        /// before continuing.
        /// </summary>
        public const string DOWNLOADINTERVAL_LIMITMES =
            "散水レコーダに保存できるデータは最大10日分です。\n" +
            "パソコンにデータの記録を吸い上げていない場合は\n" +
            "10日より前のデータは見ることができなくなります。\n\n" +
            "よろしいですか？";
        /// <summary>
        /// Message used when a day count of 1000 or more is entered, the upper bound these texts
        /// state for a day-based setting.
        /// </summary>
        public const string MAX_OVERDAY_LIMITMES =
            "1000日以上には設定できません。";

        /// <summary>
        /// Confirmation warning that showing a large amount of data can slow the application,
        /// asking whether to continue.
        /// </summary>
        public const string WARNING_OVERDAY_LIMITMES =
            "表示させるデータが多くなるとアプリケーション\nの動作が遅くなる場合があります。\n\nよろしいですか？";

        // かんたん設定
        /// <summary>高さ設定モードで行った際に表示されている水やり設定画面の高さをパソコン画面の高さに一致させるのに利用するメッセージです。</summary>
        public const string WINDOWHEIGHT_MES = "設定画面の高さはパソコン画面の高さに合わせて調整してください。";

        /// <summary>設定数の最大値を超えた場合にでるメッセージです。</summary>
        public const string MAX_SPRSETCOUNT_LIMITMES = "水やり設定は最大10個まで設定できます。";

        /// <summary>初期表示時にワイヤレスドングルの実機の状態の取得に失敗したり、ワイヤレスドングルが未接続の場合に出るエラーメッセージです。</summary>
        public const string INIT_FP_ERRORMES = "アプリケーションの初期化に失敗しました。\n画面を再起動してください。";

        /// <summary>入力値が数字かどうかをチェック時に使用するメッセージです。</summary>
        public const string VALIDATION_NUM = "数値を入力してください";


        // データの保存
        /// <summary>保存時のダイアログにてファイル名を設定せずに保存ボタンをクリックした場合のエラー時に表示する表示内容です。</summary>
        public const string SETFILENAME_ERROR = "ファイル名を指定してください。";

        /// <summary>吸い上げたデータをCSVに保存時のメッセージです。</summary>
        public const string SAVE_CSVFILE_MES = "CSVファイルを保存しました。";
        /// <summary>吸い上げたデータをグラフイメージで保存した際のメッセージです。</summary>
        public const string SAVE_GRAPHFILE_MES = "水やりグラフファイルを保存しました。";
        /// <summary>アプリケーション上のデータを保存しているフォルダを保存先に指定した際のエラーメッセージです。</summary>
        public const string SAVE_PROHIBIT_ERROR = "このフォルダには保存できません。\n\nこのフォルダはシステムがデータベース用に使用するフォルダです。\nもう一度、別のフォルダに保存してください。";

        /// <summary>リセット後の時刻読み込み後、時刻を更新しない場合に時刻更新を促すメッセージです。</summary>
        public const string DOWNLOAD_ERR_AFTER_SETTIME =
            "時刻設定後、10分以上経過した後に再度データを吸い上げてください。";
        
        // リソースメモリのキーワード
        /// <summary>リソースメモリに保存している際に利用されるメソッドからリソースメモリの取得キーワードです。</summary>
        public const string CONNECTLIST = "ConnectList001";
        /// <summary>リソースメモリに保存している際に利用されるメソッドから子機の登録情報リソースメモリの取得キーワードです。</summary>
        public const string REMOTEINFO = "RemoteInfo001";
        /// <summary>リソースメモリに保存している際に利用されるメソッドから中継機の登録情報リソースメモリの取得キーワードです。</summary>
        public const string REPEATERINFO = "RepeaterInfo001";
        /// <summary>リソースメモリに保存しているシリアルＩＤの初期登録時にリソースメモリのキーワードを指定している値を取得するのに使います。</summary>
        public const string SERIALID = "SerialID";

        /// <summary>リソースメモリに保存している際に利用されるメソッドから子機の短縮名情報リソースメモリの取得キーワードです。</summary>
        public const string SHORTNAMEID = "ShortNameID";

        /// <summary>規定のレジストリ先です</summary>
        public const string REGSUBKEY = "Software\\NORLERIA CORPORATION\\RTR-310\\settings";
        // FAQ画面の表示パス（モード以後）
        // ファイル名
        /// <summary>About画面のバージョン表示文字列です。</summary>
        public const string VERSION_STR = "散水レコーダ for Windows Version 1.09";
        /// <summary>About画面の著作権表示文字列です。</summary>
        public const string COPYRIGHT_STR = "Copyright(C) NORLERIA Corporation. All rights reserved.";
        /// <summary>2つめの表示文字列です。</summary>
        public const string COPYRIGHT2_STR = "";
        /// <summary>Helpファイル名です。</summary>
        public const string HELP_CHM = "RTR310.chm";
        /// <summary> index.htm パス(CHMファイルからの相対パス)です。</summary>
        public const string INDEX_HTM = "/html/index.html";
        
        // よくある質問の
        /// <summary>子機登録のパス(CHMファイルからの相対パス)です。</summary>
        public const string NEWREMOTE_HTM = "/html/020_operation_list/010_regist/010_regist_remote.html";
        /// <summary>中継機登録のパス(CHMファイルからの相対パス)です。</summary>
        public const string NEWREPEATER_HTM = "/html/020_operation_list/010_regist/030_regist_repeater.html";
        /// <summary>通信エラーのパス(CHMファイルからの相対パス)です。</summary>
        public const string COMERROR_HTM = "/html/030_faq/020_soft.html#q3";
        /// <summary>今すぐ水やりのパス(CHMファイルからの相対パス)です。</summary>
        public const string NOWSPR_HTM = "/html/020_operation_list/020_settings/020_watering_now.html";
        /// <summary>水やり設定送信のパス(CHMファイルからの相対パス)です。</summary>
        public const string SETSPRSETTINGS_HTM = "/html/020_operation_list/020_settings/010_condition_settings.html#send";
        /// <summary>詳細設定のパス(CHMファイルからの相対パス)です。</summary>
        public const string DETAIL_SETTINGS_HTM = "/html/020_operation_list/040_detail_settings/index.html";
        /// <summary>水やり設定追加のパス(CHMファイルからの相対パス)です。</summary>
        public const string DETAIL_SETTINGS_SPRCOUNT_HTM = "/html/020_operation_list/040_detail_settings/010_watering_add.html";
        /// <summary>ソフトウェアのよくある質問のパス(CHMファイルからの相対パス)です。</summary>
        public const string INIT_SETTING_SUPPORT_HTM = "/html/030_faq/020_soft.html";
        

        // ウィンドウのTITLE
        /// <summary>容量9以降。未使用ですが、スプラッシュ画面の指定文字列です。</summary>
        public const string STARTLAUNCHER_W = "StartLauncher";
        /// <summary>水やり設定画面を表わすキーワードです。</summary>
        public const string SETTINGCNT_W = "水やり設定";
        /// <summary>登録画面を表わすキーワードです。</summary>
        public const string UNITREGIST_W = "登録";
        /// <summary>かんたん登録設定画面を表わすキーワードです。</summary>
        public const string REGISTWIZARD_W = "かんたん登録設定";
        /// <summary>水やりグラフ画面を表わすキーワードです。</summary>
        public const string GRAPH_W = "水やりグラフ";

        /// <summary>詳細設定画面を表わすキーワードです。</summary>
        public const string DETAILSETTINGS_W = "詳細設定";
        /// <summary>ワンポイントを表わすキーワードです。</summary>
        public const string ONEPOINT_W = "ワンポイント";



        //以下、エラーコード
        /// <summary>通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR = "通信に失敗しました。";

        // 共通のエラーコード		0x0000
        /// <summary>通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_0 = "その他の通信エラーです。";
        // FPのエラーコード			0xE000
        /// <summary>ドングルとの通信失敗を表わすキーワードです。</summary>
        public const string COM_ERROR_E = "ドングルとの通信が失敗しました。";
        /// <summary>子機からの応答なしの通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_A = "子機がみつかりません。"; // 20121113
        // USBポート操作不正のエラーコード	0xE008  
        /// <summary>ワイアレスドングルの接続を促す際に通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_8 = "通信に失敗しました。\rドングルが正しく接続されているか確認してください。";
        //COMTYPE
        /// FP内で使用しているエラーコード
        /// <summary>チェックサムエラーを含む通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_1 = "通信に失敗しました。\r（チェックサムエラー）";
        /// <summary>パケットデータのサイズエラーを含む通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_2 = "通信に失敗しました。\r（パケットデータエラー）";
        /// <summary>子機からの応答がないエラーを含む通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_3 = "子機の応答がありません。";
        /// <summary>不正なパケットを含む通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_4 = "通信に失敗しました。\r（パケットIDエラー）";
        /// <summary>不正な子機のデータを含む通信エラーを示すキーワードです。</summary>
        public const string COM_ERROR_5 = "子機がみつかりません。";	// 20121113






        /// <summary>XMLデータのフォルダのパスです。</summary>
        public string _xmlDirPath;
        /// <summary>削除時にバックアップがされているフォルダのパスです。</summary>
        public string _xmlBackUpDirPath_Del;
        /// <summary>吸い上げたデータがバックアップによりフォルダに格納されるが、そのフォルダのパスです。</summary>
        public string _xmlBackUpDirPath_Download;
        /// <summary>画像格納フォルダのパスです。</summary>
        private string _imageDirPath;
        /// <summary>スタートアップ時のパス      " + _filePATH + "RegistInfo.xml</summary>
        public string connectInfo_Xml;
        /// <summary>親機情報ファイルのパスです。</summary>
        public string parentInfo_Xml;
        /// <summary>子機情報ファイルのパスです。</summary>
        public string remoteInfo_Xml;
        /// <summary>中継機情報ファイルのパスです。</summary>
        public string repeaterInfo_Xml;
        /// <summary>予約送信管理ファイルのパスです。</summary>
        public string reserveTimeInfo_Xml;
        /// <summary>散水記録管理ファイルのパスです。</summary>
        public string sprlogInfo_Xml;
        /// <summary>設定情報（詳細設定）ファイル名です。</summary>
        public string softSettingsInfo_Xml;
        /// <summary>登録完了アイコンのパスです。</summary>
        public string wirImage1;
        /// <summary>実験中アイコンのパスです。</summary>
        public string wirImage2;
        /// <summary>測定終了アイコンのパスです。</summary>
        public string wirImage3;
        /// <summary>登録無しアイコンのパスです。</summary>
        public string wirNoImage;
        /// <summary>親機アイコンのパスです。</summary>
        public string parentImage;
        /// <summary>子機アイコンのパスです。</summary>
        public string remoteImage;
        /// <summary>中継機アイコンのパスです。</summary>
        public string repeaterImage;
        /// <summary>印刷用のグラフ画像のパスです。</summary>
        public string printImage;
        /// <summary>印刷用のグラフ画像のフォルダパスです。</summary>
        public string printImageDir;
        /// <summary>水分判定線のマークです。</summary>
        public string rhDataImage;

        /// <summary>初期化をします。</summary>
        public Define()
        {
            // 基本パスは子フォルダの使用のため変更しない
            string BasePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            
            
            // XMLで必要
            _xmlDirPath = BasePath + ("\\" + MyDataBasePath + "\\");
        
            // バックアップ用
            _xmlBackUpDirPath_Del = BasePath + ("\\" + MyBackupDataBasePath + "\\Delete" + "\\");
            // Both backup roots sit inside the xmlbackupdata folder and differ only in the Delete
            // or Download subfolder. Each ends with a backslash, so a remote name can be appended
            // directly, as RetDownloadBackupDirectory does.
            _xmlBackUpDirPath_Download = BasePath + ("\\" + MyBackupDataBasePath + "\\Download" + "\\");

            // The fixed XML files live directly in the database folder. Because _xmlDirPath
            // already ends with a backslash, plain concatenation gives
            // <base>\xmldata~system\RegistInfo.xml, the same string RetConnectInfoFilePath
            // returns.
            connectInfo_Xml = _xmlDirPath + connectInfo_Xml_f;
            // Path of the parent-unit information file in the same database folder.
            parentInfo_Xml = _xmlDirPath + parentInfo_Xml_f;
            // A single remote information file covers all remotes, unlike the per-remote folders
            // built by RetDownloadDirectory and RetReserveTimeInfoFilePath.
            remoteInfo_Xml = _xmlDirPath + remoteInfo_Xml_f;
            // Path of the repeater information file, next to the parent and remote files.
            repeaterInfo_Xml = _xmlDirPath + repeaterInfo_Xml_f;
            // The detail-settings file is also placed in the database folder, so all five fixed
            // files share one directory.
            softSettingsInfo_Xml = _xmlDirPath + softSettingsInfo_Xml_f;

            // Wpf image path
            _imageDirPath = "pack://application:,,,/Images/";
            // Icon paths are WPF pack URIs into the assembly's Images resources, not file-system
            // paths. They can serve as image sources but do not name files on disk for System.IO.
            wirImage1 = _imageDirPath + wirImage1_f;
            wirImage2 = _imageDirPath + wirImage2_f;
            // Same pattern for the third status icon.
            wirImage3 = _imageDirPath + wirImage3_f;
            // The no-registration icon uses wirNoImage.png. The separate wirImage4 and wirImage5
            // names get no instance fields here.
            wirNoImage = _imageDirPath + wirNoImage_f;
            // Parent-unit icon URI.
            parentImage = _imageDirPath + parentImage_f;
            // Remote icon URI.
            remoteImage = _imageDirPath + remoteImage_f;
            // Repeater icon URI, built in the same way as the other icons.
            repeaterImage = _imageDirPath + repeaterImage_f;

            // Unlike the icons, printImageDir is a real folder path: the executable's directory
            // with a trailing backslash.
            printImageDir = BasePath + "\\";
            // The graph print image is therefore a file named ~printImage.png beside the program,
            // not an embedded resource.
            printImage = printImageDir + graphPrintImage_f;
            // The moisture judgement marker goes back to a pack URI, like the icons.
            rhDataImage = _imageDirPath + rhDataImage_f;
        }

        /// <summary>
        /// 各子機ごとのデータベースフォルダを探します
        /// </summary>
        /// <param name="remoteName"></param>
        /// <returns></returns>
        public string RetDownloadDirectory(string remoteName)
        {
            // Per-remote download folder built as database folder + remoteName + \Download\. For a
            // remote named A1 this gives <base>\xmldata~system\A1\Download\. The name is used
            // as-is as one path segment, which the characters rejected by REGIST_NAME_ERROR would
            // break. The trailing backslash lets MoveDownloadFile append file names directly.
            return _xmlDirPath + remoteName + ("\\" + downloadDir_d + "\\");
        }
        /// <summary>
        /// 各子機ごとのバックアップデータベースフォルダを探します
        /// </summary>
		/// <param name="remoteName">子機名</param>
		/// <returns>フォルダパス</returns>
        public string RetDownloadBackupDirectory(string remoteName)
        {
            // Backup counterpart of RetDownloadDirectory. Here the Download level comes before the
            // remote name, e.g. <base>\xmlbackupdata\Download\A1\, and there is no extra subfolder
            // below the name.
            return _xmlBackUpDirPath_Download + remoteName + "\\";
        }
        /// <summary>
        /// 各子機ごとの予約設定データを探します
        /// </summary>
        /// <param name="remoteName"></param>
        /// <returns></returns>
        public string RetReserveTimeInfoFilePath(string remoteName)
        {
            // The remote's ReserveTimeInfo.xml sits directly in its own folder, next to its
            // Download subfolder, e.g. <base>\xmldata~system\A1\ReserveTimeInfo.xml.
            return _xmlDirPath + remoteName + ("\\" + reserveTimeInfo_Xml_f);
        }

        /// <summary>
        /// ファイルの登録情報のデータを探します
        /// </summary>
        /// <returns></returns>
        public string RetConnectInfoFilePath()
        {
            // Returns the same string the constructor stores in connectInfo_Xml.
            return _xmlDirPath + connectInfo_Xml_f;
        }
        /// <summary>
        /// このアプリケーションのファイルパスを返します。
        /// </summary>
        public string XmlPath
        {
            // Recomputed from the executing assembly on every read instead of reusing _xmlDirPath,
            // but it yields the same folder string, including the trailing backslash.
            get
            {
                // パス名取得
                // 大元のパスを返す（\\xmldata~systemを含む）
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + ("\\" + MyDataBasePath + "\\");
            }
        }
        /// <summary>
        /// Helpのパスを返します。
        /// </summary>
        public string HelpPath
        {
            // Help file path: the executable's folder, then a Help subfolder, then RTR310.chm. The
            // *_HTM constants are documented as paths relative to this CHM.
            get
            {
                // パス名取得
                // 大元のパスを返す
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\Help\\" + HELP_CHM;
            }
        }
        /// <summary>
        /// エラーコードに対応するエラーメッセージを返します。
        /// </summary>
        /// <returns>エラーメッセージ</returns>
        public string GetErr(int errCode)
        {
            // Specific codes are matched first, and only unmatched codes reach the range test. So
            // 0xE008 and 0xE00A keep their own messages even though they lie inside the 0xE000 to
            // 0xE00F dongle range.
            switch (errCode)
            {
                /////////////////////////////////////////
                // 20121113 現場にて必要
                case 0x1001:    // 4097:COM_CHECKSUM
                    // Checksum failure: generic communication failure text with a checksum note.
                    return COM_ERROR_1;
                case 0x1002:    // 4098:COM_PKTSIZE
                    // Packet size problem: failure text with a packet data note.
                    return COM_ERROR_2;
                case 0x1003:    // 4099:COM_NORESPONCE
                    // No response: the text says only that the remote did not answer, without the
                    // generic failure prefix.
                    return COM_ERROR_3;
                case 0x1004:    // 4100:COM_PACKETID
                    // Packet ID mismatch: failure text with a packet ID note.
                    return COM_ERROR_4;
                case 0x1005:    // 4101:COM_POSNOSENSOR	
                    // Maps to the "remote not found" text. COM_ERROR_A holds the same wording but
                    // is not returned here.
                    return COM_ERROR_5;
                // This USB-side code shares COM_ERROR_5 with 0x1005, so both report the remote as
                // not found.
                case 0xE00A:	// 57354:	FPERR_POSNOSENSOR	// USB通信1に分類
                    return COM_ERROR_5;
                // The bad-port code gets the message that asks the user to check the dongle
                // connection.
                case 0xE008:	// 57352:	FPERR_BADPORT		// USB通信系	
                    // COM_ERROR_8 separates its two sentences with a carriage return.
                    return COM_ERROR_8;

                // Example: 0xE003 matches no case, passes the 0xE000 to 0xE00F check and returns
                // COM_ERROR_E. 0x1006, 0 or a negative value fails the check and gets the generic
                // COM_ERROR.
                default:
                    // USB通信系
                    if (errCode >= 0xE000 && errCode <= 0xE00F)
                    {
                        // Any other code in the dongle range is reported as a failure to talk to
                        // the dongle.
                        return COM_ERROR_E;
                    }
                    // Fallback for every code that is neither listed nor in the dongle range.
                    return COM_ERROR;
            }
        }
    }
    /// <summary>
    /// 子機データのバックアップと復元を行うクラスです。
    /// </summary>
    public static class BackupData
    {
        // フォルダをＢＫ
        /// <summary>フォルダをバックアップ化する処理です。主に削除時によく利用されています。</summary>
        /// <param name="remoteName"></param>
        /// <param name="setpath"></param>
        /// <returns></returns>
        public static bool CreateBackupDirectory(string remoteName, string setpath)
        {
            // Stays false only when an exception is thrown. If the source folder does not exist,
            // nothing is moved and the method still returns true.
            bool ret = false;

            // A new Define is created only to resolve the database folder from the executable's
            // location.
            Define defineObj = new Define();
            // フォルダを作成
            string srcPath = defineObj._xmlDirPath + remoteName;
            // One DateTime.Now snapshot feeds every part of the stamp, so the parts cannot come
            // from two different moments.
            DateTime curtime = DateTime.Now;
            // The d2 format pads to at least two digits, so the year keeps four digits and the
            // other parts gain leading zeros; month 3, day 7 and hour 9 become 03, 07 and 09,
            // giving a 14-digit stamp. Two backups of the same remote made in the same second
            // would get the same name.
            string backupTime = string.Format("{0:d2}{1:d2}{2:d2}{3:d2}{4:d2}{5:d2}",
                curtime.Year, curtime.Month, curtime.Day, curtime.Hour, curtime.Minute, curtime.Second);


            // フォルダ名（子機名）を追加指定
            string putPath = setpath + remoteName + "_" + backupTime;

            // ノードを操作する
            try
            {
                //Directoryは、フォルダに対する操作を提供します 存在しているか
                if (System.IO.Directory.Exists(srcPath))
                {
                    // Directory.Move needs the destination's parent to exist, so the backup root
                    // is created on first use.
                    if (!System.IO.Directory.Exists(setpath))
                    {
                        // CreateDirectory also creates any missing intermediate folders in
                        // setpath.
                        System.IO.Directory.CreateDirectory(setpath);
                    }
                    // Renames the whole remote folder, with all its files and subfolders, to
                    // <setpath><remoteName>_<stamp>. Move throws if that target already exists,
                    // which ends in the catch and a false result.
                    System.IO.Directory.Move(srcPath, putPath);
                    // After a successful move the source normally no longer exists. If it does,
                    // the non-recursive Delete removes it only when it is empty and throws
                    // otherwise, which also returns false.
                    if (System.IO.Directory.Exists(srcPath))
                    {
                        // Only an empty leftover folder can be removed by this call.
                        System.IO.Directory.Delete(srcPath);
                    }
                }
                // Also reached when there was no source folder, so true means "no error", not
                // "something was backed up".
                ret = true;
            }
            catch
            {
                //処理が失敗した場合
            }
            // The return value reports failure only when an exception was caught.
            return ret;

        }


        // ダウンロードファイルをBKフォルダへ
        /// <summary>ダウンロードファイルをバックアップ作成する処理です。</summary>
        /// <param name="remoteName"></param>
        /// <param name="nFlag"></param>
        public static void MoveDownloadFile(string remoteName, BackupFlag nFlag)
        {
            // A fresh Define supplies the per-remote folder paths; this method keeps no state
            // between calls.
            Define defineObj = new Define();

            // target and backupFile hold the source and destination of the file being moved,
            // overwritten on each loop pass.
            string target = "";
            string backupFile = "";
            // The defaults describe a restore: saki is the destination (the live Download folder)
            // and moto the source (the backup Download folder).
            string sakiPath = defineObj.RetDownloadDirectory(remoteName);
            string motoPath = defineObj.RetDownloadBackupDirectory(remoteName);
            // For BackupID the roles swap, so files move from the live Download folder into the
            // backup folder.
            if (nFlag == BackupFlag.BackupID)
            {
                // The backup folder becomes the destination.
                sakiPath = defineObj.RetDownloadBackupDirectory(remoteName);
                // The live Download folder becomes the source. It is also the folder
                // RetOneRemoteLastTime reads to compute the cut-off just below.
                motoPath = defineObj.RetDownloadDirectory(remoteName);
            }
            // ここでバックアップフォルダに初期パスを指定して移転する
            
            UInt32 lastTime = RetOneRemoteLastTime(remoteName, motoPath) - (UInt32)(Sprinkler.Properties.Settings.Default.GraphDispInterval * 24 * 60 * 60);

            // Downloadフォルダのファイルをnodeに取り込む
            if (System.IO.Directory.Exists(motoPath))
            {
                // 指定フォルダ内のファイル名全てを取得
                string[] getFiles = System.IO.Directory.GetFiles(motoPath);
                // haveFlag gates the whole loop. It starts true, so a restore always processes
                // every listed file.
                bool haveFlag = true;
                // When backing up, a source folder holding one file or none is left untouched;
                // restores have no such minimum.
                if (nFlag == BackupFlag.BackupID)
                {
                    // With zero or one file there is nothing to thin out, so the moving step is
                    // skipped.
                    if (getFiles.Length <= 1)
                    {
                        // The method then returns without touching any file.
                        haveFlag = false;
                    }
                }
                if (haveFlag)
                {
                    // Each source file is deserialized as DownLoadDataInfo to read its LastTime.
                    // The cut-off was computed once before the loop as the last listed file's
                    // LastTime minus GraphDispInterval days; an interval of 10 subtracts
                    // 10*24*60*60 = 864000 seconds.
                    for (int i = 0; i < getFiles.Length; i++)
                    {
                        // デシリアライズ化された設定ファイルのファイル情報を読み込む
                        MyXmlSerializeFunc<DownLoadDataInfo> downxmlObj = new MyXmlSerializeFunc<DownLoadDataInfo>(getFiles[i]);
                        // The cast gives access to LastTime, the only field used for the decision.
                        DownLoadDataInfo setObject = (DownLoadDataInfo)downxmlObj.GetXMLObject();
                        // Reset for every file; both branches below set it explicitly.
                        bool timeFlag = true;
                        // 移動判断をする
                        if (nFlag == BackupFlag.BackupID)
                        {
                            // バックアップ化作なら最終日時より古かったら移動させる
                            if (setObject.LastTime < lastTime)
                            {
                                // Backup case: a file whose LastTime is earlier than the cut-off
                                // lies outside the display window and is moved out. With a cut-off
                                // of 1000000, a file at 999000 moves.
                                timeFlag = true;
                            }
                            else
                            {
                                // A file at or after the cut-off stays in the live folder, e.g.
                                // 1000000 or 1000500 with a cut-off of 1000000.
                                timeFlag = false;
                            }

                        }
                        else
                        {

                            // 戻す作業なら最終日時より新ししかったら移動させる
                            if (lastTime < setObject.LastTime)
                            {
                                // Restore case: only a file strictly later than the cut-off goes
                                // back to the live folder. With a cut-off of 1000000, 1000500
                                // moves and 1000000 stays.
                                timeFlag = true;
                            } else {
                                // Files at or before the cut-off stay in the backup folder.
                                timeFlag = false;
                            }
                        }
                        // 判定後処理
                        if (timeFlag)
                        {
                            // The full path returned by GetFiles is the move source.
                            target = getFiles[i];
                            // The destination keeps the same file name inside the destination
                            // folder, relying on the trailing backslash from the Ret* path
                            // helpers.
                            backupFile = sakiPath + System.IO.Path.GetFileName(getFiles[i]);
                            // The source folder was checked before the loop; this check recreates
                            // it only if it has disappeared since then.
                            if (!System.IO.Directory.Exists(motoPath))
                            {
                                // Creates the source folder with any missing parents.
                                System.IO.Directory.CreateDirectory(motoPath);
                            }
                            // The destination folder is created on first use, e.g. a remote's
                            // backup Download folder the first time it is backed up.
                            if (!System.IO.Directory.Exists(sakiPath))
                            {
                                // CreateDirectory builds any missing intermediate folders as well,
                                // such as the remote-name level under xmlbackupdata\Download.
                                System.IO.Directory.CreateDirectory(sakiPath);
                            }
                            // A failure on one file is ignored, so the remaining files are still
                            // processed. The folder creation above is outside this try.
                            try
                            {
                                // An existing file at the destination is never overwritten; the
                                // source copy then stays where it is.
                                if (!System.IO.File.Exists(backupFile))
                                {
                                    // File.Move removes the file from the source folder, so each
                                    // file exists in only one of the two folders after a
                                    // successful move.
                                    System.IO.File.Move(target, backupFile);
                                }
                            }
                            catch
                            {
                                // 移動できない処理を継続する
                            }
                        }
                    }
                }
            }
        }

        /// <summary>1つの子機の最後の移動データを参照して移動後移動ファイルから確認して最後の記録最終日時を割出す</summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static UInt32 RetOneRemoteLastTime( string remoteName, string path )
        {
            // One snapshot of the current time is the starting upper bound for the result.
            DateTime curtime = DateTime.Now;
            // The utility object converts the DateTime into the numeric time scale that
            // DownLoadDataInfo.LastTime is compared against.
            CommonUty.CommonUtyClass comUtyObj = new CommonUty.CommonUtyClass();
            // The start value is the converted current time plus one. A last file stamped exactly
            // now still passes the strict comparison below, and a missing or empty folder returns
            // now + 1.
            UInt32 lastTime = comUtyObj.ChgDateTimeToSR_Local(curtime) + 1;

            // Downloadフォルダのファイルをnodeに取り込む
            if (System.IO.Directory.Exists(path))
            {
                // 指定フォルダ内のファイル名全てを取得
                string[] getFiles = System.IO.Directory.GetFiles(path);
                // Only the final entry returned by GetFiles is read, so the result depends on that
                // entry being the newest file in the listing order.
                if (getFiles.Length > 0)
                {
                    // デシリアライズ化された設定ファイルのファイル情報を読み込む
                    MyXmlSerializeFunc<DownLoadDataInfo> downxmlObj = new MyXmlSerializeFunc<DownLoadDataInfo>(getFiles[getFiles.Length-1]);
                    DownLoadDataInfo setObject = (DownLoadDataInfo)downxmlObj.GetXMLObject();

                    // Keeps the smaller of the two values. A LastTime at or beyond now + 1 is
                    // ignored and the current-time bound stays.
                    if (setObject.LastTime < lastTime)
                    {
                        // The file's LastTime is adopted as the reference from which
                        // MoveDownloadFile subtracts the display interval.
                        lastTime = setObject.LastTime;
                    }
                }
            }
            // The value is compared directly with the LastTime values of the files in the folder.
            return lastTime;
        }
        /// <summary>バックアップするか元に戻すかを判断するフラグを宣言します。</summary>
        public enum BackupFlag : int
        {
            /// <summary>バックアップするフラグです。</summary>
            BackupID,
            /// <summary>元に戻すフラグです。</summary>
            RestoreID
        }

    }
}
