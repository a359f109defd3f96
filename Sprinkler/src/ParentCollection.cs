/*
 * Keeps the list of registered parent units and the XML file it is saved to, whose path is
 * def.parentInfo_Xml. Adding a parent reads the connected device through ParentCom and checks its
 * serial against the list. It then chooses the group, channel and address to use and writes them
 * to the device with SetDeviceInfo_Com. Only after a successful write is the entry added, the XML
 * saved and the group info rebuilt through RemoteGroupInfo. Deleting removes the first entry with
 * a matching serial and saves again. IsExistParent checks the collection of a new MyAppData rather
 * than this instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Sprinkler.Properties;


using WaterSpCLRDLL;
using CommonUty;

namespace Sprinkler
{
    //----------------------------------------------------------
    // 親機のリストボックスで表示する内容
    //----------------------------------------------------------
    public class ParentInfo
    {
        //コンストラクタ
        public ParentInfo()
        {
            // Data is set here, so a new ParentInfo never starts with a null Data.
            Data = new DataInfo();
        }

        public DataInfo Data { get; set; }
    }

    //----------------------------------------------------------
    // 親機の情報を保存
    //----------------------------------------------------------
    [XmlRoot(ElementName = "ParentAllInfo")]
    public class ParentInfoCollection : ObservableCollection<ParentInfo>
    {
        //****************************************
        // フィールドデータ定義
        //****************************************
        private RemoteGroupInfo _remoteGroupInfo;
        private MyXmlSerializeFunc<ParentInfoCollection> _myXmlData;
        private ParentCom _parentCom;
        Define def = new Define();

        public ParentInfoCollection()
        {
            // _parentCom.DeviceInfo holds the result of the latest GetDeviceInfo_Com call, and the
            // methods below read the serial and IDs from it.
            _parentCom = new ParentCom();
            _myXmlData = new MyXmlSerializeFunc<ParentInfoCollection>(def.parentInfo_Xml);
        }


        //----------------------------------------------------------
        // 親機を選択して追加する処理
        // 戻り値　: true / 正常終了
        //            false  / エラー
        //----------------------------------------------------------
        public bool Add_Parent()
        {
            bool ret = false;
            int errCode = 0;


            // IsEqualParent reads the device a second time, so DeviceInfo afterwards holds that
            // second reading.
            if ((ret = _parentCom.GetDeviceInfo_Com(ref errCode)) == true)
            {

                //親機情報を新規作成
                ParentInfo prtInfo = new ParentInfo();

                //Xmlに同じ親機が書き込まれていない場合はOK
                if (IsEqualParent(ref errCode) == false)
                {
                    DataInfo dataInfoTemp;



                    //見つけた親機の設定が親機番号1ではないので注意する
                    if ((_parentCom.DeviceInfo.GroupID == 0
                        && _parentCom.DeviceInfo.Radio == 0
                        && _parentCom.DeviceInfo.AddrID == 0)
                        == false)
                    {
                        // Reached when any of GroupID, Radio or AddrID read from the device is
                        // non-zero; the dialog lets the user choose how to treat those existing
                        // values.
                        DongleCaution _dongleCaution = new DongleCaution();

                        _dongleCaution.ShowDialog();

                        // A checkNo of 0 keeps the IDs already stored in the device.
                        if (_dongleCaution.checkNo == 0)
                        {
                            //見つけた親機の親機番号をそのまま適応しリモートシリアルに一時使用する
                            dataInfoTemp = new DataInfo { SerialID = _parentCom.DeviceInfo.SerialID,
                                                        GroupID = _parentCom.DeviceInfo.GroupID,
                                                        ChannelID = _parentCom.DeviceInfo.ChannelID,
                                                        AddrID = _parentCom.DeviceInfo.AddrID,
                                                        Radio = _parentCom.DeviceInfo.Radio };

                        
                        }
                        else
                        {
                            //GroupInfoクラスの呼び出し。
                             _remoteGroupInfo = RemoteGroupInfo.GetInstance();
                            // Any other choice replaces the group and channel with ones from
                            // RemoteGroupInfo, with AddrID fixed at 1 and Radio at 0.
                            OneGroupData oneGroupData = _remoteGroupInfo.GetGroupInfo();

                            //見つけた親機のリモートシリアルは使用せず一時的に 親機番号3を取得して使用する
                            dataInfoTemp = new DataInfo { SerialID = _parentCom.DeviceInfo.SerialID, GroupID = oneGroupData.GroupID, 
                                ChannelID = oneGroupData.ChannelID, AddrID = 1, Radio = 0 };

                        }
                    }
                    else
                    {
  
                        //GroupInfoクラスの呼び出し。
                        _remoteGroupInfo = RemoteGroupInfo.GetInstance();
                        // A device whose IDs are all zero gets a group and channel from
                        // RemoteGroupInfo without asking the user.
                        OneGroupData oneGroupData = _remoteGroupInfo.GetGroupInfo();

                        //見つけた親機の親機番号1は使用しないため、一時的に 親機番号3を取得する
                        dataInfoTemp = new DataInfo { SerialID = _parentCom.DeviceInfo.SerialID, GroupID = oneGroupData.GroupID, ChannelID = oneGroupData.ChannelID, AddrID = 1, Radio = 0 };
                        
                    }

                    prtInfo.Data = dataInfoTemp;
                    //親機登録処理 親機を登録したら次回起動時も登録する
                    ret = RetAddParentImp(prtInfo);
                }
            }

            // If the device is already registered, ret still holds the true from
            // GetDeviceInfo_Com, so the method returns true with no message and nothing added.
            if (ret == false)
                MessageBox.Show( def.GetErr(errCode), "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Information);

                return ret;
        }

        //----------------------------------------------------------
        // 親機を選択して追加する処理
        // 戻り値　: true / 正常終了
        //            false  / エラー
        //----------------------------------------------------------
        public bool Add_Parent(DataInfo dInfo)
        {
            // In this overload the caller supplies the IDs; only SerialID is taken from the
            // device. A new MyAppData is created to check the repeater list for the same serial.
            MyAppData myAppData = new MyAppData();
            ParentInfo prtInfo = new ParentInfo();

            prtInfo.Data = dInfo;

            bool ret = false;
            int errCode = 0;

            if ((ret = _parentCom.GetDeviceInfo_Com(ref errCode)) == true && IsEqualParent(ref errCode) == false)
            {
                // A serial not used by any repeater is registered directly; a serial already used
                // by a repeater needs the user's Yes, and in that case SerialID is not copied from
                // the device.
                if (myAppData.MyRepeaterInfoCollection.IsExistRepeaterSerialID(_parentCom.DeviceInfo.SerialID) == false)
                {
                    prtInfo.Data.SerialID = _parentCom.DeviceInfo.SerialID;

                    //親機登録処理 親機を登録したら次回起動時も登録する
                    ret = RetAddParentImp(prtInfo);
                }
                else if (MessageBoxResult.Yes == MessageBox.Show("このワイヤレスドングルは既にシステムに存在します。\nこのワイヤレスドングルを親機として登録すると通信ができない\n子機がある場合があります。\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                {
                    ret = RetAddParentImp(prtInfo);
                }
                else
                {
                    ret = false;
                }
            }

            // Apart from any message shown by RetAddParentImp, failures here return false without
            // a message.
            return ret;
        }

        //----------------------------------------------------------
        // 登録済みの親機を親機リストから削除する処理
        //----------------------------------------------------------
        public void Del_Parent(UInt32 serialID)
        {
            // The break right after Remove matters, because changing an ObservableCollection while
            // a foreach walks it makes the next enumeration step throw. Only the first match is
            // removed, and an unknown serial changes and saves nothing.
            foreach (ParentInfo list in this)
            {
                if (list.Data.SerialID == serialID)
                {
                    this.Remove(list);
                    _myXmlData.SetXMLObject(this);
                    break;
                }
            }
        }

        //----------------------------------------------------------
        // 引数と同じデータがリストに入っているかどうか
        // 
        // 戻り値　: true / パソコンに登録されている同じ親機である
        //            false  / パソコンに登録されていない親機である
        //----------------------------------------------------------
        public bool IsEqualParent(ref int errCode)
        {
            // A failed device read returns false with errCode set, so a communication failure
            // gives the same result as an unregistered parent.
            if (_parentCom.GetDeviceInfo_Com(ref errCode))
            {
                foreach (ParentInfo list in this)
                {
                    if (list.Data.SerialID == _parentCom.DeviceInfo.SerialID)
                    {
                        return true;
                    }
                }
            }
            return (false);
        }

        //----------------------------------------------------------
        // 登録されている親機情報があるのかどうか
        // 戻り値　: true /  親機がある
        //            false  / 親機がない
        //----------------------------------------------------------
        public bool IsExistParent()
        {
            // The count comes from the collection held by a new MyAppData, not from this instance.
            MyAppData myAppDataColl = new MyAppData();

            if (myAppDataColl.MyParentInfoCollection.Count == 0)
                return (false);
            return (true);
        }
        //----------------------------------------------------------
        // 選択している親機が表示されているかどうか
        // 戻り値　: true / 可
        //            false  / 不可
        //----------------------------------------------------------
        public bool IsCheckParent(UInt32 serialID)
        {

            // Linear search by serial over the registered parents.
            foreach (ParentInfo list in this)
            {
                if (list.Data.SerialID == serialID)
                {
                    return (true);
                }
            }
            return (false);
        }

        //----------------------------------------------------------
        // 親機を追加して親機リストへ書き込む処理
        //----------------------------------------------------------
        private bool RetAddParentImp(ParentInfo prtInfo)
        {
            bool ret;
            int errCode = 0;
            ret = false;

            // The device is written first. The list and file change only on success, so a parent
            // whose write failed is never saved.
            if ((ret = _parentCom.SetDeviceInfo_Com(prtInfo.Data, ref errCode)) == true)
            {
                this.Add(prtInfo);
                _myXmlData.SetXMLObject(this);

                // Group info is rebuilt after every successful addition.
                RemoteGroupInfo.GetInstance().CreateGroupInfo();
            }
            else
                MessageBox.Show(def.GetErr(errCode), "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);

            return ret;
        }
    }

}
