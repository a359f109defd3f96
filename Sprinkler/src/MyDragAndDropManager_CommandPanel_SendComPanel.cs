/*
 * Sends settings to a unit when its timer data is dropped on the send command panel, by handing
 * the RemoteTimeData object and the owning window to MySprinklerUty.SendCom_Click. The drop effect
 * is set to None and the event is marked handled first. Items of any other type return without
 * action.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    public class MyDragAndDropManager_CommandPanel_SendComPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private Window              _owner;
        private StackPanel          _itemsControl;
        MyAppData                   myApp   = new MyAppData();

        public MyDragAndDropManager_CommandPanel_SendComPanel(Window w, StackPanel   itemsControl) : base(w)
        {
            _owner          = w;
            _itemsControl   = itemsControl;
            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypePanel = itemsControl;

        }

        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // とりあえずNoneにしておく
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
                // Only a unit's timer data is sent; other sources are ignored.
                if (dataItem.SourceItem.GetType() != typeof(RemoteTimeData))
                {
                    return;
                }
                // Unlike the other command panels here, the whole RemoteTimeData object is passed
                // rather than only its Name.
                MySprinklerUty.SendCom_Click((RemoteTimeData)(dataItem.SourceItem), _owner);


            }
        }

    }
}
