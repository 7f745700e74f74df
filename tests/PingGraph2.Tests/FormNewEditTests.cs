/*
 * Checks FormNewEdit on its own: the dialogs load their icons, the frequency snaps up to the
 * slider's steps with the label following it, and the history pair stays ordered.
 */
using System;
using System.Windows.Forms;
using PingGraph2;
using Xunit;

// The forms share DataStore's static settings and one display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PingGraph2.Tests
{
	public class FormNewEditTests
	{
		[Fact]
		public void DialogsConstructWithTheirIcons()
		{
			using (FormAbout about = new FormAbout())
			using (FormConfig config = new FormConfig())
			using (FormNewEdit newEdit = new FormNewEdit())
			{
				Assert.NotNull(about.Icon);
				Assert.NotNull(((Button)about.Controls["buttonBuyNow"]).Image);
				Assert.NotNull(config.Icon);
				Assert.NotNull(newEdit.Icon);
			}
		}

		[Fact]
		public void FrequencyRoundsUpToTheSliderStepAndTheLabelFollows()
		{
			using (FormNewEdit form = new FormNewEdit())
			{
				Control label = form.Controls["labelFrequencyDescription"];

				// 45 seconds falls between steps and rounds up to 1 minute, not down.
				form.Frequency = TimeSpan.FromSeconds(45);
				Assert.Equal(TimeSpan.FromMinutes(1), form.Frequency);
				Assert.Equal("1 minute", label.Text);

				// Zero rises to the lowest step, 5 seconds.
				form.Frequency = TimeSpan.Zero;
				Assert.Equal(TimeSpan.FromSeconds(5), form.Frequency);
				Assert.Equal("5 seconds", label.Text);

				form.Frequency = TimeSpan.FromHours(13);
				Assert.Equal(TimeSpan.FromDays(1), form.Frequency);
				Assert.Equal("1 day", label.Text);
			}
		}

		[Fact]
		public void HistoryMinStaysAtMostMax()
		{
			using (FormNewEdit form = new FormNewEdit())
			{
				form.HistoryMax = 3000;
				// A Min above Max is cut to Max, so 5000 becomes 3000.
				form.HistoryMin = 5000;
				Assert.Equal(3000, form.HistoryMin);

				// Lowering Max below Min raises it back to Min, so 1000 becomes 3000.
				form.HistoryMax = 1000;
				Assert.Equal(3000, form.HistoryMax);
				Assert.Equal(3000, form.HistoryMin);
			}
		}
	}
}
