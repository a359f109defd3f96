/*
 * Builds the rows of the software-settings screen from the application settings and writes edited
 * values back to them. GetInstance returns a static instance created with the class, but the
 * constructor is public, and every construction runs SetInitData. SetInitData walks a fixed list
 * of label and ID pairs in enum order and produces one DetailSettingsData per pair. The first
 * three rows get a numeric Data value with a label, and the rest get a DispCheck flag. The Set
 * methods check a value, may ask the user through a MessageBox, and store it in
 * Properties.Settings.Default without touching the rows. RetCheckBoxDataTemplateKey maps a row's
 * Id to the resource key that SoftWareSettingsTemplateSelector looks up.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using CommonUty;
using System.Windows;

using Sprinkler.Properties;


namespace Sprinkler
{
    public class DetailSettingsDataCollection : ObservableCollection<DetailSettingsData>
    {
        //----------------------------------------------------------
        // フィールドデータ定義
        //----------------------------------------------------------
        private static DetailSettingsDataCollection _detailSettingsDataCollection = new DetailSettingsDataCollection();
        private DetailSettingsData _detailSettingsData;

        string[] DefLabelText = { "日", "日", " ", "", "", 
                                    "", "", "", "", "", "" };

        /// <summary>
        /// The rows reflect the settings at construction time, so the shared instance shows the
        /// values that were current when it was created.
        /// </summary>
        public DetailSettingsDataCollection()
        {
            _detailSettingsData = new DetailSettingsData();
            SetInitData();
        }

        //----------------------------------------------------------
        // DetailSettingsDataCollection唯一のインスタンスを返す処理。
        //----------------------------------------------------------
        public static DetailSettingsDataCollection GetInstance()
        {
            // The same static instance is returned on every call; the code here never rebuilds its
            // rows after that.
            return _detailSettingsDataCollection;
        }

        /// <summary>
        /// Pairs a row label with the setting it edits.
        /// </summary>
        private class DetailSettingConstData
        {
            public DetailSettingConstData(string str, SoftwareSettingsID id)
            {
                DefItemNameStr = str;
                DefItemID = id;
            }

            public string DefItemNameStr { get; set; }
            public SoftwareSettingsID DefItemID { get; set; }
        }

        /// <summary>
        /// The order of the AddData calls fixes the order of rows on screen. There are ten entries,
        /// one per SoftwareSettingsID member, added in enum order.
        /// </summary>
        private class DetailSettingConstDataList : List<DetailSettingConstData>
        {
            string[] DefItemNameStr = {	"データ受信のお知らせ",
                                        "グラフ表示の期間の設定",
                                        "水やり設定画面の高さ設定",
                                        "かんたん登録設定画面の表示設定",
                                        "水やり設定画面付属の子機一覧画面",
                                        "水分判定線の説明表示設定",
                                        "水やり設定説明画面の表示設定",
                                        "グラフ説明画面の表示設定",
                                        "登録説明画面の表示設定",
                                        "詳細設定説明画面の表示設定"
                                        };

            public DetailSettingConstDataList()
            {
                AddData("データ受信のお知らせ", SoftwareSettingsID.DownloadInterval);
                AddData("グラフ表示の期間の設定", SoftwareSettingsID.GraphDispInterval);
                AddData("水やり設定画面の高さ設定", SoftwareSettingsID.OneSettingsDisplayHeight);
                AddData("かんたん登録設定画面の表示設定", SoftwareSettingsID.DispRegistWizard);
                AddData("水やり設定画面付属の子機一覧画面", SoftwareSettingsID.MainDispList);
                AddData("水分判定線の説明表示設定", SoftwareSettingsID.MainDispRhString);
                AddData("水やり設定説明画面の表示設定", SoftwareSettingsID.HelpMainDisp);
                AddData("グラフ説明画面の表示設定", SoftwareSettingsID.HelpGraphDisp);
                AddData("登録説明画面の表示設定", SoftwareSettingsID.HelpRegistDisp);
                AddData("詳細設定説明画面の表示設定", SoftwareSettingsID.HelpDetailDisp);
            }
            private void AddData(string str, SoftwareSettingsID id)
            {
                var data = new DetailSettingConstData(str, id);
                Add(data);
            }
        }

        /// <summary>
        /// Values run from 0 in this order. They are exposed as ints, and RetCheckBoxDataTemplateKey
        /// matches those ints against these members.
        /// </summary>
        private enum SoftwareSettingsID
        {
            DownloadInterval = 0,
            GraphDispInterval,
            OneSettingsDisplayHeight,
            DispRegistWizard,
            MainDispList,
            MainDispRhString,
            HelpMainDisp,
            HelpGraphDisp,
            HelpRegistDisp,
            HelpDetailDisp
        }

        /// <summary>
        /// These accessors expose the private enum values as ints so callers can compare them with
        /// DetailSettingsData.Id.
        /// </summary>
        public int RetDownloadIntervalID()
        {
            return (int)SoftwareSettingsID.DownloadInterval;
        }

        public int GraphDispIntervalID()
        {
            return (int)SoftwareSettingsID.GraphDispInterval;
        }

        public int OneSettingsDisplayHeightID()
        {
            return (int)SoftwareSettingsID.OneSettingsDisplayHeight;
        }

        //かんたん登録設定画面の表示設定
        public int DispRegistWizardID()
        {
            return (int)SoftwareSettingsID.DispRegistWizard;
        }

        //水やり設定画面付属の子機一覧画面
        public int MainDispListID()
        {
            return (int)SoftwareSettingsID.MainDispList;
        }

        //水分判定線の説明表示設定
        public int MainDispRhStringID()
        {
            return (int)SoftwareSettingsID.MainDispRhString;
        }

        //水やり設定説明画面の表示設定
        public int HelpMainDispID()
        {
            return (int)SoftwareSettingsID.HelpMainDisp;
        }

        //グラフ説明画面の表示設定
        public int HelpGraphDispID()
        {
            return (int)SoftwareSettingsID.HelpGraphDisp;
        }

        //登録説明画面の表示設定
        public int HelpRegistDispID()
        {
            return (int)SoftwareSettingsID.HelpRegistDisp;
        }

        //詳細設定説明画面の表示設定
        public int HelpDetailDispID()
        {
            return (int)SoftwareSettingsID.HelpDetailDisp;
        }

        //----------------------------------------------------------
        // データ受信のお知らせ
        //----------------------------------------------------------
        public bool SetDownloadInterval(int d)
        {
            // Values from 10 to 999 need the user's confirmation, 1000 and above are refused, and
            // anything below 10, including zero or negatives, is stored without a prompt. For
            // example, 5 is stored silently, 30 asks first and 1000 returns false.
            if ((9 < d) && (d < 1000))
            {
                // Answering anything but Yes leaves the setting unchanged and returns false.
                if (MessageBoxResult.Yes != MessageBox.Show("散水レコーダに保存できるデータは最大10日分です。\nパソコンにデータの記録を吸い上げていない場合は\n10日より前のデータは見ることができなくなります。\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                {
                    return false;
                }
            }
            else if(d >= 1000)
            {
                MessageBox.Show("1000日以上には設定できません。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            Properties.Settings.Default.DownloadInterval = d;
            return true;
        }

        //グラフ表示の期間の設定
        public bool SetGraphDispInterval(int d)
        {
            // Zero is treated as one day.
            if (d == 0) d = 1;

            // An unchanged value returns true without any prompt and without resetting the
            // download database.
            if (d != Properties.Settings.Default.GraphDispInterval)
            {
                if ((d < 1000))
                {
                    bool bFlag = true;

                    // Periods longer than 182 days ask for confirmation; declining returns false
                    // before anything is stored.
                    if (d > 182)
                    {
                        if (MessageBoxResult.Yes != MessageBox.Show("表示させるデータが多くなるとアプリケーション\nの動作が遅くなる場合があります。\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                        {
                            return false;
                        }
                    }

                    if (bFlag)
                    {
                        // The reset after this runs only when a new value is actually stored.
                        Properties.Settings.Default.GraphDispInterval = d;
                        AllFileDataBase _allFileDataBase = AllFileDataBase.GetInstance();
                        _allFileDataBase.ResetDownloadFileDataBase();            //モードごとの最低ファイル数確認更新処理
                    }
                }
                else
                {
                    MessageBox.Show("1000日以上には設定できません。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            return (true);
        }

        //設定画面の高さ
        public bool SetOneSettingsDisplayHeight(int d)
        {
            // Any value below 2000 is stored in DataGridW; 2000 or more shows a warning and
            // returns false.
            if (d < 2000)
            {
                Properties.Settings.Default.DataGridW = d;
            }
            else
            {
                MessageBox.Show("設定画面の高さはパソコン画面の高さに合わせて調整してください。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return (true);
        }

        //かんたん登録設定画面の表示設定
        public void SetDispRegistWizard(bool d)
        {
            // This setter and the boolean setters below store their value without any check and
            // report nothing.
            Properties.Settings.Default.StartWizard = d;
        }

        //水やり設定画面付属の子機一覧画面
        public void SetMainDispList(bool d)
        {
            Properties.Settings.Default.Main_Display_List = d;
        }

        //水分判定線の説明表示設定
        public void SetMainDispRhString(bool d)
        {
            Properties.Settings.Default.Main_Display_RhString = d;
        }

        //水やり設定説明画面の表示設定
        public void SetHelpMainDisp(bool d)
        {
            Properties.Settings.Default.OnePoint_watering_settings = d;
        }

        //グラフ説明画面の表示設定
        public void SetHelpGraphDisp(bool d)
        {
            Properties.Settings.Default.OnePoint_graph = d;
        }

        //登録説明画面の表示設定
        public void SetHelpRegistDisp(bool d)
        {
            Properties.Settings.Default.OnePoint_regist = d;
        }

        //詳細設定説明画面の表示設定
        public void SetHelpDetailDisp(bool d)
        {
            Properties.Settings.Default.OnePoint_detail_settings = d;
        }



        //----------------------------------------------------------
        // 初期化処理
        //----------------------------------------------------------
        public void SetInitData()
        {

            // Rows are appended without clearing first, so calling this again on the same instance
            // adds a second set of rows.
            var dataL = new DetailSettingConstDataList();
            DetailSettingsData infoData;

            foreach (var data in dataL)
            {
                infoData = new DetailSettingsData();

                infoData.ItemName = data.DefItemNameStr;
                // Id holds the enum value as an int, which RetCheckBoxDataTemplateKey later
                // matches.
                infoData.Id = (int)data.DefItemID;

                switch (data.DefItemID)
                {
                    case SoftwareSettingsID.DownloadInterval:
                        {
                            infoData.Data = Properties.Settings.Default.DownloadInterval;
                            // A non-empty LabelText makes the template selector choose the
                            // DataColumn template for this row.
                            infoData.LabelText = "日";
                            break;
                        }
                    case SoftwareSettingsID.GraphDispInterval:
                        {
                            infoData.Data = Properties.Settings.Default.GraphDispInterval;
                            infoData.LabelText = "日";
                            break;
                        }
                    case SoftwareSettingsID.OneSettingsDisplayHeight:
                        {
                            infoData.Data = Properties.Settings.Default.DataGridW;
                            // A single space still counts as non-empty in String.IsNullOrEmpty, so
                            // this row also gets the DataColumn template.
                            infoData.LabelText = " ";
                            break;
                        }
                    case SoftwareSettingsID.DispRegistWizard:
                        {
                            // Checkbox rows set no LabelText, so the template selector picks a
                            // checkbox template for them only if DetailSettingsData leaves that
                            // label null or empty.
                            infoData.DispCheck = Properties.Settings.Default.StartWizard;
                            break;
                        }
                    case SoftwareSettingsID.MainDispList:
                        {
                            infoData.DispCheck = Properties.Settings.Default.Main_Display_List;
                            break;
                        }
                    case SoftwareSettingsID.MainDispRhString:
                        {
                            infoData.DispCheck = Properties.Settings.Default.Main_Display_RhString;
                            break;
                        }
                    case SoftwareSettingsID.HelpMainDisp:
                        {
                            infoData.DispCheck = Properties.Settings.Default.OnePoint_watering_settings;
                            break;
                        }
                    case SoftwareSettingsID.HelpGraphDisp:
                        {
                            infoData.DispCheck = Properties.Settings.Default.OnePoint_graph;
                            break;
                        }
                    case SoftwareSettingsID.HelpRegistDisp:
                        {
                            infoData.DispCheck = Properties.Settings.Default.OnePoint_regist;
                            break;
                        }
                    case SoftwareSettingsID.HelpDetailDisp:
                        {
                            infoData.DispCheck = Properties.Settings.Default.OnePoint_detail_settings;
                            break;
                        }
                    default:
                        break;
                }

                this.Add(infoData);

            }
        }

        /// <summary>
        /// Only the seven checkbox IDs have keys; the three numeric IDs and any unknown Id return
        /// "". The selector calls this only for rows with empty label text.
        /// </summary>
        public string RetCheckBoxDataTemplateKey(DetailSettingsData data)
        {
            switch (data.Id)
            {
                case (int)SoftwareSettingsID.DispRegistWizard:
                    //かんたん登録設定画面の表示設定
                    return "DispWizard_CheckBox";

                case (int)SoftwareSettingsID.MainDispList:
                    //水やり設定画面付属の子機一覧画面
                    return "MainDispList_CheckBox";

                case (int)SoftwareSettingsID.MainDispRhString:
                    //水分判定線の説明表示設定
                    return "MainDispRhString_CheckBox";

                case (int)SoftwareSettingsID.HelpMainDisp:
                    //水やり設定説明画面の表示設定
                    return "HelpMainDisp_CheckBox";

                case (int)SoftwareSettingsID.HelpGraphDisp:
                    //グラフ説明画面の表示設定
                    return "HelpGraphDisp_CheckBox";

                case (int)SoftwareSettingsID.HelpRegistDisp:
                    //登録説明画面の表示設定
                    return "HelpRegistDisp_CheckBox";

                case (int)SoftwareSettingsID.HelpDetailDisp:
                    //詳細設定説明画面の表示設定
                    return "HelpDetailDisp_CheckBox";

                default:
                    return "";
            }
        }



    }
}//namespace
