using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Schema;

namespace Sprinkler {
	/// <summary>
	/// 子機、中継器のグループIDを自動生成するクラス
	/// </summary>
	public class RemoteGroupInfo {
		#region ========= データクラスのオーバーライド ======
		public class AllGroupData : System.Collections.ObjectModel.ObservableCollection<OneGroupData> {
			public AllGroupData() {
			}
		}
		/// <summary>
		/// アドレスIDの順に並べるための比較クラス
		/// </summary>
		public class MyDataListSortClass : IComparer<DataInfo> {
			/// <summary>
			/// The ushort operands are promoted to int, so the difference cannot overflow. It
			/// orders items by ascending AddrID.
			/// </summary>
			public int Compare( DataInfo x, DataInfo y ) {
				return ( x.AddrID - y.AddrID );
			}
		}
		#endregion

		MyAppData myApp = new MyAppData();
		private AllGroupData _allGroupData;
		/// <summary>
		/// Built during type initialization, so it reflects the data at first use. Call
		/// CreateGroupInfo after the unit lists change.
		/// </summary>
		private static RemoteGroupInfo _remoteGroupInfo = new RemoteGroupInfo();
		private ParentInfoCollection __prtInfo;
		private RemoteInfoCollection __rmtInfo;
		private RepeaterInfoCollection __rptInfo;
		private List<List<DataInfo>> _dataInfoList = new List<List<DataInfo>>( );

