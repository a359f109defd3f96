/*
 * Holds what a drag-and-drop operation refers to in one shared instance: the source and target
 * objects, the items inside them and the type of each. GetInstance returns the object created by
 * the static field initializer on every call, so code starting a drag and code handling the drop
 * can exchange references through it. Values persist until Clear sets all eight properties back to
 * null.
 */
using System;
using System.Windows;

namespace Sprinkler
{
    /// <summary>
    /// ドラッグ＆ドロップ用のアイテム
    /// ドロップ側でドラッグされた情報を取りたいが、ドロップイベントではドラッグ元が取れないため
    /// 元インスタンスの参照値と型情報を持つクラスを持たせる。
    /// Singletonになっている
    /// </summary>
    public class MyDragAndDropItem
    {
        #region dnd component

        /// <summary>
        /// ドラッグしている要素の型
        /// </summary>
        public System.Type SourceType { get; set; }

        /// <summary>
        /// ドラッグしている要素のオブジェクト
        /// </summary>
        public object SourceObject { get; set; }

        /// <summary>
        /// ドロップ先の要素の型
        /// </summary>
        public System.Type TargetType { get; set; }

        /// <summary>
        /// ドロップ先要素のオブジェクト
        /// </summary>
        public object TargetObject { get; set; }

        /// <summary>
        /// ドラッグしている要素の中。Itemsを全部持っていることがある
        /// </summary>
        public System.Type SourceItemType { get; set; }

        /// <summary>
        /// ドラッグしている要素の中には複数のアイテムプロパティがあることがあるので、
        /// その複数持っている要素の参照を取りたい場合はこのSourceItemがそれにあたる
        /// それは、イベント発生時にAdornerが作られていて情報が取れるのであり、
        /// DND終了直前だと、もうAdornerは消されているため、参照しようがない
        /// </summary>
        public object SourceItem { get; set; }

        /// <summary>
        /// ドロップ要素の中。Itemsを全部持っていることがある
        /// </summary>
        public System.Type TargetItemType { get; set; }

        /// <summary>
        /// ドロップ要素の中には複数のアイテムプロパティがあることがあるので、
        /// その複数持っている要素の参照を取りたい場合はこのSourceItemがそれにあたる
        /// それは、イベント発生時にAdornerが作られていて情報が取れるのであり、
        /// DND終了直前だと、もうAdornerは消されているため、参照しようがない
        /// </summary>
        public object TargetItem { get; set; }

        /// <summary>
        /// MyDragAndDropItemのシングルトンメソッド。
        /// </summary>
        /// <returns></returns>
        public static MyDragAndDropItem GetInstance()
        {
            // Returns the same static instance on every call; the class still has an implicit
            // public constructor, and instances made with it do not share this state.
            return myDragAndDropItem;
        }

        /// <summary>
        /// Initialized once, before the type's static members are first used, so GetInstance never
        /// returns null.
        /// </summary>
        private static MyDragAndDropItem myDragAndDropItem = new MyDragAndDropItem();

        /// <summary>
        /// DnDの情報を初期化する
        /// </summary>
        public void Clear()
        {
            // Resets both the source and the target halves, so a later drag does not see values
            // left from the previous one.
            this.SourceItem = null;
            this.SourceItemType = null;
            this.SourceObject = null;
            this.SourceType = null;

            this.TargetItem = null;
            this.TargetItemType = null;
            this.TargetObject = null;
            this.TargetType = null;
        }
        #endregion
    }
}
