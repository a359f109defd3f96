namespace Sprinkler
{
    /// <summary>
    /// 詳細設定画面(ソフトウェア設定)の1行分のデータ
    /// </summary>
    public class DetailSettingsData
    {
        public string ItemName { get; set; }     // 項目名
        public int Id { get; set; }              // SoftwareSettingsID
        public string LabelText { get; set; }    // 単位表示(空なら チェックボックス項目)
        public bool DispCheck { get; set; }      // チェックボックス項目の値
        public int Data { get; set; }            // 数値項目の値
    }
}
