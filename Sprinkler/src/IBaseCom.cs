namespace Sprinkler
{
    /// <summary>
    /// 親機、子機、中継機の通信クラス共通のインターフェース
    /// </summary>
    public interface IBaseCom
    {
    }
}
