/*
 * Tests the XML files in the data folder and the AllFileDataBase singleton that reads them. Each
 * test starts from an emptied folder and writes unit lists, schedules or download files as the
 * program saves them. It then checks what the serializer and the database read back. Tests that
 * register units give each one its folder first, because the database looks there for schedules
 * and downloads.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommonUty;
using Xunit;

namespace Sprinkler.Tests
{
	/// <summary>
	/// The data folder (xmldata~system beside Sprinkler.exe) and AllFileDataBase are shared, so
	/// these tests run one at a time and each starts from an empty folder.
	/// </summary>
	[CollectionDefinition("Data folder", DisableParallelization = true)]
	public class DataFolderCollection { }

	[Collection("Data folder")]
	public class PersistenceTests : IDisposable
	{
		/// <summary>
		/// Define supplies the folder and file paths shared by these tests and the code under test.
		/// </summary>
		readonly Define _def = new Define();

		public PersistenceTests()
		{
			// Deleting before recreating keeps leftovers from an interrupted run from leaking into
			// the test.
			if (Directory.Exists(_def._xmlDirPath)) Directory.Delete(_def._xmlDirPath, true);
			Directory.CreateDirectory(_def._xmlDirPath);
		}

		public void Dispose()
		{
			Directory.Delete(_def._xmlDirPath, true);
		}

		static RemoteData Remote(string name, uint serial)
		{
			var remote = new RemoteData { Name = name };
			// Only the name and serial vary; group, address and channel are fixed.
			remote.Data.SerialID = serial; remote.Data.GroupID = 1; remote.Data.AddrID = 3; remote.Data.ChannelID = 5;
			return remote;
		}

		/// <summary>Registers units in RemoteInfo.xml and makes their folders, as Add_RemoteXML leaves them.</summary>
		void Register(params string[] names)
		{
			var remotes = new RemoteInfoCollection();
			foreach (var name in names)
			{
				// Every unit registered here gets serial 2000; tests using Register never check
				// serials.
				remotes.Add(Remote(name, 2000));
				Directory.CreateDirectory(_def.RetDownloadDirectory(name));
			}
			new MyXmlSerializeFunc<RemoteInfoCollection>(_def.remoteInfo_Xml).SetXMLObject(remotes);
		}

		[Fact]
		public void UnitListsRoundTripThroughTheirXmlFiles()
		{
			var remotes = new RemoteInfoCollection { Remote("畑A", 2003), Remote("畑B", 2004) };
			new MyXmlSerializeFunc<RemoteInfoCollection>(_def.remoteInfo_Xml).SetXMLObject(remotes);
			var repeaters = new RepeaterInfoCollection { new RepeaterData { Name = "中継1" } };
			new MyXmlSerializeFunc<RepeaterInfoCollection>(_def.repeaterInfo_Xml).SetXMLObject(repeaters);

			// App.SetRemoteInfoListData / SetRepeaterInfoListData read them back this way.
			var loaded = (RemoteInfoCollection)new MyXmlSerializeFunc<RemoteInfoCollection>(_def.remoteInfo_Xml).GetXMLObject();
			Assert.Equal(new[] { "畑A", "畑B" }, loaded.Select(r => r.Name));
			// RetSerialNum looks the serial up by name, so 畑B gives 2004.
			Assert.Equal(2004u, loaded.RetSerialNum("畑B"));
			var loadedRepeaters = (RepeaterInfoCollection)new MyXmlSerializeFunc<RepeaterInfoCollection>(_def.repeaterInfo_Xml).GetXMLObject();
			Assert.Equal("中継1", loadedRepeaters.Single().Name);
		}

		[Fact]
		public void MissingListFileGivesNullSoAppStartsAnEmptyList()
		{
			// The folder was just emptied, so this file cannot exist.
			Assert.Null(new MyXmlSerializeFunc<ParentInfoCollection>(_def.parentInfo_Xml).GetXMLObject());
		}

		[Fact]
		public void FileOfAnotherKindGivesNullSoOpeningItAsAGraphStopsQuietly()
		{
			// Register writes a unit list to remoteInfo_Xml, so reading that file as a download
			// gives null instead of throwing.
			Register("畑A");
			// GraphWindow's Open reads the chosen file this way (MakeGraphData.XmlDataToBuf).
			Assert.Null(new MyXmlSerializeFunc<DownLoadDataInfo>(_def.remoteInfo_Xml).GetXMLObject());
		}

		[Fact]
		public void UnitTimesAreUtcSecondsSince1970()
		{
			var uty = new CommonUtyClass();
			var instant = new DateTime(2013, 1, 12, 2, 12, 26, DateTimeKind.Utc);

			// Both converters give the same Unix seconds for one instant, whether it is passed as
			// UTC or as local time.
			Assert.Equal(1357956746u, uty.ChgDateTimeToSR(instant));
			Assert.Equal(1357956746u, uty.ChgDateTimeToSR_Local(instant.ToLocalTime()));
			// The DateTime that comes back converts to UTC as the original instant.
			Assert.Equal(instant, uty.ChgTimeSRToDateTime(1357956746u).ToUniversalTime());
		}

		[Fact]
		public void DatabaseFindsEachUnitsScheduleInRegistrationOrder()
		{
			Register("畑A", "畑B");
			// 畑A's schedule is saved as the settings screen saves it; 畑B has none yet.
			var saved = new RemoteTimeData { Name = "畑A" };
			// TimeInfo 2160 is 6 × 360, or 6:00, and 6480 is 18:00; the third row is left at its
			// defaults and hidden.
			saved.AllTimeData.Add(new TimeDataInfo { TimeInfo = 2160, IsChecked = true, _isVisiblity = true });
			saved.AllTimeData.Add(new TimeDataInfo { TimeInfo = 6480, _isVisiblity = true });
			saved.AllTimeData.Add(new TimeDataInfo());
			// SetTimeInfo writes the schedule file whose existence is checked next.
			saved.SetTimeInfo();
			Assert.True(File.Exists(_def.RetReserveTimeInfoFilePath("畑A")));

			var db = AllFileDataBase.GetInstance();
			// The reset makes the shared singleton reread the folder instead of keeping data from
			// an earlier test.
			db.ResetRemoteTimeDataBase();
			Assert.Equal(new[] { "畑A", "畑B" }, db.GetAllRemoteTimeDataFileInfo().Select(t => t.Name));
			var a = db.GetOneRemoteTimeDataFileInfo("畑A");
			Assert.Equal(2160, a.AllTimeData[0].TimeInfo);
			Assert.True(a.AllTimeData[0].IsChecked);
			// The count 2 matches the two rows marked visible; the default third row is not
			// counted.
			Assert.Equal(2, db.RetAllTimeSettingsCount("畑A"));
			// Room for the detail screen to add settings up to the maximum.
			Assert.Equal(Define.MaxTimeSettingsCount, a.AllTimeData.Count);
			// A unit with no saved schedule reports the default count.
			Assert.Equal(Define.timeSettingsCount, db.RetAllTimeSettingsCount("畑B"));
			// A name not in the unit list gives null, not an empty schedule.
			Assert.Null(db.GetOneRemoteTimeDataFileInfo("未登録"));
		}

		/// <summary>
		/// DownloadDataRh holds the watering start times, and SetXmlData saves the file into the
		/// unit's download folder.
		/// </summary>
		static void Download(string name, uint lastTime, string sprTimes)
		{
			var data = new DownLoadDataInfo();
			data.RemoteName = name;
			data.LastTime = lastTime;
			data.Interval = 600;
			data.DownloadData = "20.0,21.0";
			data.DownloadData2 = "15.0,15.0";
			data.DownloadData3 = "5.5,6.0";
			data.DownloadDataRh = sprTimes;
			data.DownloadDataRhSecCount = "60";
			data.SetXmlData(name);
		}

		[Fact]
		public void DatabaseFindsDownloadFilesAndTheirLastTimes()
		{
			// A name unique to this run, so no earlier entry in the shared database can match it.
			string name = "畑" + Guid.NewGuid().ToString("N").Substring(0, 6);
			Register(name);
			var db = AllFileDataBase.GetInstance();

			Download(name, 1357956000u, "1357950000");
			Thread.Sleep(20);
			Download(name, 1357960000u, "1357958000");

			Assert.Equal(2, Directory.GetFiles(_def.RetDownloadDirectory(name)).Length);
			var files = db.GetOneRemoteDownloadDataFileInfo(name);
			// Files are returned oldest first, ordered by LastTime.
			Assert.Equal(new[] { 1357956000u, 1357960000u }, files.Select(f => f.LastTime));
			Assert.Equal(1357960000u, db.GetDownloadFileListLastTime(name));
			// The watering list's last time comes from the newest file's DownloadDataRh, not from
			// its LastTime.
			Assert.Equal(1357958000u, db.GetDownloadFileListLastTime_SprList(name));
		}

		[Fact]
		public void UnitWithoutDownloadsGivesOneEmptyEntryAndTimeZero()
		{
			string name = "畑" + Guid.NewGuid().ToString("N").Substring(0, 6);
			Register(name);
			var db = AllFileDataBase.GetInstance();

			// MySprinklerUty.GraphPanel_ClickImp reads entry [0]; ComStateDlg then asks from time 0.
			Assert.Equal("", db.GetOneRemoteDownloadDataFileInfo(name)[0].DownloadData);
			// Zero means the next download asks for everything from the start.
			Assert.Equal(0u, db.GetDownloadFileListLastTime(name));
			Assert.Equal(0u, db.GetDownloadFileListLastTime_SprList(name));
		}
	}
}
