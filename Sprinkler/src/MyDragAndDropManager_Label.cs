/*
 * Makes a Label a drop target. When the shared drag item's source type is DataListMargeObject, the
 * drop records this label as both the target type and the target item on the shared
 * MyDragAndDropItem. Items of other source types leave the shared item unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    public class MyDragAndDropManager_Label : MyDragAndDropManager_BaseLabel, IMyDrawgAndDropManager<Label>
    {
        private Window      _owner;
        private System.Windows.Controls.Label _itemsControl;

        public MyDragAndDropManager_Label(Window w, System.Windows.Controls.Label  itemsControl) : base(w)
        {
            _owner = w;
            _itemsControl = itemsControl;

            _myDragAndDropItem = MyDragAndDropItem.GetInstance();

            TypeLabel = itemsControl;

        }


        public override void typeView_Drop(object sender, DragEventArgs e)
        {
            // Unlike the panel managers, this handler leaves e.Effects and e.Handled unchanged.
            SetSelectState(sender);

            if (e.Data.GetDataPresent(typeof(MyDragAndDropItem)))
            {
                // データの取得
                MyDragAndDropItem dataItem = e.Data.GetData(typeof(MyDragAndDropItem)) as MyDragAndDropItem;
                if (dataItem == null)
                {
                    return;
                }

                if (_myDragAndDropItem.SourceItemType == typeof(DataListMargeObject))
                {
                    // 異なるタイプの時はターゲットは必ずLabel クラスに限定
                    _myDragAndDropItem.TargetType = typeof(Label);
                    _myDragAndDropItem.TargetItem = _itemsControl;

                }

            }


        }
    }
}
