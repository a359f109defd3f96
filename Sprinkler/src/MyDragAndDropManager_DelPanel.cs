/*
 * Deletes a dragged repeater or remote unit after a Yes/No confirmation. The drop handler reads
 * the shared MyDragAndDropItem and branches on its source type. A Connect_Repeater or
 * Connect_Remote is removed from the AllFileDataBase connection list and then, by name, from the
 * matching info collection. A RemoteData or RepeaterData gets a temporary connection object with
 * only its name for the connection-list removal, then is removed from its collection with the
 * owner window. After any confirmed drop the database is reset and the UnitRegist owner updates
 * its layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sprinkler
{
    public class MyDragAndDropManager_DelPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private Window      _owner;
        private StackPanel  _itemsControl;
        private RemoteInfoCollection _remoteInfoCollection;
        private RepeaterInfoCollection _repeaterInfoCollection;

        public MyDragAndDropManager_DelPanel(Window w,
                                                StackPanel                  itemsControl,
                                                RemoteInfoCollection        remoteInfoCollection,
                                                RepeaterInfoCollection      repeaterInfoCollection) : base(w)
        {
            _owner = w;
            _itemsControl = itemsControl;
            _remoteInfoCollection = remoteInfoCollection;
            _repeaterInfoCollection = repeaterInfoCollection;

            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypePanel = itemsControl;

        }


        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // とりあえずNoneにしておく
            AllFileDataBase    myDB     = AllFileDataBase.GetInstance();

            e.Effects = DragDropEffects.None;
            e.Handled = true;
            SetSelectState(sender);

            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                // データの取得
                MyDragAndDropItem   dataItem    = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                if (dataItem == null)
                {
                    return;
                }
                string      tmpMes    = "この子機のデータはシステムから完全に削除されます。\n\n注意！！\n記録データを保存する必要がある場合には削除する前に\n水やりグラフで必要なデータを保存してください。\n\nよろしいですか？";

                MessageBoxImage m_image = MessageBoxImage.Exclamation;

                // The dropped dataItem is only null-checked; every branch below reads the shared
                // _myDragAndDropItem field instead.
                if (MessageBoxResult.Yes == MessageBox.Show(_owner, 
                                tmpMes,
                                "散水レコーダ for Windows",
                                MessageBoxButton.YesNo, 
                                m_image))
                {

                    if (_myDragAndDropItem.SourceItemType == typeof(Connect_Repeater))
                    {
                        // A repeater whose name equals this literal is not removed, yet the reset
                        // and relayout below still run.
                        if (((Connect_Repeater)(_myDragAndDropItem.SourceItem)).Name != "親機")
                        {
                            // 削除
                            myDB.MyConnectList.Remove_AllRepeater((Connect_Repeater)(_myDragAndDropItem.SourceItem));

                            // 中継器情報からも削除
                            _repeaterInfoCollection.Del_Repeater(((Connect_Repeater)(_myDragAndDropItem.SourceItem)).Name);
                        }
                    }
                    else if (_myDragAndDropItem.SourceItemType == typeof(Connect_Remote))
                    {
                        // ポップアップメニューより削除
                        // 削除
                        myDB.MyConnectList.Remove_Remote((Connect_Remote)(_myDragAndDropItem.SourceItem));

                        // 子機情報からも削除
                        _remoteInfoCollection.Del_Remote(((Connect_Remote)(_myDragAndDropItem.SourceItem)).Name);
                    }
                    else if (_myDragAndDropItem.SourceItemType == typeof(RemoteData))
                    {
                        // 子機情報一覧より削除
                        // 削除
                        Connect_Remote  tmpRemote   = new Connect_Remote();
                        // The connection-list removal takes a Connect_Remote, so a new one is
                        // built holding only this unit's name.
                        tmpRemote.Name              = ((RemoteData)(_myDragAndDropItem.SourceItem)).Name;
                        myDB.MyConnectList.Remove_Remote(tmpRemote);

                        // 子機情報からも削除
                        _remoteInfoCollection.Del_Remote((RemoteData)(_myDragAndDropItem.SourceItem), _owner);
                    }
                    else if (_myDragAndDropItem.SourceItemType == typeof(RepeaterData))
                    {
                        // 中継器情報一覧より削除
                        // 削除
                        Connect_Repeater    tmpRepeater = new Connect_Repeater();
                        // As with the remote case, a new Connect_Repeater carries only the name
                        // into the connection-list removal.
                        tmpRepeater.Name                = ((RepeaterData)(_myDragAndDropItem.SourceItem)).Name;
                        myDB.MyConnectList.Remove_AllRepeater(tmpRepeater);

                        // 中継器情報からも削除
                        _repeaterInfoCollection.Del_Repeater((RepeaterData)(_myDragAndDropItem.SourceItem), _owner);
                    }
                    else
                    {
                        // An unknown source type shows a failure message, but the database reset
                        // and relayout below still run.
                        MessageBox.Show(_owner, 
                                        "削除に失敗しました。",
                                        "散水レコーダ for Windows",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                    }

                    // DBの初期化
                    myDB.ResetAllFileDataBase();

                    ((UnitRegist)_owner).UnitRegist_UpdateLayout();

                }
                else
                {
                    // On No nothing is removed, and the selection state is set again.
                    SetSelectState(sender);
                }
            }
        }

        public bool IsMouseOver(Visual target)
        {
            return true;


        }

    }
}
