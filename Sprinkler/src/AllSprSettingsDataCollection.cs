/*
 * Holds the watering settings of one remote unit as an observable list, filled from
 * AllFileDataBase, sorted in place, and written to that unit's XML file. CreateCollection clears
 * the list and assigns Name, whose setter builds the XML serializer for the unit's file path. It
 * then converts each visible time entry, or each visible and checked one when detailID is false,
 * into a OneSprSettingsData, sorts by time and saves. SetXMLData and GetXMLObject use the
 * serializer created in the Name setter, so Name must be set first. Both sort methods are bubble
 * sorts that swap neighbours through the indexer, so each swap raises collection-change
 * notifications.
 */
using System;
using System.Linq;
using CommonUty;
using System.Net.NetworkInformation;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;
using Sprinkler.Properties;

namespace Sprinkler
{
    //----------------------------------------------------------
    // 選択されている機器の水やり設定を入れるリスト
    //----------------------------------------------------------
    [XmlRoot(ElementName = "SprSettingsInfo")]
    public class AllSprSettingsDataCollection : ObservableCollection<OneSprSettingsData>
    {
        //----------------------------------------------------------
        // フィールドデータ定義
        //----------------------------------------------------------
        private MyXmlSerializeFunc<AllSprSettingsDataCollection> _myXmlData;
        Define def = new Define();

        //----------------------------------------------------------
        // 子機水やり設定のリストイベント
        //----------------------------------------------------------
        public AllSprSettingsDataCollection()
        {
        }

        //----------------------------------------------------------
        // データアクセス用のラッパー
        //----------------------------------------------------------
        private string _name = "";
        /// <summary>
        /// Assigning a different name rebuilds _myXmlData for the path that
        /// CreateRemoteNameFullPath gives for that name and this type; assigning the current name
        /// keeps the old serializer. Because _name starts as "", assigning "" leaves _myXmlData
        /// unassigned.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;

