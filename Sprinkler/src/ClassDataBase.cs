/*
 * Keeps the radio addressing of each unit (DataInfo) and a WPF-observable list of registered units
 * (RemoteInfoCollection), which is XML-serialized under the root "RemoteInfo". Registering a unit
 * takes two separate steps. Add_Remote and Repair_Remote talk to the device: they send the route,
 * then the device info, then set the clock. Add_RemoteXML and Repair_RemoteXML change the stored
 * record and save the list. Neither radio method changes the list or the file. Every save writes
 * the whole collection through one MyXmlSerializeFunc bound to def.remoteInfo_Xml. Adding or
 * deleting a unit also rebuilds the zone info held by the RemoteGroupInfo singleton. Units are
 * matched by exact, case-sensitive Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;

namespace Sprinkler
{
    /// <summary>データのセットとフォーマットを指定するクラス</summary>
    public class DataInfo
    {
        /// <summary>親機/子機リモート ID</summary>
        public UInt32 SerialID { get; set; }
        /// <summary>確認中の ゾーン ID</summary>
        public UInt16 GroupID { get; set; }
        /// <summary>センサー用 空き電波チャネル番号(1-27|0:整調モード)</summary>
        public UInt16 ChannelID { get; set; }
        /// <summary>親機/子機 識別ネットワーク ID</summary>
        public UInt16 AddrID { get; set; }
        /// <summary>使用通信チャネル番号(1-27)</summary>
        public UInt16 Radio { get; set; }

        /// <summary>コンストラクタ</summary>
        public DataInfo()
        {

        }
    }

    /// <summary>子機のデータベースフォーマットを指定するクラス</summary>
    public class RemoteData
    {
        /// <summary>コンストラクタ</summary>
        public RemoteData()
        {
            // Data is always allocated, so callers can set Data fields right after construction.
            // New units start as registered. XmlSerializer also uses this constructor before it
            // fills the properties.
            Data = new DataInfo();
            IsRegist = true;
        }

        /// <summary>登録子機名</summary>
        public string Name { get; set; }
        
        // ToStringを上書き　見るとき必須です
        public override string ToString()
        {
            // Returns the name shown in lists. Name is null until it is set, and calling ToString
            // on it then throws NullReferenceException.
            return Name.ToString();
        }
        /// <summary>全データ</summary>
        public DataInfo Data { get; set; }
        /// <summary>設置登録状況</summary>
        public bool IsRegist { get; set; }
    }

    /// <summary>ゾーン情報のフォーマット</summary>
    public class OneGroupData
    {
        /// <summary>登録移動ネットワークID</summary>
        public UInt32 SerialID { get; set; }
        /// <summary>データ用 空き電波 チャネル番号(1-47)|0:整調モード</summary>
        public UInt16 GroupID { get; set; }
        /// <summary>判定用 空き電波 チャネル番号(1-47)|0:整調モード</summary>
        public UInt16 ChannelID { get; set; }
        /// <summary>ゾーン子機数 0-59</summary>
        public Int32 RemoteDataCount { get; set; }
    }


    /// <summary>登録された子機のリスト</summary>
    [XmlRoot(ElementName = "RemoteInfo")]
    public class RemoteInfoCollection : ObservableCollection<RemoteData>
    {
        /// <summary>XMLデータベース操作</summary>
        private MyXmlSerializeFunc<RemoteInfoCollection> _myXmlData;
        /// <summary>業務用定義</summary>
        private Define def = new Define();


        /// <summary>コンストラクタ</summary>
        public RemoteInfoCollection()
        {
            CollectionChanged += OnRemoteInfoChanged;

            // Every later save in this class writes the entire collection to the file path held in
            // def.remoteInfo_Xml.
            _myXmlData = new MyXmlSerializeFunc<RemoteInfoCollection>(def.remoteInfo_Xml);
        }
        private void OnRemoteInfoChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                RemoteData newRemote = (RemoteData)e.NewItems[0];
            }
        }

        /// <summary>指定した子機のシリアル番号を返す</summary>
        /// <param name="remoteName">子機名</param>
        /// <return>指定した子機のシリアル番号 見つからない場合はuint.Maxを返却</return>
        public uint RetSerialNum(string remoteName)
        {
            // The first unit whose name matches wins. uint.MaxValue is the "not found" result, so
            // a unit whose real SerialID is uint.MaxValue looks the same as a missing one.
            foreach (RemoteData remoteData in this)
            {
                if (remoteData.Name == remoteName)
                {
                    return remoteData.Data.SerialID;
                }
            }
            return uint.MaxValue;
        }

        /// <summary>子機を新規登録処理</summary>
        /// <param name="remoteData">対象子機の情報オブジェクト</param>
        /// <param name="repeaterDataList">経由中継機の情報リストオブジェクト</param>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <returns>true:新規登録成功 false:新規登録失敗</returns>
        public bool Add_Remote(ref RemoteData remoteData, List<RepeaterData> repeaterDataList, Window owner, ref int errCode)
        {
            // ゾーンの情報を取得
            RemoteGroupInfo workRemoteGroupInfo = RemoteGroupInfo.GetInstance();

            // A duplicate name skips all radio traffic and falls through to return false. This
            // method leaves errCode unchanged in that case.
            if (IsExistRemote(remoteData.Name) == -1) // 子機名が存在しない
            {

                RemoteCom remoteCom = new RemoteCom();

                // ゾーンの情報
                OneGroupData oneGrpData = workRemoteGroupInfo.GetGroupInfo();

                // 子機に送信チャネルを登録する
                if (remoteCom.SetRegistRoute(remoteData, repeaterDataList, ref errCode) == Define.COM_SUCCESS)  // 成功
                {
                    // The zone's GroupID and ChannelID are written into the unit's data before
                    // SetDeviceInfo_Com, so the device receives the zone's channels. Because
                    // remoteData is passed by ref, the caller sees these values and the new AddrID
                    // even if a later step fails.
                    remoteData.Data.GroupID = oneGrpData.GroupID;
                    remoteData.Data.ChannelID = oneGrpData.ChannelID;
                    // 子機に登録ネットワークIDを登録する
                    remoteData.Data.AddrID = Convert.ToUInt16(workRemoteGroupInfo.GetNextNewRemoteAddrID(oneGrpData.GroupID));

                    // 子機に割りあてるセッティングに失敗したらリトライ(5回)
                    for (int cnt = 0; cnt < 5; cnt++)
                    {
                        // Up to 5 attempts. An attempt fails if the device info is rejected or if
                        // all 3 clock attempts fail, and each failed attempt waits 500 ms. The
                        // route and AddrID are not recomputed between attempts. The worst case is
                        // about 5 × (3 × 1 s + 0.5 s) = 17.5 s of sleeping on the calling thread,
                        // plus communication time.
                        if (remoteCom.SetDeviceInfo_Com(remoteData.Data, ref errCode) == true)
                        {
                            //時刻をセットする
                            byte[] routeInfo = new byte[WaterSpCLRDLL.WaterSpCLR.DefMAXHOP_COUNT];
                            // The route starts at address 1, which is the AddrID that InitParent
                            // gives the parent. The repeaters' AddrIDs follow in list order, and
                            // the unit's own AddrID ends the route. For example, repeaters 5 and 7
                            // and unit 12 give {1,5,7,12} with rInfoCnt = 4. Convert.ToByte throws
                            // OverflowException for an AddrID above 255. A route longer than
                            // DefMAXHOP_COUNT overruns the array.
                            routeInfo[0] = 1;
                            int rInfoCnt = 1;
                            if (repeaterDataList != null)
                            {
                                foreach (RepeaterData oneRepeater in repeaterDataList)
                                {
                                    routeInfo[rInfoCnt++] = Convert.ToByte(oneRepeater.Data.AddrID);
                                }
                            }
                            routeInfo[rInfoCnt++] = Convert.ToByte(remoteData.Data.AddrID);

                            ComFunc_USB usbFunc = new ComFunc_USB();
                            // The route is stored in the USB link before any clock attempt, so
                            // SetTime goes along this route.
                            usbFunc.SetRouteInfo(remoteData.Data.GroupID, remoteData.Data.ChannelID, rInfoCnt, routeInfo);


                            // 3回リトライする
                            for (int cnt2 = 0; cnt2 < 3; cnt2++)
                            {
                                // Waits 1 s before each of up to 3 clock attempts, and returns
                                // true on the first success.
                                System.Threading.Thread.Sleep(1000);
                                if (usbFunc.SetTime(ref errCode))
                                {
                                    return true;
                                }
                            }

                        }
                        System.Threading.Thread.Sleep(500);// 失敗したら0.5秒待機
                    }
                }
            }

            // Reached for a duplicate name, a failed route registration, or when every retry is
            // used up.
            return false;
        }
        /// <summary>子機を復活登録処理</summary>
        /// <param name="remoteData">対象子機の情報オブジェクト</param>
        /// <param name="registRouteInfo">経由中継機の情報リストオブジェクト</param>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <returns>true:復活登録成功 false:復活登録失敗</returns>
        public bool Repair_Remote(RemoteData remoteData, RegistRouteInfo registRouteInfo, Window owner, ref int errCode)
        {
            // A repair reuses the GroupID, ChannelID and AddrID already stored in remoteData. No
            // new address is assigned.
            RemoteGroupInfo workRemoteGroupInfo = RemoteGroupInfo.GetInstance();

            // ゾーンの情報を取得
            OneGroupData oneGrpData;
            RemoteCom remoteCom = new RemoteCom();

            oneGrpData = workRemoteGroupInfo.GetGroupInfo();

            // 子機に送信チャネルを登録する
            if (remoteCom.SetRegistRoute(registRouteInfo, ref errCode) == Define.COM_SUCCESS &&   // 成功
                remoteCom.SetDeviceInfo_Com(remoteData.Data, ref errCode))
            {
                ComFunc_USB usbFunc = new ComFunc_USB();
                // The route count is HopLength + 1 entries of DeviceRoute. For example, HopLength
                // 2 passes 3 entries.
                usbFunc.SetRouteInfo(remoteData.Data.GroupID, remoteData.Data.ChannelID, (registRouteInfo.HopLength + 1), registRouteInfo.DeviceRoute);
                // Three clock attempts, each 1 s after the previous one. The first success returns
                // true.
                for (int cnt = 0; cnt < 3; cnt++)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (usbFunc.SetTime(ref errCode))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>ＸＭＬデータベースに子機を新規登録処理</summary>
        /// <param name="remoteData">対象子機の情報オブジェクト</param>
        /// <param name="mesText">呼び出す元に戻る時のメッセージボックス文字列</param>
        /// <returns>true:新規登録成功 false:新規登録失敗</returns>
        public bool Add_RemoteXML(RemoteData remoteData, ref string mesText)
        {
            MyAppData appData = new MyAppData();
            AllFileDataBase _myFileDataBase = AllFileDataBase.GetInstance();

            // 子機ディレクトリの作成
            // The folder is made first, so a unit whose folder can't be made is never saved.
            if (MakeRemoteDirectory(remoteData.Name))    // 子機ファイル用ディレクトリ作成
            {

                // The success text is set before anything is saved, and it stays in mesText even
                // though later steps follow.
                mesText = "子機を登録しました。";
            }
            else
            {
                // A directory failure returns before anything is added or saved.
                mesText = "アプリケーションをインストールしたフォルダにアクセス権がありません。";
                return false;
            }

            //子機ＸＭＬデータベース更新処理
            appData.MyRemoteInfoCollection.Add(remoteData);
            // Saves this collection. No duplicate-name check is made here; Add_Remote is where
            // duplicate names are checked.
            _myXmlData.SetXMLObject(this);        // “子機情報XMLデータベースファイル” の保存


            // After saving, the unit is added to the connect list, the file database is reset, and
            // the zone info is rebuilt from the current data.
            _myFileDataBase.MyConnectList.Add_Remote(remoteData);
            _myFileDataBase.ResetAllFileDataBase();
            RemoteGroupInfo.GetInstance().CreateGroupInfo();

            return true;

        }
        /// <summary>ＸＭＬデータベースに子機を復活登録処理</summary>
        /// <param name="remoteData">対象子機の情報オブジェクト</param>
        public void Repair_RemoteXML(RemoteData remoteData)
        {
            // Only the flag is set before saving. The method does not check that remoteData is a
            // member of this collection.
            remoteData.IsRegist = true;

            _myXmlData.SetXMLObject(this);        // “子機情報XMLデータベースファイル” の保存
        }


        /// <summary>子機削除処理</summary>
        /// <param name="remoteData">削除する子機オブジェクト</param>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <returns>true:削除成功 false:削除失敗</returns>

        public bool Del_Remote(RemoteData remoteData, Window owner)
        {

            int findIndex;

            bool retValue = true;

            // 子機が存在するかの確認
            if ((findIndex = IsExistRemote(remoteData.Name)) >= 0)
            {
                // Removes the first entry with that name, at the index IsExistRemote returned.
                this.RemoveAt(findIndex);
            }
            else
            {
                // An unknown name shows a warning and returns false. Nothing is saved in that
                // case.
                MessageBox.Show("指定された子機は登録されていません。", Define.RECO_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (retValue == true)
            {
                // The order is: save the shortened list, rebuild the zone info, then call the
                // directory helper. The helper's result does not change the return value.
                _myXmlData.SetXMLObject(this);        // “子機情報XMLデータベースファイル” の保存

                // ゾーン情報再構築
                RemoteGroupInfo.GetInstance().CreateGroupInfo();

                // 子機ディレクトリを削除
                DelRemoteDirectory(remoteData.Name);

            }

            return retValue;
        }

        /// <summary>子機削除処理</summary>
        /// <param name="remoteName">削除する子機名</param>
        /// <returns>true:削除成功 false:削除失敗</returns>
        public bool Del_Remote(string remoteName)
        {

            int findIndex;

            bool retValue = true;

            // 子機が存在するかの確認
            if ((findIndex = IsExistRemote(remoteName)) >= 0)
            {
                // Same flow as the overload above, but with no message box, so it can be used
                // where no UI is wanted.
                this.RemoveAt(findIndex);
            }
            else
            {
                return false;
            }

            if (retValue == true)
            {
                _myXmlData.SetXMLObject(this);        // “子機情報XMLデータベースファイル” の保存

                // ゾーン情報再構築
                RemoteGroupInfo.GetInstance().CreateGroupInfo();

                // 子機ディレクトリを削除
                DelRemoteDirectory(remoteName);

            }

            return retValue;
        }


        /// <summary>データベースに存在するかどうかの確認</summary>
        /// <param name="name">子機名</param>
        /// <returns>true:見つかった false:見つからなかった</returns>
        public bool IsCheckRemote(string name)
        {
            // Exact, case-sensitive name match; an empty collection gives false.
            foreach (RemoteData remoteData in this)
            {
                if (remoteData.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>リモートデータを返す</summary>
        /// <param name="remoteName">リモート名</param>
        /// <returns>取り出したリモートデータ</returns>
        public RemoteData RetRemoteData(string remoteName)
        {
            // Returns the stored object itself, so changes made by the caller affect the list.
            // Returns null when no name matches.
            foreach (RemoteData oneRemote in this)
            {
                if (remoteName == oneRemote.Name)
                {
                    return oneRemote;
                }
            }
            return null;
        }

        /// <summary>登録子機リストに存在するかどうかの確認</summary>
        /// <param name="name">子機名</param>
        /// <returns>見つかれば位置を、見つからなかったら -1</returns>
        public int IsExistRemote(string name)
        {
            // counter counts the entries before the match, which makes it the list index. For
            // names A, B, C, searching "C" returns 2, and a missing name returns -1.
            int counter = 0;
            bool status = false;

            foreach (RemoteData oneRemote in this)
            {
                if (oneRemote.Name == name)
                {
                    status = true;
                    break;
                }
                counter++;
            }

            if (status == true)
            {
                return counter;
            }
            return -1;
        }

        /// <summary>中継機＋子機の登録最大数に達しているか</summary>
        /// <returns>true:達している false:達していない</returns>
        public bool IsOverMaxRegistCount()
        {
            MyAppData appData = new MyAppData();

            // Tests for equality only. A combined count above MAXGROUP returns false.
            if ((this.Count + appData.MyRepeaterInfoCollection.Count) == Define.MAXGROUP)
            {
                return true;
            }
            return false;
        }


        /// <summary>子機のバック用ディレクトリを作成</summary>
        /// <param name="remoteName">子機名</param>
        /// <returns>true ディレクトリ作成成功 false ディレクトリ作成失敗</returns>
        public bool DelRemoteDirectory(string remoteName)
        {
            Define def = new Define();
            // Returns whatever BackupData.CreateBackupDirectory reports for this name under the
            // deletion backup root.
            return BackupData.CreateBackupDirectory(remoteName, def._xmlBackUpDirPath_Del);
        }


        /// <summary>子機のXMLデータベースディレクトリを作成</summary>
        /// <param name="remoteName">子機名</param>
        /// <returns>true ディレクトリ作成成功 false ディレクトリ作成失敗</returns>
        private bool MakeRemoteDirectory(string remoteName)
        {
            bool status = false;
            // The path is built by plain concatenation with no separator added.
            string dirPathName = def._xmlDirPath + remoteName;

            try
            {
                if (System.IO.Directory.Exists(dirPathName) == false)
                {
                    System.IO.Directory.CreateDirectory(dirPathName);

                }

                // Succeeds only if the download-data directory can also be made. An existing unit
                // directory counts as success.
                status = MakeDownloadDataDirectory(remoteName);

            }
            catch
            {

            }

            // Any exception from either directory step is swallowed and yields false.
            return status;
        }
        /// <summary>子機の吸い上げデータデータベース用ディレクトリを作成</summary>
        /// <param name="remoteName">子機名</param>
        /// <returns>true ディレクトリ作成成功 false ディレクトリ作成失敗</returns>
        private bool MakeDownloadDataDirectory(string remoteName)
        {
            bool status = false;

            try
            {
                // 親ディレクトリが無ければ作成する
                string dirPathName = def.RetDownloadDirectory(remoteName);

                // CreateDirectory also creates any missing parent directories, and an existing
                // directory is left as it is.
                if (System.IO.Directory.Exists(dirPathName) == false)
                {
                    // 子機ディレクトリの作成
                    System.IO.Directory.CreateDirectory(dirPathName);
                }
                // Reached only when no exception was thrown.
                status = true;

            }
            catch
            {

            }

            return status;
        }
    }
}
