/*
 * Writes a merged list of measurement and watering records to a CSV file, with columns and rows
 * chosen by the display mode set through SetDispID. CreateText returns false without writing when
 * MySprinklerUty.IsMySystemDataBaseDirectory accepts the path. Otherwise it writes the header from
 * MakeCSVHeader, then passes each record to WriteLine, which filters on SprFlag and calls
 * CreateOneBlock to format the row. SetDispID has to be called before CreateText, or _id stays 0
 * and every record is written under the five-column header.
 */
using System.Text;
using System.Windows;
using System.IO;

namespace Sprinkler {
	//***********************************************************************************
	//CSVファイルを作る
	//***********************************************************************************
	public class CreateCSVFile {
		DataListMargeObjectCollection	__wkdList;
        string          startStr = "";
        string          endStr = "";
		/// <summary>
		/// Mode shared by header, filter and formatting: 0 writes every record, 1 only records with
		/// SprFlag false, and any other value only those with SprFlag true.
		/// </summary>
		int     		_id;

		public CreateCSVFile( DataListMargeObjectCollection obj ) {
			__wkdList = obj;
        }
        public CreateCSVFile(DataListMargeObjectCollection obj, string startPosText, string endPosText)
        {
            __wkdList = obj;
            startStr = startPosText;
            endStr = endPosText;
        }
        public void SetDispID(int id) {
            _id = id;
        }

        public bool CreateText(string filename) {

			bool		inRange = false;
			//
			if( MySprinklerUty.IsMySystemDataBaseDirectory( filename ) )
				return false;
			//
			StreamWriter writer = new StreamWriter(filename, false,Encoding.GetEncoding(Define.CSV_ENCODEDATA));
			// Closed even when a write fails, so the file is never left locked.
			try {
				writer.WriteLine( MakeCSVHeader() );
				foreach (DataListMargeObject d in __wkdList) {
                    // Range mode needs both strings non-empty and matches TimeData by exact string
                    // equality. If the start never matches, only the header is written; if the end
                    // never matches, rows run to the end of the list; if start and end match the
                    // same record, exactly that row is written.
                    if (startStr != "" && endStr != "") {
                        if (startStr == d.TimeData) {
                            inRange = true;
                        }
                        if (inRange) {
                            WriteLine(writer, d);
                        }
                        if (endStr == d.TimeData) {
                            break;
                        }
                    } else {
                        WriteLine(writer, d);
                    }
				}
			} finally {
				writer.Close();
			}
			return true;
		}
		void WriteLine(StreamWriter writer, DataListMargeObject d ) {
			if( _id == 0 ) {
				writer.WriteLine( CreateOneBlock( d ) );
			}
			else if( _id == 1 ) {		//温湿度表示モード
				if( d.SprFlag == false ) {
					writer.WriteLine( CreateOneBlock( d ) );
				}
			}
			else {		//　水やり表示モード
				if( d.SprFlag == true ) {
					writer.WriteLine( CreateOneBlock( d ) );
				}
			}
		}
		string MakeCSVHeader() {
			string	strHead = "";
			if( _id == 0 ) {
				strHead = "記録日時,気温（℃）,地温（℃）,水分レベル,水やり時間（秒）";
			}
			else if( _id == 1 ) {
				strHead = "記録日時,気温（℃）,地温（℃）,水分レベル";
			}
			else {
				strHead = "記録日時,水やり時間（秒）";
			}
			return strHead;
		}
		string CreateOneBlock( DataListMargeObject d ) {
			string	strLine = "";
			if( _id == 0 ) {
				if( d.SprFlag == false ) {
					strLine 	
						= d.TimeData                     + ","  //日付、時刻
						+ d.TemprData.ToString()         + ","  //気温　
						+ d.TemprGeoData.ToString()      + ","  //地温　
						+ d.RhData.ToString();                  //水分レベル
				}
				else {
					// Four commas put the watering time in the fifth column under its header,
					// leaving the three measurement columns empty; measurement rows stop after the
					// fourth column.
					strLine 
						= d.TimeData + ",,,,"                       //日付、時刻+４カンマ
						+ d.SprinklerTimeCount.ToString();          //水やり時間
				}
			}
			else if( _id == 1 ) {
				if( d.SprFlag == false ) {	
					strLine 	
						= d.TimeData                     + ","  //日付、時刻
						+ d.TemprData.ToString()         + ","  //気温　
						+ d.TemprGeoData.ToString()      + ","  //地温　
						+ d.RhData.ToString();                  //水分レベル
				}
			}
			else {
				if( d.SprFlag == true ) {
					strLine 
						= d.TimeData + ","                          //日付、時刻+カンマ
						+ d.SprinklerTimeCount.ToString();          //水やり時間
				}
			}

			// Stays empty when the mode and flag do not match, but WriteLine only calls this for
			// matching records.
			return strLine;
		}
	}
}
