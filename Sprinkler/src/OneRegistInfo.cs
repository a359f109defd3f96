/*
 * Holds one row for AllRegistInfoCollection, a display name with its DataInfo; ToString returns
 * Name alone.
 */
using System.Windows.Controls;


namespace Sprinkler
{
    public class OneRegistInfo
    {
        /// <summary>
        /// 登録済みの情報を保持する(Windows上で表示用)
        /// </summary>
        public OneRegistInfo()
        {

        }

        public string Name { get; set; }

        public override string ToString()
        {
            // データグリッド上には、直接このメソッドの戻り値が表示されます
            return (Name).ToString();
            
        }
       
        public DataInfo Data { get; set; }

    }


}
