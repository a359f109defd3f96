/*
 * Talks to a wireless remote unit over a USB dongle through one WaterSpCLR instance. Each public
 * method fills a send buffer and calls the library, once in most methods and a few times in the
 * dongle methods and SetTime. It returns the library's boolean, hands reply data back through ref
 * parameters and copies the library's error state into errCode. Most commands put the route held
 * in _registRouteInfo into the send header, so SetRouteInfo has to run before them to reach the
 * intended unit. SetTime and the sprinkler log download share a flag and a timestamp in the
 * current user's registry: a date change made by SetTime sets them, and GetSprinklerAllData is
 * refused until more than Define.TM_10MINUTES has passed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WaterSpCLRDLL;
using CommonUty;
using Microsoft.Win32;

namespace Sprinkler
{
    /// <summary>
    /// 無線リモート
    /// </summary>
    public class RegistRouteInfo
    {
        public UInt16 GroupID;
        public UInt16 ChannelID;
        public int HopLength;
        /// <summary>
        /// These hop path bytes are passed as they stand to SetRegistRouteInfo. The default array
        /// has WaterSpCLR.DefMAXHOP_COUNT zeroed entries, but SetRouteInfo can replace it with an
        /// array of any length.
        /// </summary>
        public Byte[] DeviceRoute;

        /// <summary>
        /// The defaults are group 0, channel 0, hop length 0 and a zero-filled route, and every
        /// route-based command sends exactly these until SetRouteInfo is called.
        /// </summary>
        public RegistRouteInfo()
        {
            this.GroupID = 0;
            this.ChannelID = 0;
            this.HopLength = 0;
            this.DeviceRoute = new Byte[WaterSpCLR.DefMAXHOP_COUNT];
        }
    }

    public class ComFunc_USB
    {
        /// <summary>
        /// Every command and every GetErrorState read goes through this one instance, and each
        /// method reads the error state right after its own call on it.
        /// </summary>
        private WaterSpCLR _wdll = new WaterSpCLR();
        
        /// <summary>
        /// This is the current route used by most commands, and only SetRouteInfo replaces it.
        /// </summary>
        private RegistRouteInfo _registRouteInfo;

        public ComFunc_USB()
        {
            _registRouteInfo = new RegistRouteInfo();
        }

        #region Public メソッド

        /// <summary>
        /// Reads the dongle's serial, group, address and channel, making up to five attempts with a
        /// 500 ms pause after each failure. The ref outputs are written only on success and stay as
        /// passed on failure, while errCode is written only on failure.
        /// </summary>
        public Boolean GetDongleDeviceInfo(ref UInt32 serialID, ref UInt16 groupID, ref UInt16 addrID, ref UInt16 channelID, ref int errCode)
        {
            Boolean ret = false;

            // コマンド送信データの作成
            //	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();
            WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI>  gwComData_ptr = new WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI>();

            byte[] deviceRoute = new byte[1];
            // A fixed route is sent here instead of the stored one: group 0, channel 0, one hop
            // and a single zero byte. The stored route therefore plays no part in this query.
            sendData.SetRegistRouteInfo(0, 0, 1, deviceRoute);

            //	データの送受信
            for (int i = 0; i < 5; i++)
            {
                ret = _wdll.MyTdWaterSp_GetDongleDeviceInfo_USB(sendData, gwComData_ptr);
                if (ret)
                {
                    serialID = gwComData_ptr.cmdData.GetSerialID();
                    groupID = gwComData_ptr.cmdData.GetGroupID();
                    addrID = gwComData_ptr.cmdData.GetAddrID();
                    channelID = gwComData_ptr.cmdData.GetChannelID();
                }

                if (ret)
                    break;
                // The pause also follows the fifth failed attempt, so a total failure waits about
                // 2.5 s before the error state is read.
                System.Threading.Thread.Sleep(500);
            }

            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        /// <summary>
        /// Writes serial, group, address and channel to the dongle using the same five-attempt, 500
        /// ms retry as GetDongleDeviceInfo. No route info is put on the send buffer, and errCode is
        /// written only on failure.
        /// </summary>
        public Boolean SetDongleDeviceInfo(UInt32 serialID, UInt16 groupID, UInt16 addrID, UInt16 channelID, ref int errCode)
        {
            //引数
            //	serialID;				//シリアルID(Input)
            // 戻り値
            //	ユニット情報
            //	true
            //		正常終了
            //	false
            //		処理終了
            // コマンド送信データの作成
            //	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI> comData_ptr = new WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI>();
            // This buffer only receives the reply and is not read afterwards.
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> getData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();
            comData_ptr.cmdData.SetSerialID(serialID);
            comData_ptr.cmdData.SetGroupID(groupID);
            comData_ptr.cmdData.SetAddrID(addrID);
            comData_ptr.cmdData.SetChannelID(channelID);

            //	データの送受信
            Boolean ret = false;
            for (int i = 0; i < 5; i++)
            {
                ret = _wdll.MyTdWaterSp_SetDongleDeviceInfo_USB(comData_ptr, getData);
                if (ret)
                    break;
                System.Threading.Thread.Sleep(500);
            }


            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        /// <summary>
        /// 無線リモートの基本情報を渡す
        /// </summary>
        /// <param name="groupID">受け取ったグループID</param>
        /// <param name="channelID">受け取ったチャンネルID</param>
        /// <returns></returns>
        public Boolean GetDeviceInfo(ref UInt32 serialID, ref ushort groupID, ref ushort channelID, ref UInt16 addrID, ref int errCode)
        {
            // 引数
            //      serialID			//ユニットのシリアルID
            // 戻り値
            //      ユニット情報
            //      true
            //          正常終了
            //      false
            //          接続不良
            bool flg = false;
            //　コマンド送信データの作成
            //  アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DeviceInfoComData_CLI> gwComData_ptr = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DeviceInfoComData_CLI>();

            // The stored route from SetRouteInfo selects the unit; until that method is called,
            // the RegistRouteInfo defaults are sent.
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);

            // データの送受信
            if ((flg = _wdll.MyTdWaterSp_GetDeviceInfo_USB(sendData, gwComData_ptr)))
            {
                serialID = gwComData_ptr.cmdData.GetSerialID();
                groupID = gwComData_ptr.cmdData.GetGroupID();
                channelID = gwComData_ptr.cmdData.GetChannelID();
            }
            // errCode is refreshed after every call, success or not, unlike in the dongle methods.
            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return flg;
        }

        /// <summary>
        /// 無線リモートの基本情報の設定
        /// </summary>
        /// <param name="groupID">設定するグループID</param>
        /// <param name="channelID">設定するチャンネルID</param>
        /// <param name="errCode">エラーコード</param>
        /// <returns></returns>
        public Boolean SetDeviceInfo(ushort groupID, ushort channelID, ushort addrID, ref int errCode)
        {
		    // 戻り値
		    //	ユニット情報
		    //	true
		    //		正常終了
		    //	false
		    //		処理終了
	
            // コマンド送信データの作成
		    //	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI> comData_ptr = new WaterSpCLR.AllComData_CLI<WaterSpCLR.RegistRouteInfo_CLI>();
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> getData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();


            // The new group, channel and address go in the command payload. The header route set
            // below comes separately from _registRouteInfo.
            comData_ptr.cmdData.SetGroupID(groupID);
            comData_ptr.cmdData.SetChannelID(channelID);
            comData_ptr.cmdData.SetAddrID(addrID);

            comData_ptr.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);

            //	データの送受信
			    var ret = _wdll.MyTdWaterSp_SetDeviceInfo_USB(comData_ptr, getData);


            // This is a single attempt, and errCode is always refreshed.
            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }

        /// <summary>
        /// Replaces the route used by every later route-based command. The array reference is kept
        /// rather than copied, so later changes the caller makes to deviceRoute reach later sends.
        /// </summary>
        public void SetRouteInfo(ushort groupID, ushort channelID, int hopLength, byte[] deviceRoute)
        {
            _registRouteInfo.GroupID = groupID;
            _registRouteInfo.ChannelID = channelID;
            _registRouteInfo.HopLength = hopLength;
            _registRouteInfo.DeviceRoute = deviceRoute;

        }

        /// <summary>
        /// 通信テスト（RSSI情報の取得）
        /// </summary>
        /// <param name="registRouteInfo">RSSI取得の基本情報</param>
        /// <param name="from">送信側</param>
        /// <param name="to">到達側</param>
        /// <param name="rssi">電波強度</param>
        /// <param name="dataInfo">取得できたデータ数</param>
        /// <param name="errCode">エラーコード</param>
        /// <returns></returns>
        public Boolean RemoteComTest(RegistRouteInfo registRouteInfo, ref UInt16[] from, ref UInt16[] to, ref SByte[] rssi, ref DataInfo dataInfo, ref int errCode)
        {
            Boolean ret = false;

            // 引数
		    //	registRouteInfo		//基本情報
		    // 戻り値
		    //	true
		    //		正常終了
		    //	false
		    //		処理終了

            // コマンド送信データの作成
		    //	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();
            // 受信データの宣言
            WaterSpCLR.AllComData_CLI<WaterSpCLR.RSSIInfoComData_CLI> gwComData_ptr = new WaterSpCLR.AllComData_CLI<WaterSpCLR.RSSIInfoComData_CLI>();

            // Uses the caller's route instead of the stored one, so a link can be tested without
            // changing _registRouteInfo.
            sendData.SetRegistRouteInfo(registRouteInfo.GroupID, registRouteInfo.ChannelID, registRouteInfo.HopLength, registRouteInfo.DeviceRoute);

		    // データの送受信
            if ((ret = _wdll.MyTdWaterSp_GetRSSIInfo_USB(sendData, gwComData_ptr)))
            {
                // Each array returned by the library replaces the caller's reference only when the
                // call succeeds.
                from = gwComData_ptr.cmdData.GetFrom();
                to = gwComData_ptr.cmdData.GetTo();
                rssi = gwComData_ptr.cmdData.GetRssi();
            }

            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }

        /// <summary>
        /// バルブを閉める
        /// </summary>
        /// <returns></returns>
        public Boolean CloseBulb(ref int errCode)
        {
		    // 戻り値
		    //	true
		    //		正常終了
		    //	false
		    //		処理終了
            Boolean ret = false;
            // コマンド送信データの作成
        	//	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();
            // This command only sends and expects no reply buffer; the boolean is the library's
            // result for the send.
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);

        	//	データの送信
            ret = _wdll.MyTdWaterSp_CloseBulb_USB(sendData);

            // errCode is refreshed whether or not the send succeeded.
            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }

        /// <summary>
        /// バルブを開ける
        /// </summary>
        /// <returns></returns>
        public Boolean OpenBulb(UInt16 closeTime, ref int errCode)
        {
            // 戻り値
            //	        true			// 正常
            //		    false			// 異常
            Boolean ret = false;
            // コマンド送信データの作成
        	//	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_OpenBulb_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_OpenBulb_CLI>();
            // closeTime is passed to the payload unchanged, and the route is added after it.
            sendData.cmdData.SetCloseTime(closeTime);
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);

	        //	データの送信
            ret = _wdll.MyTdWaterSp_OpenBulb_USB(sendData);

            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }

        /// <summary>
        /// 時間設定データをユニットに設定
        /// </summary>
        /// <param name="errCode">エラーコード</param>
        /// <returns>true;正常時、false;異常時</returns>
        public Boolean SetSprinklerInfo(RemoteTimeData remoteTimeData, ref int errCode)
        {
            Boolean ret = false;
            // コマンド送信データの作成
        	//	アプリ情報の設定
            var sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetSprinklerInfo_CLI>();
            // Always sends Define.DefMaxSendSprCount slots no matter how many settings exist;
            // unused slots carry the reset values below.
            sendData.cmdData.SetInfoCount(Define.DefMaxSendSprCount);
            sendData.cmdData.SetOffset(1000);
            // This fresh instance is used only to call RetGlobalSprinklerTimeFunc on each
            // TimeInfo.
            RemoteTimeData timeData = new RemoteTimeData();
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);

            AllFileDataBase fileDb = AllFileDataBase.GetInstance();
            // The count comes from the shared file database by Name rather than from AllTimeData's
            // length, so AllTimeData must hold at least that many entries.
            int allSettingCount = fileDb.RetAllTimeSettingsCount(remoteTimeData.Name);

            for (int i = 0; i < Define.DefMaxSendSprCount; i++)
            {
                //　データのクリア
                sendData.cmdData.Info[i].No = (byte)(i + 1);
                // Each slot gets its 1-based number and is reset first. Example: with 3 settings
                // and setting 2 unchecked, slots 1 and 3 get real data, while slot 2 and every
                // slot from 4 up keep 0xffff, 0xffff and 0xff.
                sendData.cmdData.Info[i].SprTime = 0xffff;
                sendData.cmdData.Info[i].SprData = 0xffff;
                sendData.cmdData.Info[i].RhData = 0xff;
                // The count test runs first, so AllTimeData is never indexed past allSettingCount.
                // Note that Convert.ToByte below throws rather than truncating when HumidityData
                // does not fit in a byte.
                if (i < allSettingCount && remoteTimeData.AllTimeData[i].IsChecked)
                {
                    sendData.cmdData.Info[i].SprTime = timeData.RetGlobalSprinklerTimeFunc(remoteTimeData.AllTimeData[i].TimeInfo);
                    //　散水動作数
				    sendData.cmdData.Info[i].SprData = remoteTimeData.AllTimeData[i].SprTimeCount;

                    //　湿度情報
                    sendData.cmdData.Info[i].RhData = Convert.ToByte(remoteTimeData.AllTimeData[i].HumidityData);
                    sendData.cmdData.Info[i].DelayTime = remoteTimeData.AllTimeData[i].SprDelayTime;
                }
            }

        	//	データの送信
            ret = _wdll.MyTdWaterSp_SetSprinklerInfo_USB(sendData);

            // errCode is refreshed after the send regardless of the result.
            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }


        /// <summary>
        /// Requests setCount settings starting at setNum and fills the caller's getData buffer.
        /// </summary>
        public Boolean GetSprinklerSetInfo(UInt16 setNum, UInt16 setCount, ref WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetSprinklerInfo_CLI> getData, ref int errCode)
        {
            // 引数
		    //	setNum;		//取得開始番号
		    //	setCount;	//取得数
		    //	getData;	//取得バッファ
		    // 戻り値
		    //	true
		    //		正常終了
		    //	false
		    //		処理終了

            // コマンド送信データの作成
            //	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetSprinklerInfo_Send_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetSprinklerInfo_Send_CLI>();
            sendData.cmdData.Info.SetSetNum(setNum);
            sendData.cmdData.Info.SetSetCount(setCount);
            // The receive buffer's count is set from the same value placed in the request, so the
            // two agree before the call.
            getData.cmdData.SetInfoCount(sendData.cmdData.Info.GetSetCount());
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            //	データの送受信
            Boolean ret = false;
            ret = _wdll.MyTdWaterSp_GetSprinklerInfo_USB(sendData, getData);

            errCode = _wdll.MyTdWaterSp_GetErrorState();

            return ret;
        }

        public Boolean GetRecStateInfo(ref WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRecState_CLI> getData, ref int errCode)
        {
            // 引数
            //		getData;	//取得バッファ
            // 戻り値
            //		true
            //			正常終了
            //		false
            //			処理終了

            // コマンド送信データの作成
    		//	アプリ情報の設定
            WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.DummyClass_CLI>();

            //	データの送受信
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            // Fills the caller's buffer with the unit's record state; errCode is written only on
            // failure.
            Boolean ret = _wdll.MyTdWaterSp_GetRecState_USB(sendData, getData);

            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        /// <summary>
        /// 散水記録の一括取得
        /// </summary>
        /// <param name="getAllData">パケット単位のデータFDFB or FDD8</param>
        /// <returns>正常ならtrue, 異常ならfalse</returns>
        public Boolean GetSprinklerAllData(UInt16 basePos, UInt32 endTime, ref List<WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetSprinklerLoggingData_Recv_CLI>> getAllData, ref int errCode)
        {
            // While the wait after a clock date change is still running, the download is refused
            // with a message box. In that case the method returns false without touching errCode
            // or the list.
            if (!this.CanDownloadData())
            {
                System.Windows.MessageBox.Show("時刻設定後、10分以上経過した後に再度データを吸い上げてください。" , "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetSprinklerLoggingData_Send_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetSprinklerLoggingData_Send_CLI>();

            //送信データ作成
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            sendData.cmdData.SetEndTime(endTime);
            sendData.cmdData.SetBasePos(basePos);
            //データ受信
            Boolean ret = _wdll.MyTdWaterSp_GetSprinklerLoggingAllData_USB(sendData, getAllData.ToArray());

            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        /// <summary>
        /// Sends the same request as the overload below but with no end time, and it reports no
        /// error code.
        /// </summary>
        public Boolean GetRhAllData(UInt16 basePos, ref List<WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI>> getAllData)
        {
            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Send_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Send_CLI>();

            //送信データ作成
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            sendData.cmdData.SetBasePos(basePos);

            return _wdll.MyTdWaterSp_GetRHLoggingAllData_USB(sendData, getAllData.ToArray());
        }

        /// <summary>
        /// Downloads RH logging data with an end time. Unlike GetSprinklerAllData, it does not
        /// check CanDownloadData first.
        /// </summary>
        public Boolean GetRhAllData(UInt16 basePos, UInt32 endTime, ref List<WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Recv_CLI>> getAllData, ref int errCode)
        {
            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Send_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetRHLoggingData_Send_CLI>();

            //送信データ作成
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            sendData.cmdData.SetEndTime(endTime);
            sendData.cmdData.SetBasePos(basePos);
            //データ受信
            Boolean ret = _wdll.MyTdWaterSp_GetRHLoggingAllData_USB(sendData, getAllData.ToArray());

            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        #region 時刻合わせ

        /// <summary>
        /// Sends the current UTC time plus the local offset in whole hours, so +9:00 gives 32400
        /// seconds and any minutes of an offset are dropped. A negative offset is sent as its
        /// 32-bit two's complement. Summer time is always sent as 0.
        /// </summary>
        public Boolean SetTime(ref int errCode)
        {
            bool ret = false;

            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetTime_CLI> sendData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetTime_CLI>();
            sendData.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
            //UTCに変更
            DateTime now = DateTime.UtcNow;
            // Moves the sent time forward by Define.MINCOMTIME_ONEHOP seconds for each hop beyond
            // the first. For example, HopLength 3 adds twice that value and HopLength 1 adds
            // nothing.
            now = now.AddSeconds(((_registRouteInfo.HopLength - 1) * Define.MINCOMTIME_ONEHOP));
            DateTimeOffset jst = DateTimeOffset.Now;
            CommonUtyClass commonUty = new CommonUtyClass();

            sendData.cmdData.SetSetTime(commonUty.ChgDateTimeToSR(now));
            sendData.cmdData.SetDiffTime(unchecked((uint)(jst.Offset.Hours * 3600)));
            sendData.cmdData.SetSmrTime(0);

            // getData receives the time the unit reports back after each set, and that value picks
            // the branch below.
            WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetTime_CLI> getData = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_GetTime_CLI>();
            // Makes up to two attempts, and a failed send tries again. A reply that matches
            // neither expected time also tries again, and ret then keeps the last send's result.
            for (int i = 0; i < 2; i++)
            {
                if (ret = _wdll.MyTdWaterSp_SetTime_USB(sendData, getData))
                {
                    uint getTime = getData.cmdData.GetGetTime();

                    // If the reply equals the sent time minus one day, a second set sends the sent
                    // time plus one day. On success the registry flag becomes 1 and the current
                    // UTC time is stored, which starts the download lock checked by
                    // CanDownloadData.
                    if (getTime == commonUty.ChgDateTimeToSR(now.AddDays(-1.0)))
                    {
                        WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetTime_CLI> sendData2 = new WaterSpCLR.AllComData_CLI<WaterSpCLR.Cmd_SetTime_CLI>();
                        sendData2.SetRegistRouteInfo(this._registRouteInfo.GroupID, this._registRouteInfo.ChannelID, this._registRouteInfo.HopLength, this._registRouteInfo.DeviceRoute);
                        sendData2.cmdData.SetSetTime(commonUty.ChgDateTimeToSR(now.AddDays(1.0)));
                        sendData2.cmdData.SetDiffTime(unchecked((uint)(jst.Offset.Hours * 3600)));
                        sendData2.cmdData.SetSmrTime(0);
                        // Up to two resends, each after a 300 ms pause. If both fail, the outer
                        // loop continues, and on its first pass that sends the original time
                        // again.
                        for (int j = 0; j < 2; j++)
                        {
                            System.Threading.Thread.Sleep(300);
                            if (ret = _wdll.MyTdWaterSp_SetTime_USB(sendData2, getData))
                            {
                                //チェックボックス
                                SetChangeTimeFlag(1);
                                //チェックボックス
                                SetChangeTimeDate();
                                break;
                            }
                        }

                        if (!ret)
                        {
                            continue;
                        }

                        break;
                    }
                    else
                    {
                        // A reply equal to the sent time clears the registry flag, which ends any
                        // download lock.
                        if (getTime == commonUty.ChgDateTimeToSR(now))
                        {
                            //チェックボックスをOFF
                            SetChangeTimeFlag(0);
                            break;
                        }
                    }
                }
            }
            if (!ret)
            {
                errCode = _wdll.MyTdWaterSp_GetErrorState();
            }

            return ret;
        }

        #endregion
        /// <summary>
        /// 吸い上げ禁止のフラグの取得
        /// </summary>
        /// <returns>吸い上げ許可状態ならtrue, 吸い上げ禁止の場合はfalse</returns>
        private Boolean CanDownloadData()
        {
            // Downloads are allowed when the registry flag is 0 or missing. When the flag is set,
            // the stored stamp and the current time, both converted by ChgDateTimeToSR, are
            // compared: a gap above Define.TM_10MINUTES clears the flag and allows the download,
            // and anything else refuses it.
            bool retFlag = true;

            if (GetChangeTimeFlag())
            {
                DateTime now = DateTime.UtcNow;
                CommonUtyClass commonUty = new CommonUtyClass();

                UInt32 nowTime = commonUty.ChgDateTimeToSR(now);
                UInt32 setTime = GetChangeTimeDate();
                
                if (nowTime - setTime > Define.TM_10MINUTES)
                {
                    SetChangeTimeFlag(0);
                    retFlag = true;
                }
                else
                {
                    retFlag = false;
                }
            }

            return retFlag;
        }

        /// <summary>
        /// 日付増減機能を使用した日付をレジストリから取得
        /// </summary>
        /// <returns>設定した日付</returns>
        private UInt32 GetChangeTimeDate()
        {
            RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
            RegistryKey rkey = hkcu.OpenSubKey(@"Software\NORLERIA CORPORATION\RTR-310\settings", true);
            UInt32 result = 0;
            if (rkey != null)
            {
                // The stamp is stored as text by SetChangeTimeDate. A missing key, a missing value
                // or an empty string all give 0.
                string value = (string)rkey.GetValue("TimechangeDate", "");

                if (value != null && value.Length > 0)
                {
                    result = Convert.ToUInt32(rkey.GetValue("TimechangeDate", 0));
                }
                rkey.Close();
            }
            
            return result;
        }

        /// <summary>
        /// 日付増減機能を使用した日付をレジストリに保存
        /// </summary>
        private void SetChangeTimeDate()
        {
            DateTime now = DateTime.UtcNow;
            CommonUtyClass commonUty = new CommonUtyClass();
            UInt32 setTime = commonUty.ChgDateTimeToSR(now);

            RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
            // CreateSubKey opens the key or creates it when absent, so the first save works even
            // when the key does not exist yet.
            RegistryKey rkey = hkcu.CreateSubKey(@"Software\NORLERIA CORPORATION\RTR-310\settings");
       
            // The stamp is saved as decimal text, which GetChangeTimeDate converts back to a
            // number.
            rkey.SetValue("TimechangeDate", setTime.ToString());
            rkey.Close();

            return;
        }

        /// <summary>
        ///  日付増減機能を使用したかどうかのフラグをレジストリから取得
        /// </summary>
        /// <returns>設定フラグ 1:有り 0:無し</returns>
        private bool GetChangeTimeFlag()
        {
            RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
            RegistryKey rkey = hkcu.OpenSubKey(@"Software\NORLERIA CORPORATION\RTR-310\settings", true);
            // A missing key or value leaves the result at 0, which reads as no date change
            // pending.
            int result = 0;
            if (rkey != null)
            {
               result = (int)rkey.GetValue("Timechange", 0);
               rkey.Close();
            }

            if (result != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 日付増減機能を使用したかどうかのフラグのレジストリに保存
        /// </summary>
        /// <param name="stat">設定フラグ 1:有り 0:無し</param>
        private void SetChangeTimeFlag(int stat)
        {
            RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
            RegistryKey rkey = hkcu.CreateSubKey(@"Software\NORLERIA CORPORATION\RTR-310\settings");
       
            // An int is stored as a DWORD registry value, which GetChangeTimeFlag casts back to
            // int.
            rkey.SetValue("Timechange", stat);
            rkey.Close();

            return;
        }

        #endregion
    }
}
