using Xunit;

namespace Sprinkler.Tests
{
	/// <summary>
	/// Slips whose code loads without WPF. The clock's hop delay is tested beside
	/// the clock in DeviceTests.
	/// </summary>
	public class SlipTests
	{
		[Fact]
		public void ChangedHourIsAnnouncedUnderItsPropertyName()
		{
			var data = new OneSprSettingsData();
			string name = null;
			data.PropertyChanged += (s, e) => name = e.PropertyName;
			data.SprTime_H = 7;
			Assert.Equal(nameof(OneSprSettingsData.SprTime_H), name);
		}
	}
}
