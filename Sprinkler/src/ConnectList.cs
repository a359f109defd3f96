/*
 * Keeps an ordered chain of repeater entries for each named remote and passes the whole collection
 * to MyXmlSerializeFunc to be saved as XML after most edits. Add_Remote gives each new remote a
 * chain that starts with a "親機" entry and ends with a "子機" entry. ConnectCheck treats entries
 * named like the first or last one as fixed, so Move_Repeater and Remove_Repeater refuse them.
 * GetRemoteIndex and GetRepeaterIndex turn names into positions, and the IsExist checks stop
 * duplicate names. SetComTestResult writes signal levels into each entry's Wir_Image by position,
 * ClearWirImage blanks them when a chain changes, and GetRouteInfo turns a chain into a byte
 * route.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Sprinkler
{
    [XmlRoot(ElementName = "RegistInfo")]
    public class ConnectList : ObservableCollection<Connect_Remote>
    {
        #region 変数
        /// <summary>
        /// Set to this same instance in the constructor; every method reads and edits the
        /// collection through it.
        /// </summary>
        private ConnectList _cList;
        /// <summary>
        /// Built from def.connectInfo_Xml in the constructor; each SetXMLObject call is handed the
        /// whole collection, not just the remote that changed.
        /// </summary>
        private MyXmlSerializeFunc<ConnectList> _myXmlData;
        private Define def = new Define();
        #endregion

        #region 初期化
        public ConnectList() : base()
        {
            // Subscribed before anything is added, so every later Add or Insert of a remote goes
            // through OnRegInfoChanged.
            this.CollectionChanged += this.OnRegInfoChanged;

            _cList = this;
            _myXmlData = new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Constant true, with no setter.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region コレクション変更通知
        /// <summary>
        /// Copies the remote's Name into the Parent of each entry it holds at that moment. Only the
        /// first new item is handled, which covers adding one remote at a time; removals carry no
        /// NewItems and are ignored. Entries added to Connect afterwards are not reached here, so
        /// the methods that add them set Parent themselves.
        /// </summary>
        private void OnRegInfoChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                Connect_Remote s = (Connect_Remote)e.NewItems[0];

                //接続リスト用
                for (int i = 0; i < s.Connect.Count; i++)
                {
                    //接続リスト親情報の登録=接続リスト自身の親情報登録
                    s.Connect[i].Parent = s.Name;
                }

            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 中継機移動
        /// </summary>
        /// <param name="sItem">移動中継機情報</param>
        /// <param name="tItem">移動先中継機情報</param>
        /// <returns>true:移動した,false:移動しなかった</returns>
        public bool Move_Repeater(Connect_Repeater sItem, Connect_Repeater tItem)
        {
            // Returns true, and saves, only when the chain changed. sItem.Parent must name an
            // existing remote, since ConnectCheck indexes the list with that remote's position.
            bool IsMove = true;
            //引数からどこに行きたいのか決めるだけ
            //sItem:移動元の子機情報
            //tItem:移動先の子機情報

            int sIndex = GetRepeaterIndex(sItem.Parent, sItem.Name);//該当中継機の番号を特定
            int tIndex = GetRepeaterIndex(tItem.Parent, tItem.Name);//該当中継機の番号を特定
            int sRIndex = GetRemoteIndex(sItem.Parent);
            int tRIndex = GetRemoteIndex(tItem.Parent);

            // ConnectCheck is false when sItem's name matches the first or last entry of its
            // remote, so those end entries never move.
            if (ConnectCheck(sRIndex, sItem.Name))//中継機を一つだけ接続していれば動かせない
            {
                //同じ親機上の中継機の入れ替え
                if (sRIndex == tRIndex)
                {
                    // The insert runs first, so a source after the target has been pushed one slot
                    // down and is removed at sIndex + 1. With [親機, A, B, C, 子機], moving C (3) onto
                    // A (1) inserts at 1 and removes at 4, giving [親機, C, A, B, 子機]. Moving A (1)
                    // onto C (3) inserts at 3 and removes at 1, giving [親機, B, A, C, 子機]. Either
                    // way the moved entry ends just before the target.
                    int add = 0;//DNDで移動元の子機が消されるために前の位置を入力すると１つ飛ばされる
                    if (sIndex < tIndex)
                    {
                        add = 0;
                    }
                    else if (sIndex > tIndex)
                    {
                        add = 1;
                    }
                    else
                    {
                        // Same slot: the Insert and RemoveAt below still run, but RemoveAt(sIndex)
                        // takes out the entry just inserted. The chain is unchanged and nothing is
                        // saved, though the levels are still blanked.
                        IsMove = false;
                    }

                    _cList[tRIndex].Connect.Insert(tIndex, sItem);
                    _cList[tRIndex].Connect.RemoveAt(sIndex + add);
                    // The levels belonged to the old positions, so the remote's are blanked; with
                    // sRIndex equal to tRIndex both calls name the same remote.
                    this.ClearWirImage(sItem.Parent);//"-1","0","1","2","3"          
                    this.ClearWirImage(_cList[tRIndex].Name);//"-1","0","1","2","3"          
                }
                //中継機を別の親機に設定する
                else if (sRIndex != tRIndex)
                {
                    //登録されていない親機を選択した場合のみ
                    if (IsExistConnectRepeater(tItem.Parent, sItem.Name) == false)
                    {
                        _cList[tRIndex].Connect.Insert(tIndex, sItem);
                        // The same sItem object is now in the target list, so rewriting Parent
                        // through the index also changes sItem.Parent.
                        _cList[tRIndex].Connect[tIndex].Parent = tItem.Parent;
                        _cList[sRIndex].Connect.RemoveAt(sIndex);
                        // sItem.Parent now names the target remote and _cList[sRIndex].Name names
                        // the source, so both chains get their levels blanked.
                        this.ClearWirImage(sItem.Parent);//"-1","0","1","2","3"          
                        this.ClearWirImage(_cList[sRIndex].Name);//"-1","0","1","2","3"          
                    }
                    else
                    {
                        // The target remote already holds an entry with this name, so no duplicate
                        // is made.
                        IsMove = false;
                    }
                }
            }
            else
            {
                // An end entry never moves, so nothing is saved.
                IsMove = false;
            }

            if (IsMove == true)
            {
                // Saved only when the chain changed.
                _myXmlData.SetXMLObject(this);
            }

            return IsMove;
        }

        /// <summary>
        /// 親機移動
        /// </summary>
        /// <param name="sItem">移動する親機情報</param>
        /// <param name="tItem">ドロップ先の親機情報</param>
        /// <returns>実行可否。true:移動済、false:未移動</returns>
        public bool Move(Connect_Remote sItem, Connect_Remote tItem)
        {
            // The only change made is appending sItem when no remote has its name; the drop target
            // does not affect order. The method saves and returns true every time.
            bool IsMove = true; //移動したかどうか
            //sItem:移動する子機のID情報
            //tItem:ドロップ先の子機のID情報

            //リストビュー上で親機を移動する
            int sIndex = GetRemoteIndex(sItem.Name);

            if (sIndex == -1)//存在するかチェックし挿入する
            {
                _cList.Add(sItem);
            }

            if (IsMove == true)
            {
                _myXmlData.SetXMLObject(this);
            }

            return IsMove;
        }

        /// <summary>
        /// 中継器をXML データに挿入（追加）する
        /// </summary>
        /// <param name="s">挿入する中継機情報</param>
        /// <param name="t">挿入先の情報</param>
        /// <returns></returns>
        public bool Insert_Repeater(object s, object t)
        {
            // Returns true and saves in every case, including null or unmatched argument types,
            // where nothing changes.
            bool IsMove = true;
            //sItem:移動する中継機のID情報
            //tItem:ドロップ先の中継機のID情報
            int repeaterIndex = -1;
            int remoteIndex = -1;

            if (s != null && t != null)
            {
                // GetType().Equals matches the exact runtime type only, so subclasses of these
                // types fall through every branch.
                if (s.GetType().Equals(typeof(Connect_Repeater)) && t.GetType().Equals(typeof(Connect_Repeater)))
                {
                    remoteIndex = GetRemoteIndex(((Connect_Repeater)t).Parent);                 //リストビュー上の親機をみて挿入
                    repeaterIndex = GetRepeaterIndex(((Connect_Repeater)t).Parent, ((Connect_Repeater)t).Name);     //リストビュー上の子機をみて挿入

                    // repeaterIndex is the drop target's own slot, so the new entry goes just before
                    // it. This is skipped if the remote already lists this name. The entry is a new
                    // one of the target's remote, so the source's own entry stays with its remote.
                    if (remoteIndex >= 0 && IsExistConnectRepeater(((Connect_Repeater)t).Parent, ((Connect_Repeater)s).Name) == false)//存在するかチェックし挿入する
                    {
                        Connect_Repeater newRepeater = new Connect_Repeater();
                        newRepeater.Name = ((Connect_Repeater)s).Name;
                        newRepeater.Parent = ((Connect_Repeater)t).Parent;
                        _cList[remoteIndex].Connect.Insert(repeaterIndex, newRepeater);
                        //薄いままなので正常な値に書き直す
                        this.ClearWirImage(((Connect_Repeater)t).Parent);//"-1","0","1","2","3"
                    }
                }
                else if (s.GetType().Equals(typeof(RepeaterData)) && t.GetType().Equals(typeof(Connect_Repeater)))
                {
                    // Same as the branch above, except that the new entry's name comes from a
                    // RepeaterData.
                    remoteIndex = GetRemoteIndex(((Connect_Repeater)t).Parent);                 //リストビュー上の親機をみて挿入
                    repeaterIndex = GetRepeaterIndex(((Connect_Repeater)t).Parent, ((Connect_Repeater)t).Name);     //リストビュー上の子機をみて挿入
                    if (remoteIndex >= 0 && IsExistConnectRepeater(((Connect_Repeater)t).Parent, ((RepeaterData)s).Name) == false)//存在するかチェックし挿入する
                    {
                        Connect_Repeater newRepeater = new Connect_Repeater();
                        newRepeater.Name = ((RepeaterData)s).Name;
                        newRepeater.Parent = ((Connect_Repeater)t).Parent;
                        _cList[remoteIndex].Connect.Insert(repeaterIndex, newRepeater);
                        //薄いままなので正常な値に書き直す
                        this.ClearWirImage(((Connect_Repeater)t).Parent);//"-1","0","1","2","3"
                    }
                }
                else if (s.GetType().Equals(typeof(RepeaterData)) && t.GetType().Equals(typeof(RemoteData)))
                {
                    // Dropped on a remote itself: when the name is absent, GetRepeaterIndex falls
                    // back to the last slot, so the new entry lands just before the end entry.
                    // With [親機, R1, 子機] and R2, the search stops on 子機 at 2, giving [親機, R1, R2,
                    // 子機]. No duplicate check is made here, so a name already in the chain is
                    // inserted again before its existing entry.
                    remoteIndex = GetRemoteIndex(((RemoteData)t).Name);                 //リストビュー上の親機をみて挿入
                    repeaterIndex = GetRepeaterIndex(((RemoteData)t).Name, ((RepeaterData)s).Name);     //リストビュー上の子機をみて挿入
                    if (remoteIndex >= 0)
                    {
                        Connect_Repeater newRepeater = new Connect_Repeater();
                        newRepeater.Name = ((RepeaterData)s).Name;
                        newRepeater.Parent = ((RemoteData)t).Name;
                        _cList[remoteIndex].Connect.Insert(repeaterIndex, newRepeater);
                    }
                }
            }

            if (IsMove == true)
            {
                _myXmlData.SetXMLObject(this);
            }

            return IsMove;
        }

        /// <summary>
        /// 親機登録
        /// </summary>
        /// <param name="s">登録する親機情報</param>
        /// <returns>実行可否。true:追加済・実行可、false:追加不可・実行不可</returns>
        public bool Add_Remote(object s)
        {
            // Returns false only for null. Any other object returns true and triggers a save, even
            // when it is not a RemoteData or the name already exists.
            bool IsAdd = true;

            if (s != null)
            {
                if (s.GetType().Equals(typeof(RemoteData)))
                {
                    Connect_Remote newRemote = new Connect_Remote();
                    newRemote.Name = ((RemoteData)s).Name;

                    if (IsExistRemote(newRemote.Name) == false)//存在するかチェックし挿入する
                    {
                        // The remote is added while its Connect is still empty; the entries are
                        // then appended through _cList[_cList.Count - 1], which is this new
                        // remote.
                        _cList.Add(newRemote);

                        Connect_Repeater newRepeater = new Connect_Repeater();
                        // Start entry of the chain; ConnectCheck and Remove_Repeater treat the
                        // first and last entries as fixed.
                        newRepeater.Name = "親機";
                        newRepeater.Parent = newRemote.Name;
                        _cList[_cList.Count - 1].Connect.Add(newRepeater);

                        Connect_Repeater newRepeater2 = new Connect_Repeater();
                        newRepeater2.Name = "子機";
                        _cList[_cList.Count - 1].Connect.Add(newRepeater2);

                        // Add fired OnRegInfoChanged while Connect was still empty, so no Parent
                        // was set there. Both end entries get theirs here, as a reload gives them.
                        int EndIndex = _cList[_cList.Count - 1].Connect.Count - 1;
                        _cList[_cList.Count - 1].Connect[EndIndex].Parent = newRemote.Name;
                    }
                }
                _myXmlData.SetXMLObject(this);
            }
            else
            {
                IsAdd = false;
            }

            return IsAdd;
        }

        /// <summary>
        /// 親機削除
        /// </summary>
        /// <param name="s">削除する親機情報</param>
        /// <returns>実行可否。true:削除済・実行可、false:削除済・実行不可</returns>
        public bool Remove_Remote(Connect_Remote  s)
        {
            // Only the first remote named s.Name is removed; nothing but the Name of s is
            // compared.
            bool IsRemove = true;
            //セットする値がなければ落とす
            if (s != null)
            {
                int sIndex = GetRemoteIndex(s.Name);//該当中継機の番号を特定
                //リストを指定して削除
                if (sIndex >= 0)
                {
                    // The remote's entries go with it; a removal carries no NewItems, so
                    // OnRegInfoChanged does nothing.
                    _cList.RemoveAt(sIndex);

                }
                else
                {
                    // Unknown name: nothing is removed or saved.
                    IsRemove = false;
                }
            }
            else
            {
                IsRemove = false;
            }

            if (IsRemove == true)
            {
                _myXmlData.SetXMLObject(this);
            }

            return IsRemove;
        }

        /// <summary>
        /// 親機削除
        /// </summary>
        public bool Remove_Remote(string name)
        {
            // A throwaway Connect_Remote carries the name, because the overload above compares
            // only Name.
            Connect_Remote s = new Connect_Remote();
            s.Name = name;
            return Remove_Remote(s);
        }

        /// <summary>
        /// 中継機削除
        /// </summary>
        /// <param name="s">削除する中継機情報</param>
        /// <returns>実行可否。true:削除済・実行可、false:削除済・実行不可</returns>
        public bool Remove_Repeater(Connect_Repeater s)
        {
            bool IsRemove = true;
            //セットする値がなければ落とす
            if (s != null)
            {
                // The condition below assigns its result to IsRemove. That result is false for an
                // end entry or a name not in this remote, and then nothing is removed or saved.
                int sRIndex = GetRemoteIndex(s.Parent);
                //子機削除
                if (sRIndex >= 0)
                {
                    //中継機単体になる場合、削除を拒否する
                    if (IsRemove = ConnectCheck(sRIndex, s.Name) && IsExistConnectRepeater(s.Parent, s.Name))
                    {
                        // Reached only for a name present in this remote, so this is its real
                        // slot, not the last-slot fallback.
                        int sRptIndex = GetRepeaterIndex(s.Parent, s.Name);//該当中継機の番号を特定
                        _cList[sRIndex].Connect.RemoveAt(sRptIndex);
                        this.ClearWirImage(s.Parent);//"-1","0","1","2","3"          
                    }
                }
                else
                {
                    IsRemove = false;
                }
            }
            else
            {
                IsRemove = false;
            }

            if (IsRemove == true)
            {
                _myXmlData.SetXMLObject(this);
            }

            return IsRemove;
        }

        /// <summary>
        /// 中継機削除
        /// </summary>
        /// <param name="s">削除中継機名</param>
        /// <returns>true:削除要求を処理した</returns>
        public bool Remove_AllRepeater(Connect_Repeater s)
        {
            // Strips every entry with this name from every remote, including end entries if the
            // name matches. It saves and returns true even when nothing matched.
            bool IsRemove = true;

            for (int rmt = 0; rmt < _cList.Count; rmt++)
            {
                for (int rpt = 0; rpt < _cList[rmt].Connect.Count; rpt++)
                {
                    if (_cList[rmt].Connect[rpt].Name == s.Name)
                    {
                        // The next entry shifts into this slot, so it is looked at again.
                        _cList[rmt].Connect.RemoveAt(rpt--);
                        // Blanks the whole remote's levels once for each entry removed.
                        this.ClearWirImage(_cList[rmt].Name);//"-1","0","1","2","3"          
                    }
                }
            }

            if (IsRemove == true)
            {
                _myXmlData.SetXMLObject(this);
            }

            return IsRemove;
        }

        /// <summary>
        /// 中継機削除
        /// </summary>
        /// <param name="s">削除中継機名</param>
        /// <returns>true:削除要求を処理した</returns>
        public bool Remove_AllRepeater(string name)
        {
            Connect_Repeater s = new Connect_Repeater();
            s.Name = name;
            return Remove_AllRepeater(s);
        }

        /// <summary>
        /// 該当親機に中継機を登録する
        /// </summary>
        /// <param name="rmtIndex">親機番号</param>
        /// <param name="rptIndex">子機番号</param>
        /// <param name="item">登録する子機情報</param>
        public void Connect_Insert(int rmtIndex, int rptIndex, Connect_Repeater item)
        {
            // Raw positional insert: no Parent is set, no levels are cleared and nothing is saved.
            // Both indexes must be in range, or the collection throws ArgumentOutOfRangeException.
            _cList[rmtIndex].Connect.Insert(rptIndex, item);
        }

        /// <summary>
        /// 該当親機から中継機を削除する。
        /// </summary>
        /// <param name="rmtIndex">親機番号</param>
        /// <param name="rptIndex">子機番号</param>
        public void Connect_Remove(int rmtIndex, int rptIndex)
        {
            // Raw positional removal; like Connect_Insert it neither clears levels nor saves.
            _cList[rmtIndex].Connect.RemoveAt(rptIndex);
        }
        #endregion

        public void SetComTestResult(string remoteName, sbyte[] rssi, int hopLength)
        {
            // An unknown remoteName falls back to index 0 below, so the first remote's levels are
            // overwritten.
            int sRIndex = GetRemoteIndex(remoteName);                   //リモートのインデックス
            int linkCount = 0;                                          //リンクの数

            if (sRIndex == -1) sRIndex = 0;//見つからない場合は0番地にしておく

            // Example: hopLength 4 gives linkCount 3, so entries 1 to 3 receive levels and rssi
            // must hold at least 6 values.
            linkCount = hopLength - 1;//ビューの中にも親機があるので-1する

            //_cList[sRIndex].Connect[0]                       //親機
            //     [1]                                         //子機１
            //     [2]                                         //子機２
            //      ：
            //     [length-1]                                  //子機最大

            _cList[sRIndex].Connect[0].Wir_Image = "-1";          //親機の子機アンテナレベルを非表示=-1
            for (int n = 0; n < linkCount; n++)
            {
                int iRssi;
                // Each link takes the lower of rssi[n] and its mirror rssi[2*linkCount - n - 1].
                // With linkCount 3, link 0 pairs rssi[0] with rssi[5], link 1 pairs rssi[1] with
                // rssi[4] and link 2 pairs rssi[2] with rssi[3].
                if (rssi[n] < rssi[(linkCount * 2) - n - 1])
                {
                    iRssi = rssi[n];
                }
                else
                {
                    iRssi = rssi[(linkCount * 2) - n - 1];
                }

                // Link n fills entry n + 1, leaving entry 0 at "-1"; Connect needs at least
                // linkCount + 1 entries.
                _cList[sRIndex].Connect[n + 1].Wir_Image = this.RetWirImageID(iRssi);
            }

            // Saved, so the levels are stored along with the chain.
            _myXmlData.SetXMLObject(this);
        }


        /// <summary>
        /// 指定された親機名のルート情報を返す
        /// </summary>
        /// <param name="remoteName"></param>
        /// <returns></returns>
        public RegistRouteInfo GetRouteInfo(string remoteName)
        {
            // Returns null when any of the three MyAppData collections is missing.
            MyAppData s_data = new MyAppData();
            RegistRouteInfo rData = new RegistRouteInfo();

            ParentInfoCollection pData = s_data.MyParentInfoCollection;
            if (pData == null)
            {
                return null;
            }

            RemoteInfoCollection rmtData = s_data.MyRemoteInfoCollection;
            if (rmtData == null)
            {
                return null;
            }

            RepeaterInfoCollection rptData = s_data.MyRepeaterInfoCollection;
            if (rptData == null)
            {
                return null;
            }

            RemoteData nowRemote = new RemoteData();

            int index = 0;

            // Only the first matching remote's data is copied; if no name matches, nowRemote keeps
            // the state of a new RemoteData.
            foreach (RemoteData r in rmtData)
            {
                if (r.Name == remoteName)
                {
                    nowRemote.Name = remoteName;
                    nowRemote.Data = r.Data;

                    break;
                }
            }

            // Route byte 0 is the address of the first parent entry; from here on, index counts
            // the bytes written.
            rData.DeviceRoute[index++] = Convert.ToByte( pData[0].Data.AddrID ) ;    //子機ルート設定（親機ID）
            rData.GroupID = nowRemote.Data.GroupID;
            rData.ChannelID = nowRemote.Data.ChannelID;

            byte addrID;
            foreach (Connect_Remote r in this)
            {
                if (r.Name == remoteName)
                {
                    foreach (Connect_Repeater s in r.Connect)
                    {
                        // Entries whose name yields 0xff from GetRepeaterAddrID add no byte to the
                        // route.
                        if ((addrID = rptData.GetRepeaterAddrID(s.Name)) != 0xff)
                        {
                            rData.DeviceRoute[index++] = addrID;    //子機ルート設定
                        }
                    }

                    // The remote's own address closes the route.
                    rData.DeviceRoute[index++] = Convert.ToByte(nowRemote.Data.AddrID); //中継機ルート設定（子機ID）
                    break;
                }
            }

            // Example: chain [親機, R1, R2, 子機] where only R1 and R2 resolve gives DeviceRoute
            // parent, R1, R2, remote and HopLength 4. A remoteName absent from this collection
            // gives only the first byte and HopLength 1.
            rData.HopLength = index;

            if (index < 1)
            {
                rData = null;
            }

            return rData;
        }

        /// <summary>
        /// Sets Wir_Image to an empty string for every entry of the first remote named remoteName;
        /// this differs from the "-1" that SetComTestResult gives entry 0. Unknown names change
        /// nothing, and nothing is saved.
        /// </summary>
        public void ClearWirImage(String remoteName)
        {
            //親機特定
            for (int rmt = 0; rmt < _cList.Count; rmt++)
            {
                if (_cList[rmt].Name == remoteName)
                {
                    for (int rpt = 0; rpt < _cList[rmt].Connect.Count; rpt++)
                    {
                        _cList[rmt].Connect[rpt].Wir_Image = "";
                    }
                    break;
                }
            }
        }

        #region privateメソッド
        /// <summary>
        /// 指定された親機名、子機名の番地を返す
        /// </summary>
        /// <param name="rmtName">親機名</param>
        /// <param name="rptname">中継機名</param>
        private int GetRepeaterIndex(String rmtName, String rptname)
        {
            // Returns the slot of rptname in the first remote named rmtName that has entries. When
            // the name is absent, the count stops at the last slot and returns that index, which
            // callers use as an insert position before the end entry. It returns -1 only when no
            // remote of that name has any entry.
            int cnt = 0;
            int rmtcnt = 0;

            foreach (Connect_Remote s in _cList)//親機
            {
                if (s.Name == rmtName)//親機と名前が一致する場合
                {
                    foreach (Connect_Repeater r in _cList[rmtcnt].Connect)//子機
                    {
                        if (r.Name == rptname)//子機の番地検索
                        {
                            return cnt;
                        }
                        else//子機の数だけ回す
                        {
                            if( cnt < s.Connect.Count -1)
                            {
                                cnt++;
                            }
                            else
                            {
                                return cnt;
                            }
                        }
                    }
                }

                rmtcnt++;
            }

            return -1;//見つからなかった場合
        }

        /// <summary>
        /// 指定された親機名の番地を返す
        /// </summary>
        /// <param name="rmtName">親機名</param>
        private int GetRemoteIndex(String rmtName)
        {
            // The first match wins, so a duplicated remote name resolves to the earlier one;
            // returns -1 when absent.
            int cnt = 0;

            foreach (Connect_Remote s in _cList)//親機
            {
                if (s.Name == rmtName)//親機と名前が一致する場合
                {
                    return cnt;
                }

                cnt++;
            }

            return -1;//見つからなかった場合
        }


        /// <summary>
        /// 1件しか中継機がつながっていないかどうか
        /// </summary>
        /// <param name="remoteIndex"></param>
        /// <param name="repeaterName"></param>
        /// <returns></returns>
        private bool ConnectCheck(int remoteIndex, String repeaterName)
        {
            //１つしか中継機をつなげていない。
            bool ret = true;
            // Compares names only, so any entry sharing a name with the first or last entry also
            // counts as an end. Connect must not be empty, since Connect[0] is read.
            int count = _cList[remoteIndex].Connect.Count - 1;
            if (_cList[remoteIndex].Connect[0].Name == repeaterName || _cList[remoteIndex].Connect[count].Name == repeaterName)
            {
                ret = false;
            }

            return ret;
        }

        #region 存在チェック

        /// <summary>
        /// 親機が存在するかチェック
        /// </summary>
        /// <param name="remoteName">親機名</param>
        /// <returns>存在する（TRUE）か否か（FALSE）</returns>
        private bool IsExistRemote(string remoteName)
        {
            // Linear search over remote names; Add_Remote uses it to keep names unique.
            for (int rmt = 0; rmt < _cList.Count; rmt++)
            {
                if (_cList[rmt].Name == remoteName)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 親機が保有する中継機が存在するかチェック
        /// </summary>
        /// <param name="remoteName">親機名</param>
        /// <param name="repeaterName">中継機名</param>
        /// <returns>存在する（TRUE）か否か（FALSE）</returns>
        private bool IsExistConnectRepeater(string remoteName, string repeaterName)
        {
            // Searches every remote named remoteName, not only the first, for an entry called
            // repeaterName.
            for (int rmt = 0; rmt < _cList.Count; rmt++)
            {
                if (_cList[rmt].Name == remoteName)
                {
                    for (int rpt = 0; rpt < _cList[rmt].Connect.Count; rpt++)
                    {
                        if (_cList[rmt].Connect[rpt].Name == repeaterName)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// アンテナレベルをつける時に使用するメソッド	
        /// </summary>	
        /// <param name="rssi"></param>	
        /// <returns></returns>	
        private String RetWirImageID(int rssi)
        {
            // Example: -90 gives "1" and -80 gives "2"; -85 itself falls in level 2, and -75 and
            // above give "3".
            int Lv = 3;	
            if( rssi < -85)	
            {	
                Lv = 1;	
            }		
            else if(rssi < -75)		
            {		
                Lv = 2;		
            }		
            return Lv.ToString();	
        }
        #endregion
    }
}
