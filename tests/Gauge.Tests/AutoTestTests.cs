using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoTest.Droid;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using DialogService;
using DM32SDK.Droid;
using DM32SDKBase;
using IDMGaugeLib;

namespace Gauge.Tests
{
	/// <summary>The operator: answers each dialog with its first choice and keeps the texts.</summary>
	public sealed class Operator : IMessageDialog
	{
		public readonly List<string> Shown = new List<string>();
		public bool IsDialogActive => false;
		public Task<string> ShowMessageAsync(string message, string title, DialogCommand confirmCommand, DialogCommand cancelCommand, DialogCommand extraCommand = null)
		{
			lock (Shown) Shown.Add(title + ": " + message);
			return Task.FromResult(confirmCommand.Label);
		}
		public Task ShowMessageAsync(string message, string title = null) { lock (Shown) Shown.Add(title + ": " + message); return Task.CompletedTask; }
		public void CancelMessage() { }
		public Task WaitForDialogCompletionAsync() => Task.CompletedTask;
	}

	public sealed class OperatedAutoTest : DroidAutoTest
	{
		public readonly Operator Operator = new Operator();
		public OperatedAutoTest(AutoTestTemplate template, IDMGauge gauge) : base(null, template, gauge, 10, null, null, true, true) { }
		protected override IMessageDialog DialogService => Operator;
	}

	public sealed class OperatedPassiveTest : DroidPassiveTest
	{
		public OperatedPassiveTest(AutoTestTemplate template, IDMGauge gauge, double min, double max) : base(null, template, gauge, min, max) { }
		protected override IMessageDialog DialogService => new Operator();
	}

	public class AutoTestTests
	{
		static AutoTestTests()
		{
			// What the app's start gives the test classes: the Android context and the UI scheduler.
			DM32Manager.Instance.SetAndroidSyncContext(new SynchronizationContext());
			DM32Manager.Instance.UIContext = TaskScheduler.Default;
		}

		/// <summary>A single-point depressurize test at 50 Pa with short baselines and samples.</summary>
		static AutoTestTemplate SinglePointTemplate() => new AutoTestTemplate
		{
			TestPointsType = TestPoints.SinglePoint,
			FirstTargetPressure = 50,
			LastTargetPressure = 50,
			MultiPointMinNumTargets = 1,
			SuggestedTestDirectionSets = new List<TestDirection> { TestDirection.Depressurize },
			BaselineMinimumSamples = 1,
			BaselineMinimumDuration = 2,
			StandardAccuracyMaximum = 5,
			ReducedAccuracyMaximum = 10,
			AccuracyLevelBasedOn = AccuracyLevelBase.BaselineRange,
			TargetPressureSampleDuration = 2,
			StabilizationTimeout = 20,
			DefaultMode = DM32DisplayMode.SafeDisplayModes[3]
		};

		[Fact]
		public async Task A_single_point_test_takes_a_baseline_seeks_holds_and_records_the_target()
		{
			using var sim = Rig.StartGauge();
			var gauge = Rig.Connect(sim, new TestManager());
			var template = SinglePointTemplate();
			template.BaselineBefore = true;
			var test = new OperatedAutoTest(template, gauge);

			await test.StartAsync();

			Assert.Equal(AutoTestCompletionResult.Success, test.Result);
			var set = test.TestSets.Single();
			Assert.Equal(2, set.BaselineBefore.Readings.Count);
			Assert.Equal(0, set.BaselineBefore.AverageBaseline, 1);
			var target = set.InducedPressureTargets.Single();
			Assert.Equal(2, target.Readings.Count);
			Assert.All(target.Readings, r => Assert.Equal(-50, r.PrA, 0));
			Assert.All(target.Readings, r => Assert.InRange(r.Flow, 1800, 2000));
			Assert.Equal("1000", target.DeviceName);
			// The fan was held at the speed found, then stopped and the gauge released.
			Assert.Contains(sim.Received, c => c.StartsWith(DM32Opcodes.SetFanSpeed));
			Assert.Equal(0, gauge.GetFanSpeed());
		}

		[Fact]
		public async Task Resetting_a_test_with_only_a_post_test_baseline_clears_that_baseline_and_the_targets()
		{
			using var sim = Rig.StartGauge();
			var gauge = Rig.Connect(sim, new TestManager());
			var template = SinglePointTemplate();
			template.BaselineAfter = true;
			var test = new OperatedAutoTest(template, gauge);
			await test.StartAsync();
			var set = test.TestSets.Single();
			var target = set.InducedPressureTargets.Single();
			Assert.NotNull(set.BaselineAfter);

			// What a restart keeping the pre-test baseline does first; the set has none to keep.
			test.Reset(true);
			for (int i = 0; i < 100 && target.Readings.Count > 0; i++) await Task.Delay(50);

			Assert.Empty(set.BaselineResults);
			Assert.Empty(target.Readings);
			Assert.Equal(TestTargetCompletionResult.Incomplete, target.Result);
		}

		[Fact]
		public async Task A_passive_capture_records_the_exhaust_fan_flow()
		{
			using var sim = Rig.StartGauge();
			var gauge = Rig.Connect(sim, new TestManager());
			gauge.SetDeviceIndex(3);
			gauge.SetFanSpeed(2);
			var test = new OperatedPassiveTest(new AutoTestTemplate { TargetPressureSampleDuration = 2 }, gauge, 1, 100);
			test.AddNewPassivePressureResult();
			test.SetCurrentPassivePressureResult(0);

			await test.CaptureCurrentPassivePressureResultAsync(false);

			var result = test.CurrentPassivePressureResult;
			Assert.Equal(TestTargetCompletionResult.Success, result.Result);
			Assert.Equal("Exhaust", result.DeviceName);
			Assert.Equal(2, result.Readings.Count);
			Assert.All(result.Readings, r => Assert.Equal(100, r.Flow, 0));
		}
	}
}
