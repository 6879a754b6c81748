/*
 * Watches a visualization's update-time text box and shows an adjust link when the cyclic task
 * that runs the visualizations is slower than a cycle time derived from all visualization update
 * rates in the application. Typing restarts a 500 ms timer, and each timer tick, as well as each
 * modification of that task, recomputes whether the link is visible. The proposed cycle is the
 * greatest common divisor of this visualization's typed rate and the positive rates of other
 * target and web visualizations, raised to a minimum and fitted to the target's cycle-time limits
 * and step. Clicking the link writes that value, in milliseconds, into the task. Dispose detaches
 * the handlers, including the one on the global ObjectModified event, and releases the timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;

using IPouObject = PELTELOR.ElreVia.TaskConfig.IPouObject;


namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal class VisuTaskAdjuster : IDisposable
    {
        private System.Windows.Forms.TextBox        _updateTimeControl;
        private System.Windows.Forms.Control        _adjustControl;
        private System.Windows.Forms.Timer          _timer;
        private int                                 _projectHandle;
        /// <summary>
        /// GUID of the application that owns the client object; every search for tasks,
        /// visualizations and task configurations is limited to objects below it.
        /// </summary>
        private Guid                                _appGuid;
        private Guid                                _clientObjectGuid;    // guid of visutarget to avoid circular dependencies


        internal VisuTaskAdjuster(int projectHandle, Guid clientObjectGuid, System.Windows.Forms.TextBox updateTimeControl, System.Windows.Forms.Control adjustControl)
        {
            Debug.Assert(updateTimeControl != null, "updateTimeControl != null");
            Debug.Assert(adjustControl != null, "adjustControl != null");
            _projectHandle = projectHandle;
            _clientObjectGuid = clientObjectGuid;
            // _appGuid must be set before RefreshAdjustControl is called at the end of the
            // constructor, because FindVisuTask and the rate collection search below it.
            _appGuid = Utilities.GetApplicationGuid(projectHandle, clientObjectGuid);
            Debug.Assert(_appGuid != Guid.Empty, "_appGuid != Guid.Empty");
            _updateTimeControl = updateTimeControl;
            _updateTimeControl.TextChanged += OnUpdateTimeChanged;
            _adjustControl = adjustControl;
            _adjustControl.Click += OnLinkClicked;
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 500;  // 500 ms should be enough for user to type and prevent freezes
            _timer.Tick += OnTimerTick;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            // Sets the link's visibility right away, so it is correct before the user types
            // anything.
            RefreshAdjustControl();
        }


        /// <summary>
        /// The visu task is searched again on every modification anywhere in the project, and a
        /// refresh happens only when the modified object is that task, so a change to its interval
        /// made elsewhere updates the link.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            Guid taskGuid = FindVisuTask();
            if (taskGuid != Guid.Empty && taskGuid == e.ObjectGuid)
            {
                RefreshAdjustControl();
            }
        }


        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stopping first makes one pause in typing lead to exactly one refresh; errors go to
            // the message service instead of escaping from the timer event.
            _timer.Stop();
            try
            {
                RefreshAdjustControl();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualManagerEditor_TaskAdjusterTick_Error");
            }
        }


        /// <summary>
        /// Hides the link when the typed rate is not a positive integer, when no visu task is
        /// found, or when its interval cannot be derived. Example: task interval 100 ms with
        /// visualization rates 200 and 50 gives a proposed 50 ms (if the minimum and target limits
        /// leave it unchanged); 100 &gt; 50, so the link is shown.
        /// </summary>
        private void RefreshAdjustControl()
        {
            if (!UpdateRateValid)
            {
                _adjustControl.Hide();
                return;
            }
            Guid taskGuid = FindVisuTask();
            if (taskGuid == Guid.Empty)
            {
                _adjustControl.Hide();
                return;
            }
            ITaskObject task = (ITaskObject)APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, taskGuid).Object;
            uint taskInterval_ms = DeriveTaskInterval_ms(task);
            if (taskInterval_ms == 0)
            {
                _adjustControl.Hide();
                return;
            }
            // compare with derived values
            uint cycleTime_ms = DeriveProposedCycleTime_ms();
            if (taskInterval_ms > cycleTime_ms)
            {
                _adjustControl.Text = string.Format(Strings.AdjustVisuTask_Pattern, task.MetaObject.Name, cycleTime_ms);
                _adjustControl.Show();
            }
            else
                _adjustControl.Hide();
        }


        private bool UpdateRateValid
        {
            get
            {
                // OurUpdateRate yields 0 for text that does not parse, such as empty, negative,
                // non-numeric or above uint.MaxValue, so all of these count as invalid, as does a
                // typed 0.
                return OurUpdateRate != 0;
            }
        }


        private uint OurUpdateRate
        {
            get
            {
                uint result;
                if (uint.TryParse(_updateTimeControl.Text, out result))
                    return result;
                return 0;
            }
        }


        /// <summary>
        /// Returns the task interval in milliseconds, or 0 when it cannot be interpreted, which
        /// hides the link. A plain integer literal is taken with the unit from IntervalUnit, e.g.
        /// "1500" with unit us gives 1500 / 1000 = 1 ms (integer division), and "20" with unit ms
        /// gives 20. Typed or hex literals, values above uint.MaxValue and trailing tokens such as
        /// "20 30" give 0. Any other text goes to the checker's duration scanner, whose result is
        /// divided by 1000 unless the unit is us.
        /// </summary>
        private uint DeriveTaskInterval_ms(ITaskObject task)
        {
            Debug.Assert(task != null, "task != null");
            ITaskConfigObject parent = (ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, task.MetaObject.ParentObjectGuid).Object;
            ITaskChecker3 checker = parent.Checker as ITaskChecker3;
            // The checker gates both branches, even though only the non-literal branch uses it.
            if (checker == null)
                return 0;

            // derive effective task interval in us or 0 for out of bounds
            uint result;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(task.Interval, false, false, false, false);
            IToken token;
            if (scanner.GetNext(out token) == TokenType.IntegerConstant)
            {
                ulong u;
                bool bTyped;
                bool bHex;
                Operator op;
                scanner.GetInteger(token, out u, out bTyped, out op, out bHex);
                if (bTyped || bHex || u > uint.MaxValue)
                    return 0;

                if (scanner.GetNext(out token) != TokenType.EOF)
                    return 0;
                result = (uint)u;

                if (string.Equals(task.IntervalUnit, "us", StringComparison.OrdinalIgnoreCase))
                    return result / 1000;
            }
            else
            {
                if (!checker.ScanDurationUs(task.Interval, out result))
                    return 0;

                if (!string.Equals(task.IntervalUnit, "us", StringComparison.OrdinalIgnoreCase))
                    return result / 1000;
            }

            return result;

        }


        /// <summary>
        /// Example: rates 200, 150 and 100 give gcd(200, 150) = 50, then gcd(50, 100) = 50. After
        /// the minimum is applied, the value is checked in microseconds against the target limits:
        /// 50 ms is 50000 us; with a modulo of 3000 the rest is 2000 and stepCount is 16, so 16 *
        /// 3000 / 1000 = 48 ms. A value below the target minimum or above its maximum returns that
        /// limit in milliseconds, and a value that is not a multiple of the step is rounded down to
        /// one, with at least one step.
        /// </summary>
        private uint DeriveProposedCycleTime_ms()
        {
            // Start with update time of this visualization:
            uint result = 0;
            foreach (uint visuTime in CollectAllUpdateRates())
            {
                // The first rate is always the typed rate, which callers have already checked to
                // be nonzero, so it seeds the divisor.
                if (result == 0)
                {
                    result = visuTime;
                    continue;
                }

                result = DeriveGGT(result, visuTime);   // Euclidian algorithm
            }

            if (result < Common.MinimalProposedTaskCycle_ms)
                result = Common.MinimalProposedTaskCycle_ms;

            // Calc minimum in microseconds:
            ITaskConfigObject2 root = Fun.First<ITaskConfigObject>(Utilities.GetAllObjectsOfTypeBelow<ITaskConfigObject>(_projectHandle, _appGuid)) as ITaskConfigObject2;
            ITargetTaskInfo2 targetInfo = (root == null) ? null : root.GetITargetTaskInfo() as ITargetTaskInfo2;
            if (targetInfo == null)
                return result;

            uint proposedResult_us = result * 1000;
            if (proposedResult_us < targetInfo.CycleTimeMin)
                return targetInfo.CycleTimeMin / 1000;
            if (proposedResult_us > targetInfo.CycleTimeMax)
                return targetInfo.CycleTimeMax / 1000;
            if (targetInfo.CycleTimeModulo == 0)
                return result;

            uint rest = proposedResult_us % targetInfo.CycleTimeModulo;
            if (rest == 0)
                return result;

            uint stepCount = proposedResult_us / targetInfo.CycleTimeModulo;
            if (stepCount == 0)
                return targetInfo.CycleTimeModulo / 1000;

            return stepCount * targetInfo.CycleTimeModulo / 1000;
        }


        /// <summary>
        /// Lazily yields the typed rate first, then the positive update rates of target and web
        /// visualizations below the application. The client object itself is skipped, so its stored
        /// rate does not stand in for the rate being typed.
        /// </summary>
        private IEnumerable<uint> CollectAllUpdateRates()
        {
            Debug.Assert(UpdateRateValid, "UpdateRateValid");
            yield return OurUpdateRate;

            foreach (ITargetVisualizationObject visuObj in Utilities.GetAllObjectsOfTypeBelow<ITargetVisualizationObject>(_projectHandle, _appGuid))
            {
                if (visuObj.MetaObject.ObjectGuid != _clientObjectGuid && visuObj.ViewSettings.UpdateRate > 0)
                    yield return (uint)visuObj.ViewSettings.UpdateRate;
            }

            foreach (IWebVisualizationObject visuObj in Utilities.GetAllObjectsOfTypeBelow<IWebVisualizationObject>(_projectHandle, _appGuid))
            {
                if (visuObj.MetaObject.ObjectGuid != _clientObjectGuid && visuObj.ViewSettings.UpdateRate > 0)
                    yield return (uint)visuObj.ViewSettings.UpdateRate;
            }

        }


        /// <summary>
        /// Example: gcd(200, 150): 200 % 150 = 50, then 150 % 50 = 0, so the result is 50. When ui2
        /// is zero, ui1 is returned unchanged.
        /// </summary>
        private uint DeriveGGT(uint ui1, uint ui2)
        {
            // Euclid's algorithm
            while (ui2 != 0)
            {
                uint uiTemp = ui1 % ui2;
                ui1 = ui2;
                ui2 = uiTemp;
            }
            return ui1;
        }


        /// <summary>
        /// Re-checks the task and the typed rate, since either can change after the link was shown,
        /// then writes the proposed interval as decimal text with unit ms.
        /// </summary>
        private void OnLinkClicked(object sender, EventArgs e)
        {
            Guid taskGuid = FindVisuTask();
            if (taskGuid == Guid.Empty || !UpdateRateValid)
                return;
            IMetaObject metaObject = null;
            try
            {
                metaObject = GetModifiableObject(_projectHandle, taskGuid);
                if (metaObject == null)
                    return;
                ITaskObject task = (ITaskObject)metaObject.Object;
                task.Interval = DeriveProposedCycleTime_ms().ToString();
                task.IntervalUnit = "ms";
                _adjustControl.Hide();
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "VisualManagerEditor_TaskAdjusterClick_Error");
            }
            finally
            {
                // Whenever an object was taken for modification it is passed back, even after an
                // exception.
                if (metaObject != null)
                    APEnvironment.ObjectMgr.SetObject(metaObject, true);
            }
        }


        /// <summary>
        /// Any exception turns into null, which makes the click do nothing.
        /// </summary>
        private IMetaObject GetModifiableObject(int projectHandle, Guid objectGuid)
        {
            try
            {
                return APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
            }
            catch
            {
                return null;
            }
        }


        private void OnUpdateTimeChanged(object sender, EventArgs e)
        {
            // Stop followed by Start restarts the 500 ms wait, so the refresh runs only once
            // typing pauses.
            _timer.Stop();
            _timer.Start();
        }


        /// <summary>
        /// A non-empty OEM customization value wins and is returned without checking that it lies
        /// below the application. Otherwise the first cyclic task below the application that calls
        /// a POU whose name contains "visu_prg" in any letter case is chosen; the match is a
        /// substring test, so a name like "MyVisu_Prg2" also matches. This runs on every object
        /// modification and reads every task below the application.
        /// </summary>
        private Guid FindVisuTask()
        {
            // get guid.id from OEM prefs
            Guid taskGuid = Utilities.GetOEMCustomizationValue<Guid>("VisualManagerEditor", "VisuTaskGuidToAdjust");
            if (taskGuid != Guid.Empty)
                return taskGuid;

            // figure out task object yourself
            foreach (IMetaObjectStub stub in Utilities.GetAllObjectStubsOfTypeBelow<ITaskObject>(_projectHandle, _appGuid))
            {
                ITaskObject task = (ITaskObject)APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
                if (task.KindOf != KindOfTask.Cyclic)
                    continue;
                foreach (IPouObject pouCall in task.POUs)
                {
                    if (pouCall.Name.ToLowerInvariant().Contains("visu_prg"))    // the very most cases...
                        return task.MetaObject.ObjectGuid;
                }
            }
            // cyclic task with pou call 'visu_prg' not found, return empty guid
            return Guid.Empty;
        }


        #region IDisposable
        public void Dispose()
        {
            // The passed-in controls are only detached here, not disposed.
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            _timer.Tick -= OnTimerTick;
            _adjustControl.Click -= OnLinkClicked;
            _updateTimeControl.TextChanged -= OnUpdateTimeChanged;
            _timer.Dispose();
        }
        #endregion IDisposable
    }
}
