/*
 * Ties a lease take-on workflow step to its LTO record. setupData fetches the existing record by
 * process id when a task id is given, or builds a new LTO with a new lessee Contact; approval
 * routing is left to the base class.
 */
using WorkflowEngine.Utilities;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using WorkflowEngine.WorkflowObjects;
using UniFlow.Business.XPO.Sydarex;
using WorkflowEngine.InfoObjects;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Engines;


namespace UniFlow.Business.Processes.Sydarex
{
    public class LeaseTakeOn : WorkflowClassBase
    {
        public LTO mainObject;

        public LeaseTakeOn(int processId, int taskId)
        {
            setupData(taskId, processId);
        }

        public override void setupData(int taskId, int processId)
        {
            base.setupData(taskId, processId);
            // A positive task id means the document exists, and its LTO is fetched using the
            // process id as key.
            if (taskId > 0)
            {
                mainObject = session.GetObjectByKey<LTO>(processId);
            }
            else
            {
                mainObject = new LTO(session);
                mainObject.lessee = new Contact(session);
            }
        }


        public override string calcApproveDestination(DocumentTask currentTask, WorkflowStepApprove infoObject)
        {
            int stepNo = task.Step.No;
            
            return base.calcApproveDestination(currentTask, infoObject);
        }
    }
}
