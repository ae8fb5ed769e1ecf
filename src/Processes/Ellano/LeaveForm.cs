/*
 * Holds the leave days of one leave document in an XPO collection. setupData fills the collection
 * from the database for an existing task, or starts it empty. Callers then read the days,
 * optionally filtered by leave type, or add new ones.
 */
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using WorkflowEngine.Utilities;
using UniFlow.Business.XPO.Ellano;

namespace UniFlow.Business.Processes.Ellano
{
    public class LeaveForm : WorkflowClassBase
    {
        /// <summary>
        /// Set only in setupData, so every other member depends on setupData having run.
        /// </summary>
        private XPCollection<LeaveDay> leaveDays;

        public XPCollection<LeaveDay> getLeaveDays(LeaveDay.leaveType typeEnum)
        {
            // All returns the backing collection itself, so changes to the result change this
            // form's days.
            if (typeEnum == LeaveDay.leaveType.All)
            {
                return leaveDays;
            }
            else
            {
                int type = DisplayFunctions.GetEnumInt<LeaveDay.leaveType>(typeEnum);
                // Compares the LeaveType column with the value that GetEnumInt gives for the
                // requested type.
                BinaryOperator filter = new BinaryOperator("LeaveType", type, BinaryOperatorType.Equal);
                // Builds a new collection filtered from the loaded days, not a new query over
                // every leave day.
                return new XPCollection<LeaveDay>(session, leaveDays, filter);
            }
        }

        /// <summary>
        /// Adding does not set the day's Document. On a later load, only days whose Document equals
        /// the process id are read back.
        /// </summary>
        public void AddLeaveDay(LeaveDay day)
        {
            // Add this leave day to the collection for this document
            this.leaveDays.Add(day);
        }

        /// <summary>
        /// The arguments are passed to setupData in reverse order, because it takes the task id
        /// first.
        /// </summary>
        public LeaveForm(int processId, int taskId)
        {
            setupData(taskId, processId);
        }

        public override void setupData(int taskId, int processId)
        {
            // The base call runs first so that session is ready before the collections below use
            // it.
            base.setupData(taskId, processId);
            if (taskId > 0)
            {
                // For a task id above 0, loads the days whose Document is this process id.
                BinaryOperator leaveFilter = new BinaryOperator("Document", processId, BinaryOperatorType.Equal);
                leaveDays = new XPCollection<LeaveDay>(session, leaveFilter);
            }
            else
            {
                // The false argument gives an empty collection that is not loaded from the
                // database.
                leaveDays = new XPCollection<LeaveDay>(session, false);
            }
        }
    }
}
