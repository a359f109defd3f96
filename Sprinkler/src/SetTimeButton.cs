using System.Windows.Controls;

namespace Sprinkler
{
    /// <summary>
    /// 時刻設定コントロール上部のつまみ（ドラッグとクリックはAllTimeSettingsが処理する）
    /// </summary>
    public class SetTimeButton : Button
    {
    }
}
