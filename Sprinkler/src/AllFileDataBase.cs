/*
 * Keeps one shared in-memory copy of the data folder's XML files for the whole program: the
 * registration info, each registered remote's watering schedule and each remote's downloaded
 * records, all read through MyXmlSerializeFunc. Each cache is filled on first request and kept
 * until a reset method drops it. The list of remote names is not cached; it is read again from the
 * remote info file on every call, so each lookup and reset follows the file's current content.
 * ResetDownloadFileDataBase moves files between folders before it clears the download cache, so
 * the next read lists the folder after the moves.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Sprinkler
{
    /// <summary>
    /// データフォルダ（xmldata~system）のファイルを読み込んで保持するクラスです
    /// </summary>
    public class AllFileDataBase
    {
        //----------------------------------------------------------
        // フィールドデータ定義
        //----------------------------------------------------------
        private static AllFileDataBase _allFileDataBase = new AllFileDataBase();
        /// <summary>
        /// Supplies every file path and directory this class reads from.
        /// </summary>
        private Define def = new Define();

        /// <summary>登録情報（RegistInfo.xml）です</summary>
        private ConnectList _connectList;
        /// <summary>子機ごとの水やり予定時間（ReserveTimeInfo.xml）です。子機情報の順です</summary>
        private List<RemoteTimeData> _remoteTimeDataList;
        /// <summary>子機ごとの吸い上げデータファイル（Download\DownloadFileInfo__*.xml）です</summary>
        private Dictionary<string, List<DownLoadDataInfo>> _downloadDataInfoList = new Dictionary<string, List<DownLoadDataInfo>>();

        //----------------------------------------------------------
        // AllFileDataBase唯一のインスタンスを返す処理。
        //----------------------------------------------------------
        public static AllFileDataBase GetInstance()
        {
            // The instance is built by the static field initializer, so every caller shares the
            // same caches.
            return _allFileDataBase;
        }

        /// <summary>登録情報（RegistInfo.xml）</summary>
        public ConnectList MyConnectList
        {
            get
            {
                // Read only on first access; later reads return the same object even if the file
                // changes, since no reset method clears this field.
                if (_connectList == null)
                {
                    MyXmlSerializeFunc<ConnectList> xmlData = new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml);
                    _connectList = (ConnectList)xmlData.GetXMLObject();
                    // A missing or unreadable file gives an empty ConnectList, so this property
                    // never returns null.
                    if (_connectList == null)
                    {
                        _connectList = new ConnectList();
                    }
                }
                return _connectList;
            }
        }

        /// <summary>子機ごとのファイルのパスを作成します</summary>
        /// <param name="remoteName">子機名</param>
        /// <param name="dataType">保存するデータの型</param>
        public string CreateRemoteNameFullPath(string remoteName, Type dataType)
        {
            if (dataType == typeof(DownLoadDataInfo))
            {
                // 吸い上げ1回ごとに1ファイル。名前の日時順がデータの時刻順になる
                DateTime curtime = DateTime.Now;
                // One file per download. The stamp is fixed width and zero padded from year down
                // to milliseconds, so an ordinal sort of the names is also a time sort, which
                // GetOneRemoteDownloadDataFileInfo relies on. Two calls in the same millisecond
                // produce the same path.
                return def.RetDownloadDirectory(remoteName) + Define.downloadfileInfo_f + "__" + curtime.ToString("yyyyMMddHHmmssfff") + Define.ExtXML;
            }
            else if (dataType == typeof(SprLogFileInfoCollection))
            {
                // Per-remote subfolder under the XML folder, joined with a Windows backslash.
                return def._xmlDirPath + remoteName + "\\" + Define.sprlogInfo_Xml_f;
            }
            else if (dataType == typeof(AllSprSettingsDataCollection))
            {
                return def._xmlDirPath + remoteName + "\\" + Define.sprSettingsInfo_Xml_f;
            }
            // Any other type gives null, so callers must check the result.
            return null;
        }

        /// <summary>登録されている子機名の一覧（RemoteInfo.xml の順）</summary>
        private List<string> RetRemoteNameList()
        {
            List<string> names = new List<string>();
            // Reads the file on every call; a missing or unreadable file gives an empty list.
            MyXmlSerializeFunc<RemoteInfoCollection> xmlData = new MyXmlSerializeFunc<RemoteInfoCollection>(def.remoteInfo_Xml);
            RemoteInfoCollection remoteInfoCollection = (RemoteInfoCollection)xmlData.GetXMLObject();
            if (remoteInfoCollection != null)
            {
                foreach (RemoteData remoteData in remoteInfoCollection)
                {
                    names.Add(remoteData.Name);
                }
            }
            return names;
        }

        #region 水やり予定時間
        /// <summary>登録されている全子機の水やり予定時間（子機情報の順）</summary>
        public List<RemoteTimeData> GetAllRemoteTimeDataFileInfo()
        {
            // Built once from every registered remote; it is rebuilt only after
            // ResetRemoteTimeDataBase sets it back to null.
            if (_remoteTimeDataList == null)
            {
                _remoteTimeDataList = new List<RemoteTimeData>();
                foreach (string remoteName in RetRemoteNameList())
                {
                    MyXmlSerializeFunc<RemoteTimeData> xmlData = new MyXmlSerializeFunc<RemoteTimeData>(def.RetReserveTimeInfoFilePath(remoteName));
                    RemoteTimeData remoteTimeData = (RemoteTimeData)xmlData.GetXMLObject();
                    // No readable file for this remote: start with timeSettingsCount entries, all
                    // marked visible.
                    if (remoteTimeData == null)
                    {
                        // 未設定の子機は既定の設定数で作成する
                        remoteTimeData = new RemoteTimeData();
                        for (int i = 0; i < Define.timeSettingsCount; i++)
                        {
                            TimeDataInfo timeDataInfo = new TimeDataInfo();
                            timeDataInfo._isVisiblity = true;
                            remoteTimeData.AllTimeData.Add(timeDataInfo);
                        }
                    }
                    // The name always comes from the registered list, whatever the file holds, so
                    // GetOneRemoteTimeDataFileInfo matches on the registered name.
                    remoteTimeData.Name = remoteName;
                    // 設定数の上限まで非表示の設定で埋める
                    while (remoteTimeData.AllTimeData.Count < Define.MaxTimeSettingsCount)
                    {
                        // Shorter lists are padded up to MaxTimeSettingsCount; longer lists are
                        // left as they are. For example, a file with 3 entries and a maximum of 5
                        // gets 2 added.
                        remoteTimeData.AllTimeData.Add(new TimeDataInfo());
                    }
                    _remoteTimeDataList.Add(remoteTimeData);
                }
            }
            return _remoteTimeDataList;
        }

        /// <summary>指定子機の水やり予定時間（登録されていない場合はnull）</summary>
        public RemoteTimeData GetOneRemoteTimeDataFileInfo(string remoteName)
        {
            // Loads every remote's schedule on first use; the first exact, case-sensitive name
            // match wins.
            foreach (RemoteTimeData remoteTimeData in GetAllRemoteTimeDataFileInfo())
            {
                if (remoteTimeData.Name == remoteName)
                {
                    return remoteTimeData;
                }
            }
            return null;
        }

        /// <summary>指定子機の水やり設定数（表示する設定の数）</summary>
        public int RetAllTimeSettingsCount(string remoteName)
        {
            // Counts only entries whose visibility flag is set; an unregistered name gives 0.
            int count = 0;
            RemoteTimeData remoteTimeData = GetOneRemoteTimeDataFileInfo(remoteName);
            if (remoteTimeData != null)
            {
                foreach (TimeDataInfo timeDataInfo in remoteTimeData.AllTimeData)
                {
                    if (timeDataInfo._isVisiblity)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
        #endregion

        #region 吸い上げデータ
        /// <summary>指定子機の吸い上げデータ（古い順）。ファイルがない場合は空のデータ1件</summary>
        public List<DownLoadDataInfo> GetOneRemoteDownloadDataFileInfo(string remoteName)
        {
            List<DownLoadDataInfo> list;
            // Cached per remote name; a name seen before returns the same list object without
            // touching the disk.
            if (!_downloadDataInfoList.TryGetValue(remoteName, out list))
            {
                list = new List<DownLoadDataInfo>();
                string dirPath = def.RetDownloadDirectory(remoteName);
                if (Directory.Exists(dirPath))
                {
                    string[] files = Directory.GetFiles(dirPath);
                    // Ordinal order of the timestamped names puts the oldest file first. Every
                    // file in the folder is tried; files that cannot be read as DownLoadDataInfo
                    // are skipped.
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        MyXmlSerializeFunc<DownLoadDataInfo> xmlData = new MyXmlSerializeFunc<DownLoadDataInfo>(file);
                        DownLoadDataInfo downLoadDataInfo = (DownLoadDataInfo)xmlData.GetXMLObject();
                        if (downLoadDataInfo != null)
                        {
                            list.Add(downLoadDataInfo);
                        }
                    }
                }
                if (list.Count == 0)
                {
                    // An empty placeholder is added so the list always has at least one element;
                    // IsExistDownloadData reads index 0 without checking the count.
                    list.Add(new DownLoadDataInfo());
                }
                // Reached only after TryGetValue failed, so Add never meets a duplicate key.
                _downloadDataInfoList.Add(remoteName, list);
            }
            return list;
        }

        /// <summary>吸い上げて保存したデータを追加します</summary>
        public void SetRemoteDownloadDataFileInfo(string remoteName, DownLoadDataInfo downLoadDataInfo)
        {
            List<DownLoadDataInfo> list;
            // Appends only when this remote is already cached; otherwise nothing happens and the
            // next load reads the saved file from disk.
            if (_downloadDataInfoList.TryGetValue(remoteName, out list))
            {
                // ファイルがない時の空のデータは置き換える
                if (list.Count == 1 && list[0].DownloadData == "")
                {
                    // A single entry with empty DownloadData is taken to be the placeholder from
                    // the load and is removed, so it does not sit ahead of real data.
                    list.Clear();
                }
                list.Add(downLoadDataInfo);
            }
        }

        /// <summary>吸い上げ済みの記録データの最終時刻（子機の内部時刻、なければ0）</summary>
        public uint GetDownloadFileListLastTime(string remoteName)
        {
            // Maximum LastTime over all cached entries; the placeholder or an empty list leaves it
            // at 0.
            uint lastTime = 0;
            foreach (DownLoadDataInfo downLoadDataInfo in GetOneRemoteDownloadDataFileInfo(remoteName))
            {
                if (lastTime < downLoadDataInfo.LastTime)
                {
                    lastTime = downLoadDataInfo.LastTime;
                }
            }
            return lastTime;
        }

        /// <summary>吸い上げ済みの水やり記録の最終時刻（子機の内部時刻、なければ0）</summary>
        public uint GetDownloadFileListLastTime_SprList(string remoteName)
        {
            uint lastTime = 0;
            foreach (DownLoadDataInfo downLoadDataInfo in GetOneRemoteDownloadDataFileInfo(remoteName))
            {
                // DownloadDataRh holds comma-separated numbers; empty pieces such as one from a
                // trailing comma are skipped. For example, "100,250," gives 100 and 250, and the
                // result is 250. A piece that is not a number makes Convert.ToUInt32 throw.
                foreach (string timeStr in downLoadDataInfo.DownloadDataRh.Split(','))
                {
                    if (timeStr != "")
                    {
                        uint time = Convert.ToUInt32(timeStr);
                        if (lastTime < time)
                        {
                            lastTime = time;
                        }
                    }
                }
            }
            return lastTime;
        }

        /// <summary>吸い上げたデータがいずれかの子機にあるか</summary>
        public bool IsExistDownloadData()
        {
            // Loads and caches each remote's records in turn and stops at the first remote whose
            // first entry has data; only index 0 is checked, and with oldest-first order that is
            // the oldest file.
            foreach (string remoteName in RetRemoteNameList())
            {
                if (GetOneRemoteDownloadDataFileInfo(remoteName)[0].DownloadData != "")
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 再読み込み
        /// <summary>保持しているファイルの情報を全て読み込み直します</summary>
        public void ResetAllFileDataBase()
        {
            // Drops the schedule and download caches; the registration info loaded by
            // MyConnectList stays as it is.
            ResetRemoteTimeDataBase();
            ResetDownloadFileDataBase();
        }

        /// <summary>
        /// 吸い上げデータを読み込み直します。
        /// グラフ表示の期間より古いファイルはバックアップフォルダへ、期間内のファイルはDownloadフォルダへ移します。
        /// </summary>
        public void ResetDownloadFileDataBase()
        {
            foreach (string remoteName in RetRemoteNameList())
            {
                // Both moves run for each registered remote before the cache is cleared, so the
                // next load sees the Download folder as it is after the moves.
                BackupData.MoveDownloadFile(remoteName, BackupData.BackupFlag.RestoreID);
                BackupData.MoveDownloadFile(remoteName, BackupData.BackupFlag.BackupID);
            }
            // Clears every remote's entry, including remotes that are no longer registered.
            _downloadDataInfoList.Clear();
        }

        /// <summary>水やり予定時間を読み込み直します</summary>
        public void ResetRemoteTimeDataBase()
        {
            // The next GetAllRemoteTimeDataFileInfo rebuilds from the files; lists that callers
            // already hold stay as the old objects.
            _remoteTimeDataList = null;
        }
        #endregion
    }
}