		#region __ public Child Functions ______________
		//     コンストラクタ処理
		/// <summary>
		/// 子機、中継器のグループIDを自動生成するクラスのコンストラクタ
		/// </summary>
		public RemoteGroupInfo() {
			_allGroupData = new AllGroupData( );
			CreateGroupInfo( );
		}
		//
		//  設定ソフトのシングルトン作成処理
		/// <summary>
		/// 子機、中継器のグループIDを自動生成するクラスのインスタンスを返す
		/// </summary>
		/// <returns>クラスのインスタンス</returns>
		public static RemoteGroupInfo GetInstance() {
			return _remoteGroupInfo;
		}
		//
		//  今の親機情報でグループ情報を作成する
		/// <summary>
		/// 現在の親機の設定情報からグループ情報を作成する。
		/// </summary>
		public void CreateGroupInfo() {
			__prtInfo  = myApp.MyParentInfoCollection;
			__rmtInfo = myApp.MyRemoteInfoCollection;
			__rptInfo = myApp.MyRepeaterInfoCollection;
			SetGroupInfo( );
		}
		//
		//  現在のグループ情報からグループおよびチャンネルを求める
		/// <summary>
		/// 現在の親機設定情報から、「次」にふさわしいグループおよびチャンネルを返す。
		/// </summary>
		/// <returns>次のグループ、チャンネル</returns>
		public OneGroupData GetGroupInfo() {
			OneGroupData retGroup = new OneGroupData();
			ushort GroupID = 65535, ChannelID = 65535;

			if ( IsNextGroup() == true ) {
				// 既存のグループに登録できないので、次のグループを作成する
				if ( (GroupID = AddGroupID()) >= 0 ) {
					retGroup.GroupID = GroupID;
				} else {
					return null;
				}
				if ( (ChannelID = AddGroupFreq()) >= 0 ) {
					retGroup.ChannelID = ChannelID;
				} else {
					return null;
				}
				return retGroup;
			} else {
				// When no new group is needed, the most recently added group is returned. More
				// than 60 groups gives null.
				if ( _allGroupData.Count <= Define.MAXGROUP ) {
					return _allGroupData[_allGroupData.Count - 1];	// 現在のグループを返す
				}
			}
			return null;	// エラー
		}
		//
		//  子機登録時に使う次の番号を導き出す
		/// <summary>
		/// 指定グループの子機登録時に使う次の番号（アドレスID）を求める。
		/// </summary>
		/// <param name="groupID">グループID</param>
		/// <returns>アドレス</returns>
		public int GetNextNewRemoteAddrID( ushort groupID ) {
			// Only the first list in _dataInfoList is examined, because the loop returns on its
			// first pass. It returns the lowest free address in 1–60. For example, addresses 1, 2,
			// 3 and 5 give 4. With all 60 taken it warns and returns 59.
			int nextAddrID;
			foreach ( OneGroupData item in _allGroupData )
			{
				if ( item.GroupID == groupID ) {
					nextAddrID = 2;	// 番号は１～６０まだが、２～ ６０で払い出す
					if ( _dataInfoList.Count  == 0 ) {		// 着地していないから比べようがない。
						return nextAddrID;
					} else {
						foreach ( List<DataInfo> list in _dataInfoList ) {
							if ( list.Count == 1 ) {
								nextAddrID = 2;
							} else {
								int[] intArr = new int[60];	// ６０番まで
								for ( int h = 0; h < 60; h++ ) {
									foreach ( DataInfo data in list ) {
										if ( data.AddrID == h + 1 )	intArr[h] = 1;
									}
								}
								for ( int h = 0; h < 60; h++ ) {
									if ( intArr[h] == 0 ) {
										nextAddrID = h + 1;
										break;
									}
								}
								// All 60 taken: on to the warning below.
								if ( intArr[nextAddrID - 1] == 1 )	break;
							}
							return nextAddrID;
						}
					}
				}
			}
			//
			// 登録数の最大を超えたので、警告を出力。59 を返す
			//
			System.Windows.MessageBox.Show( "登録数の最大を超えたため、これ以上、登録はできません。",
							"散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning );
			// Reached when groupID matches no known group or every address is taken.
			return 59;
		}
		#endregion
		#region __ private Child Functions __________
		//
		//  グループ情報を設定する処理
		private void SetGroupInfo() {
			int cnt = 0;
			_dataInfoList.Clear( );
			_dataInfoList.Add( RetModuleList( ) );

			// Returning before the Clear below keeps the previous group data when there are no
			// modules.
			if ( _dataInfoList.Count == 61 )	return;
			if ( _dataInfoList[0].Count  == 0 )	return;

			int dataIndex;
			_allGroupData.Clear();
			foreach ( List<DataInfo> list in _dataInfoList ) {
				dataIndex = 0;
				// Parents are added first, so index 0 is the parent. When other units exist, the
				// group and channel are read from index 1, the first remote.
				if ( list.Count == 1 )	// 子機数０だから
					dataIndex = 0;
				else if ( list.Count > 1 )
					dataIndex = 1;	// 親機情報があるので追加
				else
					return;	// list のＩｔｅｍ数が０ということはあり得ない。

				OneGroupData onegroup = new OneGroupData();
				onegroup.GroupID = list[dataIndex].GroupID;
				onegroup.ChannelID = list[dataIndex].ChannelID;
				_allGroupData.Add( onegroup );
				// For example, one parent, 3 remotes and 1 repeater give a count of 4.
				_allGroupData[cnt++].RemoteDataCount = list.Count - 1;	// 親機を除くので(-1)が入る
			}
		}
		//
		// 親機、子機、中継器のデータを1つのリストにまとめる
		private List<DataInfo> RetModuleList() {
			// The order parents, remotes, repeaters is required, because SetGroupInfo reads by
			// position.
			List<DataInfo> ModuleList = new List<DataInfo>();

			for ( int i = 0; i < __prtInfo.Count; i++ ) {
				ModuleList.Add( __prtInfo[i].Data );
			}
			for ( int i = 0; i < __rmtInfo.Count; i++ ) {
				ModuleList.Add( __rmtInfo[i].Data );
			}
			for ( int i = 0; i < __rptInfo.Count; i++ ) {
				ModuleList.Add( __rptInfo[i].Data );
			}
			return ( ModuleList );
		}
		//
		//  新規グループID探し
		private ushort AddGroupID() {
			ArrayList ary = new ArrayList();
			ushort retVal = 65535;
			// 0 - 59が埋まっているかを確認する
			ary = MakeRandomArray_GroupID( );

			// 1200 means no free ID in 0–59, and 1100 means the random pick failed. Both lie above
			// the valid ID range.
			if ( ary.Count == 0 ) {
				// ERROR: グループIDの空き領域が無い
				return ( Define.ERRCODE_MAXGROUP );
			}
			retVal = GetRandomNum( ary );
			if ( retVal == 65535 ) {
				// ERROR: ランダム関数を抜けた
				return ( 1100 );
			}
			return retVal;
		}
		//
		//  新規チャンネル探し
		private ushort AddGroupFreq() {
			ArrayList ary = new ArrayList();
			ushort retVal = 65535;
			// 22MHz, 35MHz, 47MHz, 60MHz, 72MHz, 85MHz, 97MHz, 110MHz
			// 122MHz, 135MHz, 147MHz, 160MHz, 172MHz, 185MHz, 197MHz, 210MHz
			// 222MHz, 235MHz, 247MHz
			ary = MakeRandomArray_Freq();

			retVal = GetRandomNum( ary );
			if ( retVal == 65535 ) {
				// ERROR: ランダム関数を抜けた
				return 1100;
			}
			return retVal;
		}
		//
		//  新規グループが必要かどうか
		private bool IsNextGroup() {
			// A new group is needed when none exist, or when every one of fewer than 60 groups
			// already holds 60 units. At 60 or more groups it warns and returns false.
			if ( _allGroupData.Count > 0 ) {
				if ( _allGroupData.Count < Define.MAXGROUP ) {
					for ( int i = 0; i < _allGroupData.Count; i++ ) {
						if ( _allGroupData[i].RemoteDataCount < 60 ) {
							return false;
						}
					}
				}else{
					System.Windows.MessageBox.Show( "登録数の最大を超えたため、これ以上、登録はできません。",
									"散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning );
					return false;
				}
			}
			return true;
		}
		//
		//  グループID、チャンネル探し（ランダム抽出）
		private ushort GetRandomNum( ArrayList array ) {
			// A new Random is seeded from the clock on each call. The array must not be empty,
			// which is why AddGroupID checks the count before calling.
			Random rnd = new Random();
			ushort retVal = 65535;
			if ( ( retVal = ( ushort )rnd.Next( array.Count ) ) >= 0 ) {
				return ( Convert.ToUInt16( array[retVal].ToString() ) );
			}
			return retVal;
		}
		/// <summary>
		/// グループID配列生成
		/// </summary>
		private ArrayList MakeRandomArray_GroupID() {
			ArrayList arr = new ArrayList();
			bool existsFlg = false;

			// Candidates are the IDs 0–59 that no existing group uses. Existing groups 0, 1 and 5
			// leave 57 candidates.
			for ( int i = 0; i < 60; i++ ) {
				foreach ( OneGroupData item in _allGroupData ) {
					if ( i == item.GroupID ) {
						existsFlg = true;
						break;
					}
				}
				if ( ! existsFlg ) {
					arr.Add( i );
				}
				existsFlg = false;
			}
			return arr;
		}
		//
		//  チャンネル配列生成
		private ArrayList MakeRandomArray_Freq() {
			ArrayList arr = new ArrayList();
			// channelID 22MHz, 35MHz, 47MHz, 60MHz, 72MHz, 85MHz, 97MHz, 110MHz
			// 122MHz, 135MHz, 147MHz, 160MHz, 172MHz, 185MHz, 197MHz, 210MHz
			// 222MHz, 235MHz, 247MHz
			//
			int[] freq = new int[] { 22, 35, 47, 60, 72, 85, 97, 110, 122, 135, 147, 160, 172, 185, 197, 210, 222, 235, 247 };
			bool existsFlg = false;

			for ( int i = 0; i < freq.Length; i++ ) {
				foreach ( OneGroupData item in _allGroupData ) {
					if ( freq[i] == item.ChannelID ) {
						existsFlg = true;
						break;
					}
				}
				if ( !existsFlg ) {
					arr.Add( freq[i] );
				}
				existsFlg = false;
			}

			// When all 19 channels are taken, every channel becomes a candidate, so a channel is
			// always returned.
			if ( arr.Count == 0 ) {
				// チャンネルが満杯なので、全チャンネルを候補にする
				for ( int i = 0; i < freq.Length; i++ ) {
					arr.Add( freq[i] );
				}
			}
			return arr;
		}
		#endregion
	}
}
