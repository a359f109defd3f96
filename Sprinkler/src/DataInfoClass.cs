/*
 * Wraps a USB device-access object for three device roles: the USB dongle treated as the parent
 * unit, a remote unit and a repeater. Each role keeps the identifiers it last read in the
 * DeviceInfo it inherits from BaseCom. Each Get method asks the USB layer for serial, group,
 * address and channel values through ref locals and copies them into DeviceInfo only when the call
 * reports success. Each Set method passes a DataInfo's fields straight to the USB layer without
 * touching DeviceInfo. RemoteCom's route methods first read the parent through their own
 * ParentCom, then send the parent's group and channel with a hop list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sprinkler
{
    /// <summary>
    /// TSR シリアル番号
    /// DL  リモート番号
    /// AL  中継機番号
    /// GP  グループ番号
    /// CH  チャンネル番号
    /// </summary>

    public class BaseCom
    {
        public BaseCom()
        {
            // Created in the constructor so the Get methods can assign into it without a null
            // check.
            DeviceInfo = new DataInfo();
        }
        public DataInfo DeviceInfo { get; set; }
    }

    public class ParentCom : BaseCom, IBaseCom   //親機クラス(今回はUSBドングルのことを親機とする）
    {
        ComFunc_USB _comUSB;
        public ParentCom()
        {
            _comUSB = new ComFunc_USB();
        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた
        /// </summary>
        /// <returns></returns>
        public bool GetDeviceInfo_Com(ref int errCode)
        {
            bool retCode = false;
            UInt32 serialID = 0;
            UInt16 groupID = 0;
            UInt16 addrID = 0;
            UInt16 channelID = 0;


            // The assignment inside the condition keeps the USB result as the return value. On
            // failure DeviceInfo keeps its earlier values and only errCode carries the reason.
            if (retCode = _comUSB.GetDongleDeviceInfo(ref serialID, ref groupID, ref addrID, ref channelID, ref errCode)) {
                DeviceInfo.SerialID = serialID;
                DeviceInfo.GroupID = groupID;
                DeviceInfo.AddrID = addrID;
                DeviceInfo.ChannelID = channelID;
            }

            return retCode;
        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない（親機以外）<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた<br/>
        /// 10:データが不正
        /// </summary>
        /// <returns></returns>
        public bool SetDeviceInfo_Com(DataInfo dInfo, ref int errCode)
        {
            // Sends the serial number along with group, address and channel. DeviceInfo is not
            // updated here, so a later Get is needed to see the stored values.
            return _comUSB.SetDongleDeviceInfo(dInfo.SerialID, dInfo.GroupID, dInfo.AddrID, dInfo.ChannelID, ref errCode);
        }
    }
    public class RemoteCom : BaseCom, IBaseCom
    {
        ComFunc_USB _comUSB = new ComFunc_USB();
        MyAppData myApp = new MyAppData();
        /// <summary>
        /// The route methods read the parent through this instance, so its DeviceInfo, not
        /// RemoteCom's own, supplies the group and channel sent with a route.
        /// </summary>
        ParentCom _parentCom = new ParentCom();

        public RemoteCom()
        {
        }

        /// <summary>
        /// ルート情報を送信する
        /// </summary>
        /// <param name="remoteData"></param>
        /// <param name="repeaterDataList"></param>
        /// <returns>処理結果<br/>
        /// 100：送信済み<br/>
        /// 1000：親機の情報を取得できない<br/>
        ///</returns>
        public int SetRegistRoute(RemoteData remoteData, List<RepeaterData> repeaterDataList, ref int errCode)
        {
            // The hop list holds the parent address first, then each repeater in list order. For
            // example, parent 1 with repeaters 5 and 7 gives {1, 5, 7} and a count of 3, and a
            // null list gives just {1}.
            List<byte> addrList = new List<byte>();

            //親機の情報を読み出す
            //親機のユニークIDの読み取りに行くコマンド
            if (!_parentCom.GetDeviceInfo_Com(ref errCode)) {
                //親機のUSBがはずれているなど
                return Define.ERRCODE_COM;
            }

            //親機のアドレスを先に追加する
            addrList.Add(Convert.ToByte(_parentCom.DeviceInfo.AddrID));

            //リピータ設定
            if (repeaterDataList != null) {
                foreach (RepeaterData repeater in repeaterDataList) {
                    // Convert.ToByte throws OverflowException for any address above 255, which
                    // ends the method before anything is sent.
                    addrList.Add(Convert.ToByte(repeater.Data.AddrID));
                }
            }

            // The hop count passed is the list length, so it matches the array sent with it.
            _comUSB.SetRouteInfo(_parentCom.DeviceInfo.GroupID, _parentCom.DeviceInfo.ChannelID, addrList.Count, addrList.ToArray());
            return Define.COM_SUCCESS;

        }

        /// <summary>
        /// ルート情報を送信する
        /// </summary>
        /// <returns>処理結果<br/>
        /// 100：送信済み<br/>
        /// 1000：親機の情報を取得できない<br/>
        ///</returns>
        public int SetRegistRoute(RegistRouteInfo registRouteInfo, ref int errCode)
        {

            //親機の情報を読み出す
            //親機のユニークIDの読み取りに行くコマンド
            if (!_parentCom.GetDeviceInfo_Com(ref errCode)) {
                //親機のUSBがはずれているなど
                return Define.ERRCODE_COM;
            }

            // The caller's HopLength and DeviceRoute are passed as given, with no parent address
            // added in front.
            _comUSB.SetRouteInfo(_parentCom.DeviceInfo.GroupID, _parentCom.DeviceInfo.ChannelID, registRouteInfo.HopLength, registRouteInfo.DeviceRoute);
            return Define.COM_SUCCESS;

        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない（親機以外）<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた
        /// </summary>
        /// <returns></returns>
        public bool GetDeviceInfo_Com(ref int errCode)
        {
            bool retCode = false;
            UInt32 serialID = 0;
            UInt16 groupID = 0;
            UInt16 addrID = 0;
            UInt16 channelID = 0;

            // The remote query takes channel before address, the reverse of the dongle query's
            // order, and the ref arguments here follow that order.
            if (retCode = _comUSB.GetDeviceInfo(ref serialID, ref groupID, ref channelID, ref addrID, ref errCode)) {
                DeviceInfo.SerialID = serialID;
                DeviceInfo.GroupID = groupID;
                DeviceInfo.ChannelID = channelID;
                DeviceInfo.AddrID = addrID;
            }

            return retCode;

        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない（親機以外）<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた
        /// </summary>
        /// <returns></returns>
        public bool SetDeviceInfo_Com(DataInfo dInfo, ref int errCode)
        {
            // Only group, channel and address are sent; the serial number in dInfo is not passed
            // for a remote unit.
            return _comUSB.SetDeviceInfo(dInfo.GroupID, dInfo.ChannelID, dInfo.AddrID, ref errCode);
        }

    }

    public class RepeaterCom : BaseCom, IBaseCom
    {
        ComFunc_USB _comUSB = new ComFunc_USB();

        public RepeaterCom()
        {
        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない（親機以外）<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた
        /// </summary>
        /// <returns></returns>
        public bool GetDeviceInfo_Com(ref int errCode)
        {
            bool retCode = false;
            UInt32 serialID = 0;
            UInt16 groupID = 0;
            UInt16 addrID = 0;
            UInt16 channelID = 0;


            // A repeater is read through the same dongle query, with the same argument order, as
            // ParentCom.
            if (retCode = _comUSB.GetDongleDeviceInfo(ref serialID, ref groupID, ref addrID, ref channelID, ref errCode)) {
                DeviceInfo.SerialID = serialID;
                DeviceInfo.GroupID = groupID;
                DeviceInfo.AddrID = addrID;
                DeviceInfo.ChannelID = channelID;
            }

            return retCode;
        }

        /// <summary>
        /// 0:処理成功<br/>
        /// 1:処理失敗<br/>
        /// 2:ドライバが未インストール<br/>
        /// 3:デバイスが「USB接続」になっていない（親機以外）<br/>
        /// 4:送受信のタイムアウト<br/>
        /// 5:異常な返答が返ってきた<br/>
        /// 10:データが不正
        /// </summary>
        /// <returns></returns>
        public bool SetDeviceInfo_Com(DataInfo dInfo, ref int errCode)
        {
            // Sends all four fields, including the serial number, through the same dongle setter
            // that ParentCom uses.
            return _comUSB.SetDongleDeviceInfo(dInfo.SerialID, dInfo.GroupID, dInfo.AddrID, dInfo.ChannelID, ref errCode);
        }
    }

}