                    AllFileDataBase _allFileDataBase = AllFileDataBase.GetInstance();
                    string strPath = _allFileDataBase.CreateRemoteNameFullPath(_name, this.GetType());
                    _myXmlData = new MyXmlSerializeFunc<AllSprSettingsDataCollection>(strPath);
                }
            }
        }

        /// <summary>
        /// SortFlag and SortDispFlag record the last nFlag given to SortTimeData and
        /// SortDispCheckData; they are set only when the list has two or more items.
        /// </summary>
        public int SortFlag { get; set; }
        public int SortDispFlag { get; set; }



        //----------------------------------------------------------
        // 選択されている機器の水やり設定をソートする
        //----------------------------------------------------------
        //----------------------------------------------------------
        // nFlag / 1 : 昇順　　2 : 降順
        //----------------------------------------------------------
        public void SortTimeData(int nFlag)
        {
            // A list of zero or one item is already in order, so the method returns before
            // SortFlag is updated.
            if (this.Count < 2)
                return;

            SortFlag = nFlag;
            OneSprSettingsData tmpData = new OneSprSettingsData();

            // Each inner pass walks from the end down to i, so after pass i the smallest key
            // (ascending) or largest (descending) sits at index i. Swaps happen only on strict
            // inequality, so entries with equal times keep their relative order.
            for (int i = 0; i < this.Count - 1; i++)
            {
                for (int j = this.Count - 1; j > i; j--)
                {
                    // The key uses the same encoding that CreateCollection decodes, 360 per hour
                    // and 6 per minute; for example 7:30 gives 7*360 + 30*6 = 2700.
                    UInt16 uint16Old = (UInt16)((this[j - 1].SprTime_H * 360) + (this[j - 1].SprTime_M * 6));
                    UInt16 uint16New = (UInt16)((this[j].SprTime_H * 360) + (this[j].SprTime_M * 6));


                    if (this.Count > j)
                    {
                        // With nFlag 1 the earlier entry moves back when its time is later; with 2
                        // it moves back when earlier. Any other value stores the flag but performs
                        // no swaps.
                        if (nFlag == 1)
                        {
                            if (uint16Old > uint16New)
                            {
                                tmpData = this[j - 1];
                                this[j - 1] = this[j];
                                this[j] = tmpData;
                            }
                        }
                        else if (nFlag == 2)
                        {
                            if (uint16Old < uint16New)
                            {
                                tmpData = this[j - 1];
                                this[j - 1] = this[j];
                                this[j] = tmpData;
                            }
                        }

                    }

                }
            }
        }
        //----------------------------------------------------------
        // 選択されている機器の水やり設定表示チェックをソートする
        //----------------------------------------------------------
        //----------------------------------------------------------
        // nFlag / 1 : 昇順　　2 : 降順
        //----------------------------------------------------------
        public void SortDispCheckData(int nFlag)
        {
            if (this.Count < 2)
                return;

            SortDispFlag = nFlag;
            OneSprSettingsData tmpData = new OneSprSettingsData();

            AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();

                // The loop bound comes from the stored slot count for this Name, not from Count.
                // CreateCollection can drop hidden or unchecked slots, so the list may be shorter,
                // and the Count > j check skips indices past its end.
                int AllTimeSettingsCount = allFileDataBase.RetAllTimeSettingsCount(Name);

                for (int i = 0; i < AllTimeSettingsCount - 1; i++)
                {
                    for (int j = AllTimeSettingsCount - 1; j > i; j--)
                    {
                        //昇順
                        if (this.Count > j)
                        {
                            // Ascending moves checked (true) entries ahead of unchecked ones;
                            // descending does the reverse. An entry whose IsChecked is null never
                            // takes part in a swap, so it stays fixed and no other entry can move
                            // past it.
                            if (nFlag == 1)
                            {
                                if (this[j - 1].IsChecked == false && this[j - 1].IsChecked != null)
                                {
                                    if (this[j].IsChecked == true && this[j].IsChecked != null)
                                    {
                                        tmpData = this[j - 1];
                                        this[j - 1] = this[j];
                                        this[j] = tmpData;
                                    }
                                }

                            }
                                //降順
                            else if (nFlag == 2)
                            {
                                if (this[j - 1].IsChecked == true && this[j - 1].IsChecked != null)
                                {
                                    if (this[j].IsChecked == false && this[j].IsChecked != null)
                                    {
                                        tmpData = this[j - 1];
                                        this[j - 1] = this[j];
                                        this[j] = tmpData;
                                    }
                                }
                            }
                        }
                    }
                }


        }

        //----------------------------------------------------------
        // 遠隔の設定を読み込みリストを作成する
        //----------------------------------------------------------
        public void CreateCollection(string remoteName, bool detailID)
        {
            AllFileDataBase _allFileDataBase = AllFileDataBase.GetInstance();
            // The loop runs over the stored slot count, but slots beyond the length of AllTimeData
            // are skipped by the check below.
            int AllTimeSettingsCount = _allFileDataBase.RetAllTimeSettingsCount(remoteName);
            RemoteTimeData remoteTimeData = _allFileDataBase.GetOneRemoteTimeDataFileInfo(remoteName);
            // When detailID is true this stays true, so every visible slot is listed whatever its
            // check state. When detailID is false, only slots whose IsChecked is true are listed.
            bool isVisChecked = true;   //表示チェック

            // The list is emptied before Name is assigned, so a reload replaces the entries
            // instead of adding to them.
            this.Clear();
            Name = remoteName;

            for (int i = 0; i < AllTimeSettingsCount; i++)
            {
                var timeData = new OneSprSettingsData();

                if (i < remoteTimeData.AllTimeData.Count)
                {
                    //表示しない設定は表示させない
                    if (remoteTimeData.AllTimeData[i]._isVisiblity == true)
                    {
                        if (detailID == false)
                            isVisChecked = remoteTimeData.AllTimeData[i].IsChecked;

                        if (isVisChecked == true)
                        {
                            // TimeInfo is decoded into hours and minutes; for example 2700 gives
                            // 2700 / 360 = 7 hours and (2700 % 360) / 6 = 30 minutes.
                            timeData.SprTime_H = (UInt16)((remoteTimeData.AllTimeData[i].TimeInfo) / 360);
                            timeData.SprTime_M = (UInt16)(((remoteTimeData.AllTimeData[i].TimeInfo) % 360) / 6);
                            if (remoteTimeData.AllTimeData[i].HumidityData > 0)
                            {
                                timeData.SprRhJudgeData = remoteTimeData.AllTimeData[i].HumidityData;
                            }
                            else
                            {
                                // A humidity value of zero or less is reset to 0 both in the
                                // source record and in the new entry.
                                remoteTimeData.AllTimeData[i].HumidityData = 0;
                                timeData.SprRhJudgeData = 0;
                            }
                            // Integer division truncates, so a SprTimeCount of 150 becomes 2.
                            timeData.SprTimeSpanSell = (UInt16)(remoteTimeData.AllTimeData[i].SprTimeCount / 60);
                            // SprDataNum keeps the 1-based slot index even when earlier slots were
                            // skipped, so the numbers can have gaps.
                            timeData.SprDataNum = i + 1;
                            timeData.SprDelayTime = (UInt16)(remoteTimeData.AllTimeData[i].SprDelayTime / 6);
                            timeData.IsChecked = remoteTimeData.AllTimeData[i].IsChecked;

                            this.Add(timeData);
                        }
                    }
                }
            }
            // Loaded entries are always put in ascending time order, which also sets SortFlag to 1
            // when at least two entries are present.
            SortTimeData(1);

            // An empty result is not written, so the unit's existing XML file keeps its previous
            // content.
            if (this.Count > 0)
                SetXMLData();

        }



        /// <summary>
        /// Serializes the whole collection to the file chosen when Name was last changed.
        /// </summary>
        public void SetXMLData()
        {
            _myXmlData.SetXMLObject(this);
        }

        /// <summary>
        /// Returns the object that the serializer reads back from that file.
        /// </summary>
        public object GetXMLObject()
        {
            return _myXmlData.GetXMLObject();
        }
    }
}
