/*
 * Android subclasses of the shared auto-test and passive-test bases that move dialogs,
 * property-change notifications and UI work onto the Android main thread. Both test classes keep
 * an Activity that JSON and XML serialization skip. They take their dialog service from
 * DialogHelper.Current and post RaisePropertyChanged through the AndroidSyncContext of
 * DM32Manager. They hand all UI dispatching to the static DroidTestBase helper, which offers an
 * awaitable variant and a blocking one.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using Android.App;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using CommonCalcApp;
using System.Threading.Tasks;


using IDMGaugeLib;
using Newtonsoft.Json;
using DM32SDK.Droid;
using DialogService.Droid;

namespace AutoTest.Droid
{
    /// <summary>
    /// Class for automated testing.
    /// </summary>
    public class DroidAutoTest : AutoTestBase
    {
        #region Members

        private Activity _autoTestActivity;

        #endregion

        #region Properties

        /// <summary>
        /// Context for testing.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Activity AutoTestActivity
        {
            get { return _autoTestActivity; }
            set { _autoTestActivity = value; }
        }

        #endregion

        #region CTORs

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to deserialize this type. The
        /// activity stays null until the property is set.
        /// </summary>
        public DroidAutoTest() { }

        /// <summary>
        /// Initializes a new instance of the DroidAutoTest class.
        /// </summary>
        /// <param name="activity">Context for testing.</param>
        /// <param name="template">Template for testing.</param>
        /// <param name="gauge">Gauge of testing.</param>
        /// <param name="thresholdPercent">Threshold in percent.</param>
        /// <param name="customDialogStrings">Strings for altering testing messages and dialogs.</param>
        /// <param name="unitSet">Set of units for test.</param>
        /// <param name="isGaugeInside">Is gauge connected inside or outside.</param>
        /// <param name="isTubingForHouseTest">Is tubing for house test or not.</param>
        public DroidAutoTest(Activity activity, AutoTestTemplate template, IDMGauge gauge, double thresholdPercent, 
            CustomAutoTestDialogStrings customDialogStrings = null, UnitSet unitSet = null, 
            bool? isGaugeInside = null, bool? isTubingForHouseTest = null) 
            : base(template, gauge, thresholdPercent, customDialogStrings, unitSet, isGaugeInside, isTubingForHouseTest)
        {
            AutoTestActivity = activity;
        }

        #endregion

        #region Service Prop

        /// <summary>
        /// Both test classes share the same global dialog instance rather than one tied to
        /// AutoTestActivity.
        /// </summary>
        protected override DialogService.IMessageDialog DialogService => DialogHelper.Current;

        #endregion

        #region Calls

        protected override void RaisePropertyChanged(string name)
        {
            // Post is asynchronous, so the base notification always runs later on the Android
            // context, even when the caller is already on it. The caller returns without waiting
            // for handlers.
            DM32Manager.Instance.AndroidSyncContext.Post(_ => base.RaisePropertyChanged(name), null);
        }

        protected override Task DispatchToUIAsync(Action action)
        {
            return DroidTestBase.DispatchToUIAsync(action);
        }

        protected override void DispatchToUI(Action action)
        {
            DroidTestBase.DispatchToUI(action);
        }

        #endregion
    }

    /// <summary>
    /// Class for tests of pressure.
    /// </summary>
    public class DroidPassiveTest : PassiveTestBase
    {
        #region Properties

        /// <summary>
        /// Context for testing.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Activity AutoTestActivity { get; set; }

        #endregion

        #region CTORs

        public DroidPassiveTest() { }

        /// <summary>
        /// Unlike DroidAutoTest, this passes a pressure range instead of a threshold percent, and
        /// it has no dialog-string or gauge-placement options.
        /// </summary>
        public DroidPassiveTest(Activity activity, AutoTestTemplate template, IDMGauge gauge, double minPressure, double maxPressure, UnitSet unitSet = null)
            : base(template, gauge, minPressure, maxPressure, unitSet)
        {
            AutoTestActivity = activity;
        }

        #endregion

        #region Service Prop

        protected override DialogService.IMessageDialog DialogService => DialogHelper.Current;

        #endregion

        #region Calls

        protected override void RaisePropertyChanged(string name)
        {
            DM32Manager.Instance.AndroidSyncContext.Post(_ => base.RaisePropertyChanged(name), null);
        }

        protected override Task DispatchToUIAsync(Action action)
        {
            return DroidTestBase.DispatchToUIAsync(action);
        }

        protected override void DispatchToUI(Action action)
        {
            DroidTestBase.DispatchToUI(action);
        }

        #endregion
    }

    public static class DroidTestBase
    {
        #region Dispatching

        public static Task DispatchToUIAsync(Action action)
        {
            // The TaskCompletionSource turns a posted callback into an awaitable Task. Its object
            // result is always null because only completion or failure matters.
            var tc = new TaskCompletionSource<object>();

            // When already on the Android context, the action runs inline, so the returned task is
            // complete on return. A caller blocking on it from that thread would otherwise wait on
            // work queued behind itself.
            if (DM32Manager.Instance.AndroidSyncContext == SynchronizationContext.Current)
            {
                try
                {
                    action();
                    tc.SetResult(null);
                }
                catch (Exception ex)
                {
                    // The exception is stored on the task instead of thrown, so it surfaces where
                    // the task is awaited.
                    tc.SetException(ex);
                }
            }
            else
            {
                // The state argument true is ignored by the callback.
                DM32Manager.Instance.AndroidSyncContext.Post(_ =>
                {
                    try
                    {
                        action();
                        tc.SetResult(null);
                    }
                    catch (Exception ex)
                    {
                        tc.SetException(ex);
                    }
                }, true);
            }

            return tc.Task;
        }

        public static void DispatchToUI(Action action)
        {
            // The task is created unstarted so that RunSynchronously can run it through the
            // UIContext scheduler. That scheduler may execute it inline or queue it and block
            // until it finishes.
            var task = new Task(action);
            var context = DM32Manager.Instance.UIContext;
            task.RunSynchronously(context);
            // GetResult rethrows the action's own exception rather than an AggregateException.
            task.GetAwaiter().GetResult();
        }

        #endregion
    }
}
