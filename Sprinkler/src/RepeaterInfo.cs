/*
 * Manages the registered repeaters as an observable collection that is saved to XML after each
 * change. Registering reads the connected device's info, rejects a serial already used by a parent
 * and asks before accepting a duplicate repeater serial, then assigns serial, group, channel and
 * the next free address before writing that info back to the device. Each successful add or delete
 * through the owner-aware methods saves the collection and then rebuilds the group info, in that
 * order.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Specialized;

namespace Sprinkler
{
	/// <summary>
	/// One registered repeater: a display name plus device data; ToString returns the name for
	/// display.
	/// </summary>
	public class RepeaterData
	{
		public RepeaterData()
		{
			Data = new DataInfo();
		}

		public string Name { get; set; }

		public override string ToString()
		{
			return Name.ToString();
		}

		public DataInfo Data { get; set; }
	}

	[XmlRootAttribute("RepeaterInfo")]
	public class RepeaterInfoCollection : ObservableCollection<RepeaterData>
	{
		private MyXmlSerializeFunc<RepeaterInfoCollection> _myXmlData;
		Define def = new Define();

		public RepeaterInfoCollection()
		{

			CollectionChanged += OnRepeaterInfoChanged;
			// Binds the serializer to def.repeaterInfo_Xml; every later save of this collection
			// goes through this instance.
			_myXmlData = new MyXmlSerializeFunc<RepeaterInfoCollection>(def.repeaterInfo_Xml);
		}

		private void OnRepeaterInfoChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				RepeaterData child = (RepeaterData)e.NewItems[0];
			}
		}

		/// <summary>
		/// 中継機情報の保存
		/// </summary>
		public bool Add_Repeater(RepeaterData repeaterData, Window owner)
		{
			Boolean retValue = true;
			int statusCode = 0;
			Define def = new Define();
			// The stored item is a fresh object carrying only the caller's name, so repeaterData
			// itself is not modified.
			RepeaterData repeaterDataWrk = new RepeaterData();
			RemoteGroupInfo groupInfo = RemoteGroupInfo.GetInstance();
			repeaterDataWrk.Name = repeaterData.Name;
			// Fills repeaterDataWrk with serial, group, channel and address; a false result skips
			// everything, including the save.
			if ((retValue = IsParentOrSameSerialID(ref repeaterDataWrk)) == true)
			{
				// A duplicate name returns false with a warning before anything is written to the
				// device.
				if (IsExistRepeater(repeaterData.Name) == -1)
				{
					RepeaterCom repeaterCom = new RepeaterCom();
					if (repeaterCom.SetDeviceInfo_Com(repeaterDataWrk.Data, ref statusCode))
					{
						this.Add(repeaterDataWrk);
						MessageBox.Show(owner, "中継機を登録しました。", Define.appName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					else
					{
						MessageBox.Show(owner, def.GetErr(statusCode), Define.appName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
						retValue = false;
					}
				}
				else
				{
					MessageBox.Show("指定された中継機は既に登録されています。", Define.appName, MessageBoxButton.OK, MessageBoxImage.Warning);
					return false;
				}
			}

			// Runs only when the serial check and the device write passed.
			if (retValue)
			{
				_myXmlData.SetXMLObject(this);
				RemoteGroupInfo.GetInstance().CreateGroupInfo();
			}

			return retValue;
		}

		public bool Add_Repeater(ref RepeaterData repeaterData, Window owner)
		{
			// Fills the caller's object through ref but neither adds it to the collection nor
			// saves; returns false when the device write fails.
			Boolean retValue = true;
			int statusCode = 0;
			RemoteGroupInfo groupInfo = RemoteGroupInfo.GetInstance();
			// Unlike the other overload, a duplicate name here returns false without any message.
			if ((retValue = IsParentOrSameSerialID(ref repeaterData)) == true)
			{
				if (IsExistRepeater(repeaterData.Name) == -1)
				{
					RepeaterCom repeaterCom = new RepeaterCom();
					if(repeaterCom.SetDeviceInfo_Com(repeaterData.Data, ref statusCode) == false)
					{
						MessageBox.Show(owner, def.GetErr(statusCode), Define.appName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
						retValue = false;
					}
				}
				else
				{
					return false;
				}
			}

			return retValue;
		}

		public bool Add_RepeaterXML(RepeaterData repeaterData)
		{
			Boolean retValue = true;
			// Adds to the repeater collection of a new MyAppData, then saves this collection and
			// rebuilds group info; the result is always true.
			MyAppData myAppData = new MyAppData();
			myAppData.MyRepeaterInfoCollection.Add(repeaterData);
			{
				_myXmlData.SetXMLObject(this);
				RemoteGroupInfo.GetInstance().CreateGroupInfo();
			}

			return retValue;
		}

		public bool Del_Repeater(RepeaterData repeaterData, Window owner)
		{
			int index;
			Boolean retValue = true;
			// Deleting goes by name, removing the first entry whose name matches exactly.
			if ((index = IsExistRepeater(repeaterData.Name)) >= 0)
			{
				this.RemoveAt(index);
			}
			else
			{
				MessageBox.Show("指定された中継機は登録されていません。", Define.appName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}

			if (retValue)
			{
				_myXmlData.SetXMLObject(this);
				RemoteGroupInfo.GetInstance().CreateGroupInfo();
			}

			return retValue;
		}

		/// <summary>
		/// リストから削除
		/// </summary>
		public bool Del_Repeater(string repeaterName)
		{
			int index;
			Boolean retValue = true;
			// Same as the owner overload, but a missing name returns false with no message.
			if ((index = IsExistRepeater(repeaterName)) >= 0)
			{
				this.RemoveAt(index);
			}
			else
			{
				return false;
			}

			if (retValue)
			{
				_myXmlData.SetXMLObject(this);
				RemoteGroupInfo.GetInstance().CreateGroupInfo();
			}

			return retValue;
		}

		public byte GetRepeaterAddrID(string name)
		{
			foreach (var repeaterData in this)
			{
				if (repeaterData.Name == name)
				{
					// Convert.ToByte throws OverflowException for an AddrID above 255; 255 is
					// returned when no name matches.
					return Convert.ToByte(repeaterData.Data.AddrID);
				}
			}

			return 255;
		}

		/// <summary>
		/// 配列のインデックスを返す
		/// </summary>
		public int IsExistRepeater(string Name)
		{
			// Index of the first exact, case-sensitive name match: for names A, B, C, "B" gives 1;
			// no match gives -1.
			Boolean find = false;
			int index = 0;
			foreach (var repeaterData in this)
			{
				if (repeaterData.Name == Name)
				{
					find = true;
					break;
				}
				index++;
			}

			if (find)
			{
				return index;
			}

			return -1;
		}

		/// <summary>
		/// SerialIDが存在しているか
		/// </summary>
		/// <returns>true:存在している false:存在していない</returns>
		public bool IsExistRepeaterSerialID(UInt32 serialID)
		{
			foreach (var repeaterData in this)
			{
				if (repeaterData.Data.SerialID == serialID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 遠隔操作機の登録が最大値を超えていないか
		/// </summary>
		public bool IsOverMaxRegistCount()
		{
			MyAppData myAppData = new MyAppData();
			// True, with a warning, when repeaters and remotes together equal Define.MAXGROUP.
			if ((this.Count + myAppData.MyRemoteInfoCollection.Count) == Define.MAXGROUP)
			{
				MessageBox.Show("登録数の最大を超えたため、これ以上、登録はできません。", Define.appName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 中継機として登録できるかの判定と自動割り当てアドレスの決定
		/// </summary>
		private bool IsParentOrSameSerialID(ref RepeaterData repeaterData)
		{
			// Reads the connected device's info first; on failure one status code is remapped to
			// another before its message is shown, and registration stops.
			RepeaterCom repeaterCom = new RepeaterCom();
			MyAppData myAppData = new MyAppData();
			RemoteGroupInfo remoteGroupInfo = RemoteGroupInfo.GetInstance();
			OneGroupData groupInfo = remoteGroupInfo.GetGroupInfo();
			int statusCode = 0;
			Define def = new Define();

			//SerialIDの存在チェック　ドングルと親機、中継機に同じものがあるか
			if (repeaterCom.GetDeviceInfo_Com(ref statusCode))
			{
				foreach (var ParentInfo in myAppData.MyParentInfoCollection)
				{
					if (repeaterCom.DeviceInfo.SerialID == ParentInfo.Data.SerialID)
					{
						MessageBox.Show("このワイヤレスドングルは既にこのシステムに親機として登録されています。", Define.appName, MessageBoxButton.OK, MessageBoxImage.Warning);
						return false;
					}
				}

				// A repeater with the same serial under another name only prompts; Yes leaves the
				// loop and registration continues.
				foreach (var repeaterData2 in myAppData.MyRepeaterInfoCollection)
				{
					if (repeaterCom.DeviceInfo.SerialID == repeaterData2.Data.SerialID)
					{
						if (MessageBox.Show("この中継機は既にこのシステムに別の名前で登録されています。\n重複する登録済みの中継機は通信ができなくなります。\n\nよろしいですか？", Define.appName, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
						{
							return false;
						}
						break;
					}
				}
			}
			else
			{
				if (statusCode == 57352)
				{
					statusCode = 57353;
				}
				string errwork = def.GetErr(statusCode);
				MessageBox.Show(errwork, Define.appName, MessageBoxButton.OK, MessageBoxImage.Warning);
				return false;
			}

			// Reached only after a successful read and no refusal; the address is the next free
			// remote address in the current group, converted to UInt16.
			repeaterData.Data.SerialID = repeaterCom.DeviceInfo.SerialID;
			repeaterData.Data.GroupID = groupInfo.GroupID;
			repeaterData.Data.ChannelID = groupInfo.ChannelID;
			repeaterData.Data.AddrID = Convert.ToUInt16(remoteGroupInfo.GetNextNewRemoteAddrID(groupInfo.GroupID));

			return true;
		}
	}
}
