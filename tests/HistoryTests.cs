/*
 * Checks the nap history: how the main screen's chart draws recent naps, and how adding a nap
 * drops old ones.
 */
using System;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class HistoryTests
	{
		[Fact]
		public void Chart_DrawsEachNapOnEachOfItsDaysOfTheLastFive()
		{
			using var phone = new Phone();
			Assert.DoesNotContain("historyLayout", phone.Screen);
			var today = DateTime.Today;
			phone.Host.Run(() =>
			{
				History.AddNap(new Nap(today.AddHours(10), TimeSpan.FromHours(1)));
				History.AddNap(new Nap(today.AddDays(-1).AddHours(14), TimeSpan.FromMinutes(30)));
				History.AddNap(new Nap(today.AddDays(-1).AddHours(23), TimeSpan.FromHours(2)));
				History.AddNap(new Nap(today.AddDays(-5).AddHours(23), TimeSpan.FromMinutes(20)));
			});
			phone.Click("btnSettings");
			phone.Host.Back();
			// Each nap shows as (hour,days ago) pairs. Yesterday's two-hour nap at 23:00 is split
			// at midnight into (23,1)-(24,1) and (0,0)-(1,0), and the nap from five days ago is
			// left out.
			Assert.Contains("historyLayout: 0 6 12 18 24 (10,0)-(11,0) (14,1)-(14.5,1) (23,1)-(24,1) (0,0)-(1,0)\n", phone.Screen);
		}

		[Fact]
		public void AddingANap_DropsNapsThatEndedOverFiveDaysAgo()
		{
			using var phone = new Phone();
			var recent = new Nap(DateTime.Now.AddDays(-5).AddMinutes(-30), TimeSpan.FromHours(1));
			phone.Host.Run(() =>
			{
				History.Naps.Add(new Nap(DateTime.Now.AddDays(-5).AddHours(-2), TimeSpan.FromHours(1)));
				History.AddNap(recent);
			});
			// The nap added straight to Naps ended five days and an hour ago and is dropped. The
			// recent one ended 30 minutes short of five days ago and stays.
			Assert.Equal(recent.Id, Assert.Single(History.Naps).Id);
		}
	}
}
