/*
 * Builds a graph data file from in-memory readings and sprinkler records. TemprData, TemprGeoData,
 * RhData, sprinkler times and sprinkler counts are copied into separate lists, each is serialized
 * with DownLoadDataInfo.BufToXmlData, and the result is written through ManualMakeFile.
 * MakeGraphFile_Interval keeps only records between two positions and returns false without
 * writing when nothing qualifies. MakeGraphFile_Interval_OneData copies everything and uses its
 * start position as the file's last time.
 */
#region using句
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using System.Collections.Generic;
using Sprinkler.Properties;
using CommonUty;
using System.Xml.Serialization;
using System.Windows.Markup;
#endregion

namespace Sprinkler
{
    public class SaveGraphFile
    {
        public SaveGraphFile()
        {

        }

        /// <summary>
        /// グラフファイル作成処理:インターバル表示
        /// </summary>
        /// <returns>処理結果</returns>
        public bool MakeGraphFile_Interval(string filename, DataListObjectCollection dList, DataListObjectSprinklerCollection dListSpr,
             DataListMargeObjectCollection dListMarge, double startPos, double endPos, double interval
                                        )
        {
            bool bRet   = false;
            bool bEnd   = false;
            CommonUtyClass commonutyclass = new CommonUtyClass();

            List<double> temprList      = new List<double>();
            List<double> geoList        = new List<double>();
            List<double> rhList         = new List<double>();
            List<double> sprTimeList    = new List<double>();
            List<double> sprCountList   = new List<double>();

            // Each bound above 2177420400.0 is reduced by 946771200.0 before any comparison. The
            // two bounds are adjusted independently, so only one of them may shift.
            if (startPos > 2177420400.0)
            {
                startPos -= 946771200.0;
            }
            if (endPos > 2177420400.0)
            {
                endPos -= 946771200.0;
            }

            // Reversed bounds are swapped. Equal bounds show an error box and return false without
            // writing a file.
            if (startPos > endPos)
            {
                double swap = startPos;
                startPos    = endPos;
                endPos      = swap;
            }
            else if (startPos == endPos)
            {
                MessageBox.Show("入力値に誤りがあります。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            double lastPos = endPos;
            // The scan stops at the first reading after endPos, so readings are expected in
            // ascending TimeData order; any later reading that falls inside the range is not
            // reached.
            foreach (var o1 in dList)
            {
                if (startPos <= o1.TimeData && o1.TimeData <= endPos)
                {
                    temprList.Add(o1.TemprData);
                    geoList.Add(o1.TemprGeoData);
                    rhList.Add(o1.RhData);

                    // Any reading in the range writes the file, which ends at the last of them.
                    lastPos = o1.TimeData;
                    bRet    = true;
                }
                else if (o1.TimeData > endPos)
                {
                    // A reading beyond the range also marks the file for writing, even when no
                    // reading fell inside it. In that case LastTime stays at endPos and the three
                    // reading lists are empty.
                    bRet    = true;
                    bEnd    = true;
                    break;
                }

                if (bEnd)
                {
                    break;
                }
            }

            // Sprinkler records are filtered by the same bounds, but the whole collection is
            // scanned, and these records never decide on their own whether the file is written.
            foreach (var sp in dListSpr)
            {
                if (startPos <= sp.SprinklerTime && sp.SprinklerTime <= endPos)
                {
                    sprTimeList.Add(sp.SprinklerTime);
                    sprCountList.Add(sp.SprinklerTimeCount);
                }
            }
            if (bRet)
            {
                DownLoadDataInfo info   = new DownLoadDataInfo();
                // The times are counted back from the last reading, so LastTime is that reading's
                // time, truncated to uint, and interval is truncated to int.
                info.LastTime   = (uint)(lastPos);
                info.Interval   = (int)interval;
                info.DownloadData       = info.BufToXmlData(temprList.ToArray(), 0);
                info.DownloadData2      = info.BufToXmlData(geoList.ToArray(), 0);
                info.DownloadData3      = info.BufToXmlData(rhList.ToArray(), 0);
                info.DownloadDataRh     = info.BufToXmlData(sprTimeList.ToArray(), 0);
                info.DownloadDataRhSecCount = info.BufToXmlData(sprCountList.ToArray(), 0);

                // The write result replaces bRet, so a failed write also returns false.
                bRet                    = info.ManualMakeFile(filename);
            }

            return bRet;
        }

        /// <summary>
        /// グラフファイル作成処理:一点表示
        /// </summary>
        /// <returns>処理結果</returns>
        public bool MakeGraphFile_Interval_OneData(string filename, DataListObjectCollection dList, DataListObjectSprinklerCollection dListSpr,
             DataListMargeObjectCollection dListMarge,
                                        double startPos, double interval
                                        )
        {
            CommonUtyClass commonutyclass = new CommonUtyClass();

            List<double> temprList      = new List<double>();
            List<double> geoList        = new List<double>();
            List<double> rhList         = new List<double>();
            List<double> sprTimeList    = new List<double>();
            List<double> sprCountList   = new List<double>();

            // No range filtering: every reading and every sprinkler record is copied in collection
            // order.
            foreach (var o1 in dList)
            {
                temprList.Add(o1.TemprData);
                geoList.Add(o1.TemprGeoData);
                rhList.Add(o1.RhData);
            }

            foreach (var sp in dListSpr)
            {
                sprTimeList.Add(sp.SprinklerTime);
                sprCountList.Add(sp.SprinklerTimeCount);
            }

            DownLoadDataInfo info   = new DownLoadDataInfo();
            // startPos becomes LastTime, truncated to uint, without the bound adjustment or
            // validation applied in MakeGraphFile_Interval.
            info.LastTime   = (uint)(startPos);
            info.Interval   = (int)interval;

            info.DownloadData           = info.BufToXmlData(temprList.ToArray(), 0);
            info.DownloadData2          = info.BufToXmlData(geoList.ToArray(), 0);
            info.DownloadData3          = info.BufToXmlData(rhList.ToArray(), 0);
            info.DownloadDataRh         = info.BufToXmlData(sprTimeList.ToArray(), 0);
            info.DownloadDataRhSecCount = info.BufToXmlData(sprCountList.ToArray(), 0);

            return info.ManualMakeFile(filename);
        }
    }
}
