/*
 * Holds per-remote sprinkler log data for XML storage: each entry pairs a remote name with a list
 * of time records, and the collection saves itself to a file path derived from its RemoteName.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;


namespace Sprinkler
{
	public class AllSprLogFileData
	{
		public AllSprLogFileData()
		{
			OneSprLog = new ObservableCollection<OneSprLogFileData>();
		}

		public string RemoteName
		{
			get;
			set;
		}

		[XmlArray]
		public ObservableCollection<OneSprLogFileData> OneSprLog
		{
			get;
			set;
		}
	}
	

	public class OneSprLogFileData
	{
		private Define def = new Define();

		public OneSprLogFileData()
		{
		}

		/// <summary>
		///  散水器あるいは無線親機側の時刻
		/// </summary>
		public uint Time
		{
			get; set;
		}

		public ushort TimeCount
		{
			get; set;
		}
	}

	// Xml保存ファイル
	[XmlRootAttribute("SprLogFileInfo")]
	public class SprLogFileInfoCollection : ObservableCollection<AllSprLogFileData>
	{
		private MyXmlSerializeFunc<SprLogFileInfoCollection> _myXmlData;
		private string _remoteName;
		Define def = new Define();

		public SprLogFileInfoCollection()
		{
		}

		public string RemoteName
		{
			set
			{
				// Setting the name also rebuilds the serializer from AllFileDataBase's path for
				// this name; SetXmlData needs this done first, with an AllFileDataBase instance
				// present.
				_remoteName = value;
				var instance = AllFileDataBase.GetInstance();
				if (instance != null)
				{
					string path = instance.CreateRemoteNameFullPath(_remoteName, this.GetType());
					_myXmlData = new MyXmlSerializeFunc<SprLogFileInfoCollection>(path);
				}
			}
			get { return _remoteName; }
		}

		public void SetXmlData()
		{
			_myXmlData.SetXMLObject(this);
		}

		/// <summary>
		/// 指定された時刻が散水サーバーの時刻の場合、散水サーバーの時刻をローカルの時刻に変換する
		/// </summary>
		public uint RetSprinklerLocalTime( uint crtTime , uint progress,uint sprTime_progress)
		{
			// Shifts crtTime back by the progress not matched by sprTime_progress: 1000 - (300 -
			// 100) = 800; in the default unchecked context a negative difference wraps to the same
			// result.
			return  crtTime - (progress - sprTime_progress);
		}
	}
}
