/*
 * User-scoped settings built on ApplicationSettingsBase. Each property reads and writes the base
 * indexer under a key equal to its own name, and when no value is stored for the user, the
 * DefaultSettingValue text is converted to the property's type. The settings hold first-run and
 * tip flags, intervals in days, graph colours and saved window placements.
 */
namespace Sprinkler.Properties
{
    /// <summary>
    /// アプリケーションのユーザー設定です
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so access from several threads is serialized; this
        /// single wrapped instance is shared by every caller.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            // Always returns the instance created at type load.
            get { return defaultInstance; }
        }

        /// <summary>初回起動時に初期設定ウィザードを表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartInit
        {
            // The indexer key must match the property name; an unknown key makes
            // ApplicationSettingsBase throw. Until a value is stored for the user, the default
            // text "True" converts to true.
            get { return ((bool)(this["StartInit"])); }
            // Assigning updates the in-memory value; it reaches the user's settings file only when
            // Save is called on this instance.
            set { this["StartInit"] = value; }
        }

        /// <summary>かんたん登録設定画面を表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartWizard
        {
            // Same pattern as StartInit: a bool defaulting to true, stored under its own name.
            get { return ((bool)(this["StartWizard"])); }
            set { this["StartWizard"] = value; }
        }

        /// <summary>水やり設定のワンポイントを表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnePoint_watering_settings
        {
            // Read through the key "OnePoint_watering_settings"; the key and the property name
            // must stay identical.
            get { return ((bool)(this["OnePoint_watering_settings"])); }
            set { this["OnePoint_watering_settings"] = value; }
        }

        /// <summary>グラフのワンポイントを表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnePoint_graph
        {
            // Defaults to true until the user's stored value replaces it.
            get { return ((bool)(this["OnePoint_graph"])); }
            set { this["OnePoint_graph"] = value; }
        }

        /// <summary>登録のワンポイントを表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnePoint_regist
        {
            // Same bool pattern as the other tip flags.
            get { return ((bool)(this["OnePoint_regist"])); }
            set { this["OnePoint_regist"] = value; }
        }

        /// <summary>詳細設定のワンポイントを表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnePoint_detail_settings
        {
            // Same bool pattern as the other tip flags, under its own name.
            get { return ((bool)(this["OnePoint_detail_settings"])); }
            set { this["OnePoint_detail_settings"] = value; }
        }

        /// <summary>水やり設定画面付属の子機一覧画面を表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Main_Display_List
        {
            // The key string repeats the property name exactly; renaming one without the other
            // breaks the lookup.
            get { return ((bool)(this["Main_Display_List"])); }
            set { this["Main_Display_List"] = value; }
        }

        /// <summary>水分判定線の説明を表示するか</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Main_Display_RhString
        {
            // Defaults to true, like the other display flags.
            get { return ((bool)(this["Main_Display_RhString"])); }
            set { this["Main_Display_RhString"] = value; }
        }

        /// <summary>データ受信のお知らせの間隔（日）</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int DownloadInterval
        {
            // The default text "7" converts to the int 7; the stored value is unboxed straight to
            // int.
            get { return ((int)(this["DownloadInterval"])); }
            set { this["DownloadInterval"] = value; }
        }

        /// <summary>グラフ表示の期間（日）</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int GraphDispInterval
        {
            // The default text "10" converts to the int 10.
            get { return ((int)(this["GraphDispInterval"])); }
            set { this["GraphDispInterval"] = value; }
        }

        /// <summary>水やり設定画面の1子機分の高さ</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int DataGridW
        {
            // The default text "300" converts to the int 300.
            get { return ((int)(this["DataGridW"])); }
            set { this["DataGridW"] = value; }
        }

        /// <summary>前回データを吸い上げた日時</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000-01-01T00:00:00")]
        public global::System.DateTime LastDownloadTime
        {
            // Until a download is recorded, the default text is parsed into a DateTime.
            get { return ((global::System.DateTime)(this["LastDownloadTime"])); }
            set { this["LastDownloadTime"] = value; }
        }

        /// <summary>グラフの背景色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        public global::System.Windows.Media.Color Graph_BackColor
        {
            // Colour text is ARGB hex with the alpha byte first; the default has full alpha.
            get { return ((global::System.Windows.Media.Color)(this["Graph_BackColor"])); }
            set { this["Graph_BackColor"] = value; }
        }

        /// <summary>気温の線の色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        public global::System.Windows.Media.Color DataLine_tempr
        {
            // ARGB hex default, converted to a Color when no stored value exists.
            get { return ((global::System.Windows.Media.Color)(this["DataLine_tempr"])); }
            set { this["DataLine_tempr"] = value; }
        }

        /// <summary>地温の線の色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF008000")]
        public global::System.Windows.Media.Color DataLine_geo
        {
            // Same colour conversion as the other graph line settings.
            get { return ((global::System.Windows.Media.Color)(this["DataLine_geo"])); }
            set { this["DataLine_geo"] = value; }
        }

        /// <summary>水分レベルの線の色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF0000FF")]
        public global::System.Windows.Media.Color DataLine_rh
        {
            // Same colour conversion as the other graph line settings.
            get { return ((global::System.Windows.Media.Color)(this["DataLine_rh"])); }
            set { this["DataLine_rh"] = value; }
        }

        /// <summary>水分判定線の色</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF00BFFF")]
        public global::System.Windows.Media.Color GraphRh_Color
        {
            // Same colour conversion as the other graph line settings.
            get { return ((global::System.Windows.Media.Color)(this["GraphRh_Color"])); }
            set { this["GraphRh_Color"] = value; }
        }

        /// <summary>水やり設定画面の配置</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WINDOWPLACEMENT><length>44</length><flags>0</flags><showCmd>1</showCmd><minPosition><X>-1</X><Y>-1</Y></minPosition><maxPosition><X>-1</X><Y>-1</Y></maxPosition><normalPosition><Left>100</Left><Top>100</Top><Right>900</Right><Bottom>700</Bottom></normalPosition></WINDOWPLACEMENT>")]
        public global::Sprinkler.WINDOWPLACEMENT WindowPlacement
        {
            // The default is XML text that the settings system turns into a WINDOWPLACEMENT. Its
            // normal position runs from (100,100) to (900,700), which is an 800 by 600 window.
            get { return ((global::Sprinkler.WINDOWPLACEMENT)(this["WindowPlacement"])); }
            set { this["WindowPlacement"] = value; }
        }

        /// <summary>詳細設定画面の配置</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WINDOWPLACEMENT><length>44</length><flags>0</flags><showCmd>1</showCmd><minPosition><X>-1</X><Y>-1</Y></minPosition><maxPosition><X>-1</X><Y>-1</Y></maxPosition><normalPosition><Left>150</Left><Top>150</Top><Right>850</Right><Bottom>650</Bottom></normalPosition></WINDOWPLACEMENT>")]
        public global::Sprinkler.WINDOWPLACEMENT WindowPlacement_detailWindow
        {
            // Default normal position from (150,150) to (850,650), which is 700 by 500.
            get { return ((global::Sprinkler.WINDOWPLACEMENT)(this["WindowPlacement_detailWindow"])); }
            set { this["WindowPlacement_detailWindow"] = value; }
        }

        /// <summary>子機一覧画面の配置</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WINDOWPLACEMENT><length>44</length><flags>0</flags><showCmd>1</showCmd><minPosition><X>-1</X><Y>-1</Y></minPosition><maxPosition><X>-1</X><Y>-1</Y></maxPosition><normalPosition><Left>900</Left><Top>100</Top><Right>1100</Right><Bottom>600</Bottom></normalPosition></WINDOWPLACEMENT>")]
        public global::Sprinkler.WINDOWPLACEMENT WindowPlacement_FloatMainList
        {
            // Default normal position from (900,100) to (1100,600), which is 200 by 500.
            get { return ((global::Sprinkler.WINDOWPLACEMENT)(this["WindowPlacement_FloatMainList"])); }
            set { this["WindowPlacement_FloatMainList"] = value; }
        }

        /// <summary>水やり設定送信画面の配置</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WINDOWPLACEMENT><length>44</length><flags>0</flags><showCmd>1</showCmd><minPosition><X>-1</X><Y>-1</Y></minPosition><maxPosition><X>-1</X><Y>-1</Y></maxPosition><normalPosition><Left>150</Left><Top>150</Top><Right>650</Right><Bottom>550</Bottom></normalPosition></WINDOWPLACEMENT>")]
        public global::Sprinkler.WINDOWPLACEMENT WindowPlacement_SprSettings
        {
            // Default normal position from (150,150) to (650,550), which is 500 by 400.
            get { return ((global::Sprinkler.WINDOWPLACEMENT)(this["WindowPlacement_SprSettings"])); }
            set { this["WindowPlacement_SprSettings"] = value; }
        }

        /// <summary>登録画面の配置</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<WINDOWPLACEMENT><length>44</length><flags>0</flags><showCmd>1</showCmd><minPosition><X>-1</X><Y>-1</Y></minPosition><maxPosition><X>-1</X><Y>-1</Y></maxPosition><normalPosition><Left>100</Left><Top>100</Top><Right>1000</Right><Bottom>700</Bottom></normalPosition></WINDOWPLACEMENT>")]
        public global::Sprinkler.WINDOWPLACEMENT WindowPlacement_UnitRegist
        {
            // Default normal position from (100,100) to (1000,700), which is 900 by 600.
            get { return ((global::Sprinkler.WINDOWPLACEMENT)(this["WindowPlacement_UnitRegist"])); }
            set { this["WindowPlacement_UnitRegist"] = value; }
        }
    }
}
