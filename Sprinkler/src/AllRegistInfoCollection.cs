/*
 * Builds an observable list of display rows, one OneRegistInfo per entry, from the parent, remote
 * and repeater collections exposed by a MyAppData instance. Rows are added in that order. Parent
 * rows all carry the same fixed label, while remote and repeater rows keep their own names, and
 * each row takes the source entry's Data. The constructor fills the list once, and calling the
 * init method again rebuilds it.
 */
using System.Collections.ObjectModel;

namespace Sprinkler
{
    /// <summary>
    /// 登録済みのデータ情報クラス
    /// </summary>
    public class AllRegistInfoCollection : ObservableCollection<OneRegistInfo>
    {
        private MyAppData myApp = new MyAppData();

        public AllRegistInfoCollection()
        {
            InitAllRegistInfoCollection();
        }

        /// <summary>
        /// 登録済みのデータ情報を初期化する
        /// </summary>
        public void InitAllRegistInfoCollection()
        {

            // Clearing first means a repeated call replaces the rows instead of appending a second
            // set.
            if (this.Count > 0)
            {
                this.Clear();
            }

            // 親機情報
            ParentInfoCollection parentInfo = myApp.MyParentInfoCollection;
            foreach (var parenInfoP in parentInfo)
            {
                OneRegistInfo registInfo = new OneRegistInfo();
                registInfo.Name = "親機";
                registInfo.Data = parenInfoP.Data;
                this.Add(registInfo);
            }

            // 子機の情報

            RemoteInfoCollection remoteInfo = myApp.MyRemoteInfoCollection;
            foreach (var remoteData in remoteInfo)
            {
                OneRegistInfo registInfo = new OneRegistInfo();
                registInfo.Name = remoteData.Name;
                registInfo.Data = remoteData.Data;
                this.Add(registInfo);
            }

            RepeaterInfoCollection repeaterInfo = myApp.MyRepeaterInfoCollection;
            foreach (var repeaterData in repeaterInfo)
            {
                OneRegistInfo registInfo = new OneRegistInfo();
                registInfo.Name = repeaterData.Name;
                registInfo.Data = repeaterData.Data;
                this.Add(registInfo);
            }
        }
    }
}
