namespace Sprinkler
{
    /// <summary>
    /// ドラッグ＆ドロップ管理クラス共通のインターフェース
    /// </summary>
    public interface IMyDrawgAndDropManager<T>
    {
    }
}
