using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonUty;
using Xunit;

namespace Sprinkler.Tests
{
	/// <summary>
	/// The graph window's lists (readings, watering events, both merged) and their CSV export,
	/// built the way DataListMargeCnt.RetDataList and savetxtBtn_Click build them.
	/// </summary>
	public class DataListTests
	{
		static readonly DateTime T0 = new DateTime(2013, 1, 12, 11, 0, 0, DateTimeKind.Local);

		static double Sr(int minutes)
		{
			return new CommonUtyClass().ChgDateTimeToSR_Local(T0.AddMinutes(minutes));
		}

		static string Text(int minutes)
		{
			DateTime t = T0.AddMinutes(minutes);
			return t.ToShortDateString() + " " + t.ToLongTimeString();
		}

		// Readings at 0, 10 and 20 minutes; watering at 5 (30 s) and 20 (60 s).
		static DataListMargeObjectCollection Merged()
		{
			var data = new DataListObjectCollection();
			data.SetOneListData(Sr(0), 20.5, 15.0, 3.5);
			data.SetOneListData(Sr(10), 21.0, 15.5, 3.0);
			data.SetOneListData(Sr(20), 22.0, 16.0, 2.5);
			var spr = new DataListObjectSprinklerCollection();
			spr.SetOneListData(Sr(5), 30);
			spr.SetOneListData(Sr(20), 60);
			return new DataListMargeObjectCollection().SetDataListObject(data, spr);
		}

		[Fact]
		public void ReadingsAndWateringAreMergedInTimeOrder()
		{
			var merged = Merged();

			Assert.Equal(new[] { Text(0), Text(5), Text(10), Text(20), Text(20) }, merged.Select(m => m.TimeData));
			Assert.Equal(new[] { false, true, false, false, true }, merged.Select(m => m.SprFlag));
			Assert.Equal(30, merged[1].SprinklerTimeCount);
			Assert.Equal(21.0, merged[2].TemprData);
			Assert.Equal(15.5, merged[2].TemprGeoData);
			Assert.Equal(3.0, merged[2].RhData);
			// A merged row's text reads back to the reading's own time (graph export uses this).
			Assert.Equal(Sr(10), MySprinklerUty.RetStringToDateTime(merged[2].TimeData));
		}

		// CreateText itself cannot be JIT-compiled under Mono (its folder check names MessageBox),
		// so its whole-range loop is replayed here over the same private header and row writers.
		static string[] Csv(int mode)
		{
			var csv = new CreateCSVFile(Merged());
			csv.SetDispID(mode);
			var flags = BindingFlags.NonPublic | BindingFlags.Instance;
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream);
			writer.WriteLine((string)typeof(CreateCSVFile).GetMethod("MakeCSVHeader", flags).Invoke(csv, null));
			foreach (DataListMargeObject d in Merged())
				typeof(CreateCSVFile).GetMethod("WriteLine", flags).Invoke(csv, new object[] { writer, d });
			writer.Flush();
			return Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { writer.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void CsvHoldsTheRowsOfEachListMode()
		{
			Assert.Equal(new[] {
				"記録日時,気温（℃）,地温（℃）,水分レベル,水やり時間（秒）",
				Text(0) + ",20.5,15,3.5", Text(5) + ",,,,30", Text(10) + ",21,15.5,3",
				Text(20) + ",22,16,2.5", Text(20) + ",,,,60" }, Csv(0));
			Assert.Equal(new[] {
				"記録日時,気温（℃）,地温（℃）,水分レベル",
				Text(0) + ",20.5,15,3.5", Text(10) + ",21,15.5,3", Text(20) + ",22,16,2.5" }, Csv(1));
			Assert.Equal(new[] { "記録日時,水やり時間（秒）", Text(5) + ",30", Text(20) + ",60" }, Csv(2));
		}
	}
}
