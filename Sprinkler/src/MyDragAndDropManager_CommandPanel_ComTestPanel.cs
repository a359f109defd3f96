/*
 * Runs a radio communication test on a remote unit that is dropped onto the command panel. The
 * drop handler accepts only a Connect_Remote source and looks up its route in the AllFileDataBase
 * connection list. If the unit's RemoteData shows it is not registered, a repair dialog is offered
 * first, and its result decides whether the test runs. ComFunc_USB.RemoteComTest fills per-hop
 * arrays. Success stores the RSSI readings and failure clears the unit's wireless image. Either
 * way the owning UnitRegist window then updates its layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WaterSpCLRDLL;

namespace Sprinkler
{
    public class MyDragAndDropManager_CommandPanel_ComTestPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        /// <summary>
        /// _owner is the parent for message boxes and is also cast to UnitRegist after a test, so
        /// the window given here must be a UnitRegist whenever a test runs.
        /// </summary>
        private Window              _owner;
        private StackPanel          _itemsControl;
        private RemoteInfoCollection      _remoteInfoCollection;
        private RepeaterInfoCollection    _repeaterInfoCollection;

        public MyDragAndDropManager_CommandPanel_ComTestPanel(Window w,
                                                StackPanel          itemsControl,
                                                RemoteInfoCollection    remoteInfoCollection, 
                                                RepeaterInfoCollection  repeaterInfoCollection) : base(w)
        {
            _owner = w;
            _itemsControl = itemsControl;
            _remoteInfoCollection = remoteInfoCollection;
            _repeaterInfoCollection = repeaterInfoCollection;

            // Takes the item from MyDragAndDropItem.GetInstance, which every manager in this
            // document also calls for its own _myDragAndDropItem.
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypePanel = itemsControl;

        }

        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // とりあえずNoneにしておく
            e.Effects = DragDropEffects.None;
            // Marking the event handled stops the routed Drop event from bubbling to parent
            // elements.
            e.Handled = true;
            SetSelectState(sender);

            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                // データの取得
                MyDragAndDropItem   dataItem        = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                // Only a remote unit from the connection view can be tested; any other source ends
                // the drop here with the effect still None.
                Connect_Remote     targetConnectRemote   = dataItem.SourceItem as Connect_Remote;
                if(targetConnectRemote == null)
                {
                    return;
                }
                if (dataItem == null)
                {
                    return;
                }

                AllFileDataBase    myDB     = AllFileDataBase.GetInstance();

                // The route is found by unit name; with no route nothing is sent and no message
                // appears.
                RegistRouteInfo RouteInfo = myDB.MyConnectList.GetRouteInfo(targetConnectRemote.Name);
                if (RouteInfo != null)
                {
                    ComFunc_USB hidComFunc = new ComFunc_USB();

                    // Each array has one slot per hop up to DefMAXHOP_COUNT and is passed by ref
                    // for RemoteComTest to fill.
                    ushort[]     sendEverytimerCounter = new ushort[WaterSpCLR.DefMAXHOP_COUNT];
                    ushort[]     recordTotalCounter    = new ushort[WaterSpCLR.DefMAXHOP_COUNT];

                    sbyte[]      recordRssi         = new sbyte[WaterSpCLR.DefMAXHOP_COUNT];

                    DataInfo    di              = new DataInfo();

                    MyAppData   myApp   = new MyAppData();
                    RemoteData  remoteData = myApp.MyRemoteInfoCollection.RetRemoteData(targetConnectRemote.Name);
                    // IsOk starts true, so a unit with no RemoteData entry is tested directly;
                    // only a known but unregistered unit goes through the repair step.
                    bool        IsOk     = true;
                    if(remoteData != null)
                    {
                        IsOk    = remoteData.IsRegist;
                        if (IsOk == false)
                        {
                            if (MessageBoxResult.OK == MessageBox.Show(
                                                                        "この子機は再登録して無線通信ができる状態にする必要があります。\n\n[OK]ボタンをクリックして子機本体を登録モードにしてください。",
                                                                        "散水レコーダ for Windows",
                                                                        MessageBoxButton.OKCancel,
                                                                        MessageBoxImage.Exclamation))
                            {
                                RegistRouteInfo tmpRI = myDB.MyConnectList.GetRouteInfo(remoteData.Name); // クロジック用
                                // The route handed to the repair dialog has its HopLength lowered
                                // by one, e.g. 3 becomes 2.
                                tmpRI.HopLength--;
                                ComStateDlg comDlg = new ComStateDlg(null, remoteData, tmpRI, ComStateDlg.ComKindFunc.RepairRemoteWindowID);
                                comDlg.ShowDialog();
                                // The dialog's thread result decides whether the test goes ahead;
                                // choosing Cancel on the prompt leaves IsOk false and skips both
                                // the test and the relayout.
                                IsOk    = comDlg.ThreadResult;
                            }
                        }
                    }

                    if (IsOk == true)
                    {
                        // The current override cursor is saved so each branch can restore it
                        // before its message box, keeping the wait cursor only during the blocking
                        // test call.
                        Cursor  myCursor    = Mouse.OverrideCursor;
                        Mouse.OverrideCursor            = Cursors.Wait;

                        int errorNo = 0;

                        // errorNo is passed by ref, and the failure branch turns its value into
                        // message text through Define.GetErr.
                        if (hidComFunc.RemoteComTest(RouteInfo, ref sendEverytimerCounter, ref recordTotalCounter, ref recordRssi, ref di, ref errorNo))
                        {
                            // Stores the RSSI readings against the unit name together with the
                            // route's hop length.
                            myDB.MyConnectList.SetComTestResult(targetConnectRemote.Name, recordRssi, RouteInfo.HopLength);

                            Mouse.OverrideCursor        = myCursor;

                            MessageBox.Show(_owner,
                                    "通信が終わりました。",
                                    "散水レコーダ for Windows",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);

                        }
                        else
                        {
                            // After a failed test the stored wireless image for this unit is
                            // cleared before the error is shown.
                            myDB.MyConnectList.ClearWirImage(targetConnectRemote.Name);

                            Mouse.OverrideCursor = myCursor;
                            Define  def = new Define();
                            MessageBox.Show(_owner,
                                            def.GetErr(errorNo),
                                            "散水レコーダ for Windows",
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Exclamation);
                        }
                        ((UnitRegist)_owner).UnitRegist_UpdateLayout();


                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any target without doing a hit test.
        /// </summary>
        public bool IsMouseOver(Visual target)
        {
            return true;


        }

    }
}
