/*
 * Starts watering for a unit when its timer data is dropped on the sprinkler command panel, by
 * calling MySprinklerUty.Sprinkler_ClickImp with the unit's name. The drop effect is set to None
 * and the event is marked handled first, and any other item type is ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    public class MyDragAndDropManager_CommandPanel_SprinklerPanel : MyDragAndDropManager_BasePanel, IMyDrawgAndDropManager<Panel>
    {
        private Window              _owner;
        private StackPanel          _itemsControl;
        MyAppData                   myApp   = new MyAppData();

        public MyDragAndDropManager_CommandPanel_SprinklerPanel(Window w, StackPanel   itemsControl) : base(w)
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

                if (dataItem.SourceItem.GetType() != typeof(RemoteTimeData))
                {
                    return;
                }



                // Only the unit name is passed; unlike the other command panels, no owner window
                // goes with it.
                MySprinklerUty.Sprinkler_ClickImp(((RemoteTimeData)dataItem.SourceItem).Name);



            }
        }

    }
}
