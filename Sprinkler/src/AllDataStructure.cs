/*
 * Data and conversion helpers for the sprinkler screens. A WPF converter turns a received route
 * number into a device image. GetSprSettings_StartClass pulls each remote's watering schedule over
 * the USB link into its RemoteTimeData. DownLoadDataInfo holds one remote's downloaded graph
 * series as comma-separated strings, saves them as XML and parses them back into lists of values
 * and times. GraphPoint joins those lists across several downloads into per-channel series for
 * drawing. DownLoadDataInfo can only save after RemoteName or ManualMakeFile has given it a file,
 * and its y-data parse must run before its x-data parse because the point count passes between
 * them in a field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WaterSpCLRDLL;
using static WaterSpCLRDLL.WaterSpCLR;
using Sprinkler;
using CommonUty;
using System.Xml.Serialization;

namespace Sprinkler {
    /// <summary>
    /// 中継機の場合のみWIR画像変換
    /// 
    /// 親機通信で受信した（IntVal = 1 : WIR1  IntVal = 2 : WIR2  IntVal = 3 : WIR3 ）を WIR1、WIR2、WIR3の画像に変換
    /// </summary>
    public class WirImageBmpConverter : IValueConverter
    {
        /// <summary>
        /// 中継機の場合のみWIR画像変換
        /// 
        /// 親機通信で受信した（value = 1 : WIR1  value = 2 : WIR2  value = 3 : WIR3  value = -1 : 親機 ）を WIR1、WIR2、WIR3、親機の画像に変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value yields no image, and so does an empty string in the next check,
            // so the target shows nothing rather than the no-image picture.
            if (null == value) return null;

            if (!string.IsNullOrEmpty(value.ToString()))
            {
                Define myDefine = new Define();
                BitmapImage bmpImage = new BitmapImage();
                bmpImage.BeginInit();
                // OnLoad makes EndInit read the whole file into memory, so the image file is not
                // held open after conversion; CacheOption and UriSource must both be set between
                // BeginInit and EndInit.
                bmpImage.CacheOption = BitmapCacheOption.OnLoad;

                // Only a string value is parsed: `as string` gives null for any other type,
                // Convert.ToInt32 turns null into 0, and 0 selects the default no-image picture; a
                // non-numeric string throws FormatException.
                Int32 imgNumber = System.Convert.ToInt32(value as string);
                switch (imgNumber)
                {
                    case 1:
                        bmpImage.UriSource = new Uri(myDefine.wirImage1);
                        break;
                    case 2:
                        bmpImage.UriSource = new Uri(myDefine.wirImage2);
                        break;
                    case 3:
                        bmpImage.UriSource = new Uri(myDefine.wirImage3);
                        break;
                    // Every number other than 1, 2, 3 and -1, including 0, falls through to the
                    // no-image picture.
                    case -1:
                        bmpImage.UriSource = new Uri(myDefine.parentImage);
                        break;
                    default:
                        bmpImage.UriSource = new Uri(myDefine.wirNoImage);
                        break;
                }

                bmpImage.EndInit();
                return bmpImage;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 使用しない
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported; a two-way binding that pushes a value back
            // through this converter will throw.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 通信から散水設定を取得
    /// </summary>
    /// <param name="rmtName"></param>
    /// <returns>0の時］エラー　1の時］OK</returns>
    public class GetSprSettings_StartClass
    {
        /// <summary>
        /// Shared database singleton; it supplies the remote list and the routing table used for
        /// each request.
        /// </summary>
        private AllFileDataBase __wkDB = AllFileDataBase.GetInstance();

        public bool GetSprDataFunc(System.Windows.Window owner, string rmtName)
        {
            // bRet stays true unless the parent-registration branch below sets it; per-remote
            // receive failures and a failed device query only show a message and do not change it.
            bool bRet = true;
            int errCode = 0;
            Define myDefine = new Define();
            List<RemoteTimeData> remoteTimeData = __wkDB.GetAllRemoteTimeDataFileInfo();

            ParentCom parentCom = new ParentCom();
            // The device query must succeed before MyAppData is consulted; on failure its errCode
            // is turned into text by GetErr.
            if (parentCom.GetDeviceInfo_Com(ref errCode))
            {
                MyAppData myApp = new MyAppData();
                if (myApp.MyParentInfoCollection.Count > 0)
                {
                    // １台ずつ通信して全ての子機の設定を取得
                    foreach (RemoteTimeData data in remoteTimeData)
                    {
                        // An empty rmtName selects every remote; otherwise only the remote with
                        // that exact name is queried, and the loop stops right after it.
                        if ("" == rmtName || data.Name == rmtName)
                        {
                            if (GetSprDataFuncImp(data, ref errCode) == false)
                            {
                                string msg = "<" + data.Name.ToString() + ">" + "\n\n水やり設定の値の受信に失敗しました。" + "\n" + "通信状態を確認してください。" + "\r" + "(" + myDefine.GetErr(errCode) + ")";
                                System.Windows.MessageBox.Show(owner, msg, "散水レコーダ for Windows", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                            }
                            if (data.Name == rmtName) break;
                        }
                    }
                }
                else if (Sprinkler.Properties.Settings.Default.StartWizard == false)
                {
                    // 親機設定
                    if (System.Windows.MessageBoxResult.OK == System.Windows.MessageBox.Show(owner, "親機が登録されていません。\n通信をするためには親機を登録する必要があります。\n親機をパソコンに接続してください。", "散水レコーダ for Windows", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning))
                    {
                        // The registration result becomes the return value, and no remote is
                        // queried in this call after registering.
                        bRet = MySprinklerUty.InitParent();
                    }
                    else
                    {
                        bRet = false;
                    }
                }
            }
            else
            {
                // Error   　⇒　エラー処理
                System.Windows.MessageBox.Show(myDefine.GetErr(errCode), "散水レコーダ for Windows", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }

            return bRet;
        }

        /// <summary>
        /// On a failed request the RemoteTimeData is left untouched and false is returned with
        /// errCode set by the request; on success every slot index below MaxTimeSettingsCount that
        /// exists in AllTimeData is either loaded or cleared, and then SetTimeInfo runs.
        /// </summary>
        public bool GetSprDataFuncImp(RemoteTimeData remoteTimeData, ref int errCode)
        {
            bool bRet = false;
            Define myDefine = new Define();

            // The download folder only decides whether humidity values are offset-corrected below;
            // no file in it is read here.
            string sprDir = myDefine.RetDownloadDirectory(remoteTimeData.Name);
            
            AllComData_CLI<Cmd_SetSprinklerInfo_CLI> _retStr_Cli = new AllComData_CLI<Cmd_SetSprinklerInfo_CLI>();

            RegistRouteInfo registRouteInfo = __wkDB.MyConnectList.GetRouteInfo(remoteTimeData.Name);
            ComFunc_USB comFunc_USB = new ComFunc_USB();
            // The route stored for this remote (group, channel, hop length, path) is set on the
            // USB object before the request is made.
            comFunc_USB.SetRouteInfo(registRouteInfo.GroupID, registRouteInfo.ChannelID, registRouteInfo.HopLength, registRouteInfo.DeviceRoute);

            // The request result is both stored in bRet and tested, with 1 and DefMaxSendSprCount
            // as the range arguments.
            if (bRet = comFunc_USB.GetSprinklerSetInfo(1, Define.DefMaxSendSprCount, ref _retStr_Cli, ref errCode))
            {
                for (int i = 0; i < Define.MaxTimeSettingsCount; i++)
                {
                    // A slot is loaded only when its received SprTime is not 0xFFFF, the index
                    // exists in AllTimeData and the slot is visible; any other existing slot is
                    // cleared in the else branch, and indices past AllTimeData.Count are skipped.
                    if (_retStr_Cli.cmdData.Info[i].SprTime != 0xFFFF && i < remoteTimeData.AllTimeData.Count && remoteTimeData.AllTimeData[i]._isVisiblity)
                    {
                        remoteTimeData.AllTimeData[i].IsChecked        = true;
                        remoteTimeData.AllTimeData[i].TimeInfo         = remoteTimeData.RetLocalSprinklerTime(_retStr_Cli.cmdData.Info[i].SprTime);
                        remoteTimeData.AllTimeData[i].SprTimeCount     = _retStr_Cli.cmdData.Info[i].SprData;

                        // With no download folder, or an empty one, humidity is set from level 0
                        // instead of from the received value.
                        if (!Directory.Exists(sprDir) || Directory.GetFiles(sprDir).Length == 0)
                        {
                            remoteTimeData.AllTimeData[i].HumidityData = remoteTimeData.RetHumidityLevelData(0);
                        }
                        else
                        {
                            byte val = 0;
                            // GetOffset acts as a correction centred on 1000, with 0 meaning none:
                            // offset 995 gives val 5, so RhData 60 becomes 55; offset 1003 gives
                            // val 3, so RhData 60 becomes 63. Under C#'s default unchecked
                            // arithmetic the byte casts wrap, so RhData 3 with val 5 becomes 254.
                            if (_retStr_Cli.cmdData.GetOffset() == 0)               { remoteTimeData.AllTimeData[i].HumidityData = remoteTimeData.RetHumidityLevelData((byte)(_retStr_Cli.cmdData.Info[i].RhData           )); }
                            else if (_retStr_Cli.cmdData.GetOffset() < 1000)
                                                                                    { val = (byte)(1000  - _retStr_Cli.cmdData.GetOffset()); remoteTimeData.AllTimeData[i].HumidityData = remoteTimeData.RetHumidityLevelData((byte)(_retStr_Cli.cmdData.Info[i].RhData - val)); }
                            else                                                    { val = (byte)(_retStr_Cli.cmdData.GetOffset()  - 1000 );    remoteTimeData.AllTimeData[i].HumidityData = remoteTimeData.RetHumidityLevelData((byte)(_retStr_Cli.cmdData.Info[i].RhData + val)); }
                        }

                        remoteTimeData.AllTimeData[i].SprDelayTime     = _retStr_Cli.cmdData.Info[i].DelayTime;       // 受信した遅延時間
                    }
                    else
                    {
                        // Clearing also resets HumidityPos, which the loaded branch does not set.
                        if (i < remoteTimeData.AllTimeData.Count)
                        {
                            remoteTimeData.AllTimeData[i].IsChecked        = false;
                            remoteTimeData.AllTimeData[i].TimeInfo         = 0;
                            remoteTimeData.AllTimeData[i].SprTimeCount     = 0;
                            remoteTimeData.AllTimeData[i].HumidityData     = 0.0;
                            remoteTimeData.AllTimeData[i].HumidityPos      = 0.0;   
                            remoteTimeData.AllTimeData[i].SprDelayTime     = 0;
                        }
                    }
                }

                // Runs only after a successful receive, once every slot has been updated.
                remoteTimeData.SetTimeInfo();       // 受信した「散水時刻」から各「時刻オブジェクト」に必要な情報をセット
            }

            return bRet;
        }
    }

	/// <summary>
	/// 水やりグラフのDLデータを表すクラス
	/// </summary>
    [XmlRoot(ElementName = "DownloadDataInfo")]
    public class DownLoadDataInfo
    {
        private Define def = new Define();

        /// <summary>
        /// Static and shared by every instance; SetXmlData fetches the singleton again before using
        /// it.
        /// </summary>
        private static AllFileDataBase _allFileDataBase = AllFileDataBase.GetInstance();

        //	水やりグラフ情報のデータベース化に伴い追加
        #region //	水やりグラフのDLデータクラスに追加
        private MyXmlSerializeFunc<DownLoadDataInfo>    _myXmlData;
        /// <summary>
        /// These private fields are left out of the saved XML by XmlSerializer; only the public
        /// read/write properties are written.
        /// </summary>
        private string                                  _remoteName;
        /// <summary>
        /// Set by XmlDataToBuf_yData and read by XmlDataToBuf_xData, so the y parse must run first;
        /// before it runs, the x parse yields an empty list.
        /// </summary>
        private int                                     _dataCount;

        // 最終捕捉時刻
        public uint     LastTime { get; set; }
        // 間隔
        public int      Interval { get; set; }

        /// <summary>
        /// 温度オンオフフラグ
        /// </summary>
        public bool IsCheckedDisp1 { get; set; }

        /// <summary>
        /// 地温オンオフフラグ
        /// </summary>
        public bool IsCheckedDisp2 { get; set; }

        /// <summary>
        /// 相対湿度オンオフフラグ
        /// </summary>
        public bool IsCheckedDisp3 { get; set; }

        // 温度
        public string DownloadData { get; set; }
        // 地温
        public string DownloadData2 { get; set; }
        // 湿度
        public string DownloadData3 { get; set; }
        // 湿度散水時間
        public string DownloadDataRh { get; set; }
        // 湿度秒カウント
        public string DownloadDataRhSecCount { get; set; }

        /// <summary>
        /// 描画用の座標リストにデータを設定
        /// </summary>
        /// <param name="d"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private string RetPosString(double d, int pos)
        {
            // pos 1 and pos 2 fix one or two decimals (3 gives "3.0" or "3.00"); any other pos
            // uses plain ToString (3 gives "3"). All of them format with the current culture.
            if (pos == 1)
            {
                return string.Format("{0:f1}", d);
            }
            else if (pos == 2)
            {
                return string.Format("{0:f2}", d);
            }
            else
            {
                return d.ToString();
            }
        }
        #endregion

        /// <summary>
        /// プロパティ:子機名
        /// </summary>
        public string RemoteName
        {
            get { return _remoteName; }
            set
            {
                // Setting the name also points the XML serializer at the path the database builds
                // for this name and type, replacing any path set by ManualMakeFile; with no
                // database instance the old serializer is kept.
                _remoteName = value;
                AllFileDataBase myDB = AllFileDataBase.GetInstance();
                if (null != myDB)
                {
                    string filepath = myDB.CreateRemoteNameFullPath(_remoteName, this.GetType());
                    _myXmlData = new MyXmlSerializeFunc<DownLoadDataInfo>(filepath);
                }
            }
        }

        //  DownLoadDataInfoコンストラクタ
        public DownLoadDataInfo()
        {
            InitDownloadData();
        }
        
        /// <summary>
        /// ダウンロードデータファイルの初期化処理
        /// </summary>
        public void InitDownloadData()
        {
            this.LastTime = 0;
            this.Interval = 0;
            this.IsCheckedDisp1 = false;
            this.IsCheckedDisp2 = false;
            this.IsCheckedDisp3 = false;
            this.DownloadData = "";
            this.DownloadData2 = "";
            this.DownloadData3 = "";
            // DownloadDataRh starts as "0" rather than empty, so XmlDataToBuf_sprData on a fresh
            // object returns one time, the conversion of 0, while DownloadDataRhSecCount yields no
            // lengths.
            this.DownloadDataRh = "0";
            this.DownloadDataRhSecCount = "";
        }

        /// <summary>
        /// ダウンロードデータファイルへのデータセット処理
        /// </summary>
        public void SetXmlData(string remoteName)
        {
            // Nothing is saved while any of the three channel strings is empty; otherwise
            // _myXmlData must already exist, through RemoteName or ManualMakeFile.
            if ("" == DownloadData || "" == DownloadData2 || "" == DownloadData3)
            {
                return;
            }
            else
            {
                _myXmlData.SetXMLObject(this);

                _allFileDataBase = AllFileDataBase.GetInstance();
                // After the file is written, the same object is registered under remoteName in the
                // shared database.
                _allFileDataBase.SetRemoteDownloadDataFileInfo(remoteName, this);
            }
        }

        /// <summary>
        /// 受信した地温 ⇒ double変換
        /// </summary>
        /// <param name="geoData"></param>
        /// <returns></returns>
        public double RetGeoData(byte geoData)
        {
            // Ground temperature shares the air-temperature scale.
            return RetTemprData(geoData);
        }
        /// <summary>
        ///  受信した温度 ⇒ double変換
        /// </summary>
        /// <param name="temprData"></param>
        /// <returns></returns>
        public double RetTemprData(byte temprData)
        {
            // Each step of the raw byte adds 0.4 degrees to a base of -19.5: 0 gives -19.5, 100
            // gives (400 + 5) / 10 - 20 = 20.5, and 255 gives 82.5.
            return ((Convert.ToDouble(temprData) * 4.0) + 5.0) / 10.0 - 20.0;
        }

        /// <summary>
        /// XMLファイルに書かれた文字列（データ部）から、実際に扱うデータ「温度：Y座標」を作成
        /// </summary>
        /// <returns></returns>
        public List<List<double>> XmlDataToBuf_yData()
        {
            char[] delimiter = { ',' };
            string[] strSplitText = null;
            List<List<double>> yData = new List<List<double>>();

            // Returns null, not an empty list, when any channel string is empty, so callers must
            // check for null.
            if ("" == DownloadData || "" == DownloadData2 || "" == DownloadData3)
            {
                return null;
            }

            // Index 0 reads DownloadData, index 1 reads DownloadData2, and every later index reads
            // DownloadData3.
            for (int i = 0; i < Define.DefChCount; i++)
            {
                if (0 == i)
                {
                    strSplitText = DownloadData.Split(delimiter);
                }
                else if (1 == i)
                {
                    strSplitText = DownloadData2.Split(delimiter);
                }
                else
                {
                    strSplitText = DownloadData3.Split(delimiter);
                }

                List<string> wkList = new List<string>();
                foreach (string tmpLine in strSplitText)
                {
                    wkList.Add(tmpLine);
                }

                // Overwritten for each channel, so the count kept for XmlDataToBuf_xData is that
                // of the last channel read.
                _dataCount = wkList.Count;

                List<double> doubleValues = wkList.ConvertAll<double>(delegate(string text)
                {
                    if ("" == text)
                    {
                        return 0.0;
                    }
                    else
                    {
                        return Convert.ToDouble(text);
                    }
                });
                yData.Add(doubleValues);
            }

            return yData;
        }
        /// <summary>
        /// XMLファイルに書かれた文字列（データ部）から、実際に扱うデータ「日時：X座標」を作成
        /// </summary>
        /// <returns></returns>
        public List<List<DateTime>> XmlDataToBuf_xData()
        {
            List<DateTime> wkList = new List<DateTime>();

            // Interval counts seconds, since a TimeSpan tick is 100 ns and there are 10^7 ticks
            // per second: Interval 60 gives 600,000,000 ticks.
            long dT = (long)((Interval) * Math.Pow(10, 7));
            CommonUtyClass cUty = new CommonUtyClass();
            DateTime tmpDateTime = cUty.ChgTimeSRToDateTime(LastTime);
            // Points are spaced back from the last capture time: with _dataCount 3 and Interval
            // 60, i = 2, 1 and 0 give LastTime, LastTime - 60 s and LastTime - 120 s.
            for (int i = (_dataCount - 1); i >= 0; i--)
            {
                wkList.Add(tmpDateTime.Subtract(new TimeSpan(dT * (_dataCount - i - 1))));
            }

            // Sorting puts the times in ascending order, oldest first.
            wkList.Sort();

            List<List<DateTime>> xData = new List<List<DateTime>>();
            for (int i = 0; i < Define.DefChCount; i++)
            {
                // The same list instance is added for every channel, so a change to one channel's
                // x list shows up in all of them.
                xData.Add(wkList);
            }

            return xData;
        }
        /// <summary>
        /// XMLファイルに書かれた文字列（データ部）から、実際に扱うデータ「湿度水やり時刻：X座標」を作成
        /// </summary>
        /// <returns></returns>
        public List<DateTime> XmlDataToBuf_sprData()
        {
            char[] delimiter = { ',' };
            string[] strSplitText = DownloadDataRh.Split(delimiter);
            List<DateTime> xSprData = new List<DateTime>();

            foreach (string tmpLine in strSplitText)
            {
                // Empty fields are skipped, so blanks add no entries; each number is converted
                // with ChgTimeSRToDateTime, as LastTime is.
                if ("" != tmpLine)
                {
                    uint num = Convert.ToUInt32(tmpLine);
                    CommonUtyClass cUty = new CommonUtyClass();
                    DateTime dtTmp = cUty.ChgTimeSRToDateTime(num);
                    xSprData.Add(dtTmp);
                }
            }

            return xSprData;
        }
        /// <summary>
        /// XMLファイルに書かれた文字列（データ部）から、実際に扱うデータ「湿度水やり秒数：X座標」を作成
        /// </summary>
        /// <returns></returns>
        public List<int> XmlDataToBuf_sprLenData()
        {
            char[] delimiter = { ',' };
            string[] strSplitText = DownloadDataRhSecCount.Split(delimiter);
            List<int> xSprLenData = new List<int>();

            foreach (string tmpLine in strSplitText)
            {
                // Parsed the same way as the spray times; MargeGraphPointRh pairs the two lists by
                // position.
                if ("" != tmpLine)
                {
                    int num = Convert.ToInt32(tmpLine);
                    xSprLenData.Add(num);
                }
            }

            return xSprLenData;
        }

        /// <summary>
        /// 変換ルーチン:buf[]の値 =>　XMLデータ(文字列)
        /// </summary>
        /// <param name="bufData"></param>
        /// <returns></returns>
        public string BufToXmlData(double[] bufData)
        {
            string wkDataS = "";
            // Values are joined with commas using the default ToString: {1.5, 2} gives "1.5,2"; an
            // empty array gives "" and a null array throws.
            if (0 < bufData.Length)
            {
                wkDataS = RetPosString(bufData[0], 0);
            }
            else
            {
                return wkDataS;
            }

            for (int i = 1; i < bufData.Length; i++)
            {
                wkDataS = wkDataS + "," + RetPosString(bufData[i], 0);
            }
            return wkDataS;
        }
        /// <summary>
        /// 変換ルーチン:buf[]の値 ⇒ XMLデータ(文字列) [指定の小数点分だけスペースはきませる]
        /// </summary>
        /// <param name="bufData"></param>
        /// <returns></returns>
        public string BufToXmlData(double[] bufData, int pos)
        {
            string wkDataS = "";
            // The same join, with a fixed number of decimals: pos 1 on {1.5, 2} gives "1.5,2.0".
            if (0 < bufData.Length)
            {
                wkDataS = RetPosString(bufData[0], pos);
            }
            else
            {
                return wkDataS;
            }

            for (int i = 1; i < bufData.Length; i++)
            {
                wkDataS = wkDataS + "," + RetPosString(bufData[i], pos);
            }
            return wkDataS;
        }

        /// <summary>
        /// 手動作成ファイルが既定のフォルダ以外では作成できないように変更
        /// </summary>
        /// <returns></returns>
        public bool ManualMakeFile(string filename)
        {
            // The file is written only when the chosen path lies outside the program's own data
            // directory; a path inside it returns false without saving or showing a message. The
            // serializer now points at the chosen path, so a later SetXmlData writes there until
            // RemoteName is set again.
            if (false == MySprinklerUty.IsMySystemDataBaseDirectory(filename))
            {
                _myXmlData = new MyXmlSerializeFunc<DownLoadDataInfo>(filename);
                _myXmlData.SetXMLObject(this);

                System.Windows.MessageBox.Show("水やりグラフファイルを保存しました。", "散水レコーダ for Windows", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 表示するデータのポイントを表すクラス
	/// </summary>
    public class GraphPoint
    {
        public GraphPoint(int interval)
        {
            // Creates the lists the merge methods append to; SprTimeData_Marge and
            // SprTimeCountData_Marge stay null until MargeGraphPointSprTime receives counts.
            xP_Marge    = new List<List<DateTime>>();
            yP_Marge    = new List<List<double>>();
            rH_Marge    = new List<DateTime>();
            rHLen_Marge = new List<int>();
            _interval   = interval;
        }

        /// <summary>
        /// 温度(グラフ用のXポイントを格納)
        /// </summary>
        public List<List<DateTime>> xP_Marge { get; set; }
        
        public List<List<double>>   yP_Marge { get; set; }
        
        // グラフ用の湿度散水時間
        public List<DateTime>       rH_Marge { get; set; }
        
        // グラフ用の湿度散水時間⇒秒数
        public List<int>            rHLen_Marge { get; set; }

        // 湿度散水時間
        public List<DateTime>       SprTimeData_Marge { get; set; }
        // グラフ用の湿度散水時間⇒秒数
        public List<int>            SprTimeCountData_Marge { get; set; }

        // オリジナルの間隔
        private int                 _interval;

        /// <summary>
        /// xP, yPのデータをマージ　温度
        /// </summary>
        public void MargeGraphPoint(List<List<List<DateTime>>> xP, List<List<List<double>>> yP)
        {
            // xP and yP are indexed [download][channel][point]; each channel's points are joined
            // across downloads in list order, so every download must carry at least DefChCount
            // channels, and x and y must have matching shapes.
            for (int j = 0; j < Define.DefChCount; j++)
            {
                List<DateTime> dtList = new List<DateTime>();
                xP_Marge.Add(dtList);

                for (int i = 0; i < xP.Count; i++)
                {
                    for (int wkRev = 0; wkRev < xP[i][j].Count; wkRev++)
                    {
                        xP_Marge[j].Add(xP[i][j][wkRev]);
                    }
                }
            }

            for (int j = 0; j < Define.DefChCount; j++)
            {
                List<double> dbList = new List<double>();
                yP_Marge.Add(dbList);

                for (int i = 0; i < yP.Count; i++)
                {
                    for (int wkRev = 0; wkRev < yP[i][j].Count; wkRev++)
                    {
                        yP_Marge[j].Add(yP[i][j][wkRev]);
                    }
                }
            }

            for (int i = 0; i < xP_Marge.Count; i++)
            {
                // Each merged channel pair is handed to OneGraphPoint and replaced by its XPoint
                // and YPoint lists.
                OneGraphPoint graphPoint = new OneGraphPoint(xP_Marge[i], yP_Marge[i]);
                xP_Marge[i] = graphPoint.XPoint;
                yP_Marge[i] = graphPoint.YPoint;
            }
        }
        

        /// <summary>
        /// 湿度水やり時刻を整合させる
        /// </summary>
        /// <param name="Rh"></param>
        /// <param name="RhLen"></param>
        /// <param name="xBaseMarge"></param>
        public void MargeGraphPointRh(List<List<DateTime>> Rh, List<List<int>> RhLen, List<List<DateTime>> xBaseMarge)
        {
            List<DateTime> rHMerge      = new List<DateTime>();
            List<int> rHLenMerge        = new List<int>();

            for (int i = 0; i < Rh.Count; i++)
            {
                for (int wkRev = 0; wkRev < Rh[i].Count; wkRev++)
                {
                    rHMerge.Add(Rh[i][wkRev]);
                }
            }

            for (int i = 0; i < RhLen.Count; i++)
            {
                for (int wkRev = 0; wkRev < RhLen[i].Count; wkRev++)
                {
                    rHLenMerge.Add(RhLen[i][wkRev]);
                }
            }

            // Nothing is kept unless both flattened lists have entries; lengths are read at the
            // same index as times, so RhLen needs at least as many entries as Rh.
            if (rHLenMerge.Count > 0 && rHMerge.Count > 0)
            {
                int ii = 0;
                for (ii = 0; ii < rHMerge.Count; ii++)
                {
                    TimeSpan tSpan = new TimeSpan(0);
                    DateTime wk = rHMerge[ii];
                    // A spray time is kept only between the first and last times of channel 0 of
                    // xBaseMarge, both ends included, which needs that list sorted and non-empty:
                    // with a range of 10:00 to 12:00, 09:50 and 12:30 are dropped and 10:00 is
                    // kept.
                    if (wk.Subtract(xBaseMarge[0][0]) >= tSpan)
                    {
                        if (xBaseMarge[0][xBaseMarge[0].Count - 1].Subtract(rHMerge[ii]) >= tSpan)
                        {
                            rH_Marge.Add(rHMerge[ii]);
                            rHLen_Marge.Add(rHLenMerge[ii]);
                        }
                    }
                }

                // The filtered pairs are passed with the base times to OneGraphPoint, whose XPoint
                // and RHLenPoint replace them.
                OneGraphPoint graphPoint = new OneGraphPoint(rH_Marge, rHLen_Marge, xBaseMarge);
                rH_Marge = graphPoint.XPoint;
                rHLen_Marge = graphPoint.RHLenPoint;
            }
        }

        /// <summary>
        /// 湿度水やり時刻を整合させる 新規Value
        /// </summary>
        /// <param name="sprTime"></param>
        /// <param name="sprTimeCount"></param>
        /// <param name="xBaseMarge"></param>
        public void MargeGraphPointSprTime(List<List<DateTime>> sprTime, List<List<int>> sprTimeCount, List<List<DateTime>> xBaseMarge)
        {
            List<DateTime>  tmpSprTime      = new List<DateTime>();
            List<int>       tmpSprTimeCount = new List<int>();

            for (int i = 0; i < sprTime.Count; i++)
            {
                foreach (DateTime dt in sprTime[i])
                {
                    tmpSprTime.Add(dt);
                }
            }

            for (int i = 0; i < sprTimeCount.Count; i++)
            {
                foreach (int n in sprTimeCount[i])
                {
                    tmpSprTimeCount.Add(n);
                }
            }

            // Unlike MargeGraphPointRh, no range filter is applied here and only the count list is
            // checked for entries; when it is empty, the two Marge properties keep their previous
            // values.
            if (tmpSprTimeCount.Count > 0)
            {
                OneGraphPoint graphPoint = new OneGraphPoint(tmpSprTime, tmpSprTimeCount, xBaseMarge);
                SprTimeData_Marge = graphPoint.XPoint;
                SprTimeCountData_Marge = graphPoint.RHLenPoint;
            }
        }
    }
}
