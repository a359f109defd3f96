/*
 * Starts a data download when a unit's timer data is dropped on the download command panel,
 * passing the unit's name and the owning window to MySprinklerUty.DownloadPanel_Click. Drops of
 * any other item are ignored, and in every case the drop effect is set to None and the event is
 * marked handled.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    public class MyDragAndDropManager_CommandPanel_DownloadDataPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private Window              _owner;
        private StackPanel          _itemsControl;
        MyAppData                   myApp   = new MyAppData();

        public MyDragAndDropManager_CommandPanel_DownloadDataPanel(Window w, StackPanel   itemsControl) : base(w)
        {
            _owner = w;
            _itemsControl = itemsControl;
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

                // The exact type is compared, so an item whose type derives from RemoteTimeData is
                // ignored as well.
                if (dataItem.SourceItem.GetType() != typeof(RemoteTimeData))
                {
                    return;
                }



                MySprinklerUty.DownloadPanel_Click(((RemoteTimeData)dataItem.SourceItem).Name, _owner);



            }
        }


    }
}
