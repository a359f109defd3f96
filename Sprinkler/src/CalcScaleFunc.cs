using System;
using System.Windows;
using System.Windows.Controls;


namespace Sprinkler
{
    /// <summary>
    /// 計算尺用の目盛単位の計算(目盛りの個数の計算)
    /// </summary>
    public class CalcScaleFunc
    {
        /// <summary>
        /// ひとつの矩形の単位を元にした値を返す
        /// </summary>
        /// <param name="dRect">ひとつの矩形情報</param>
        /// <param name="allScale">全ての矩形情報の合計</param>
        /// <param name="allRect">矩形全体の長さ</param>
        /// <returns>ひとつの矩形の単位を元にした値</returns>
        public double ConvertRectToScale(double dRect, double allScale, double allRect)
        {
            // Inverse of ConvertScaleToRect: 300 on a 600 length with allScale 60 gives 30.
            return dRect * (allScale / allRect);
        }

        /// <summary>
        /// 矩形コントロールの長さに変換
        /// </summary>
        /// <param name="dScale">変換する情報</param>
        /// <param name="allScale">元となる全体の目盛り個数</param>
        /// <param name="allRect">作成される矩形情報</param>
        /// <returns>変換した目盛り長さ</returns>
        public double ConvertScaleToRect(double dScale, double allScale, double allRect)
        {
            // Maps dScale from 0..allScale onto 0..allRect: 30 of 60 on a 600 length gives 300. A
            // zero allScale yields Infinity or NaN, not an exception.
            return dScale * (allRect / allScale);
        }
    }

}
