// Stand-in for the host workflow engine (the program that loads this plug-in): its documents,
// tasks, steps and the base of the process classes, plain.
using DevExpress.Xpo;
using WorkflowEngine.InfoObjects;
using WorkflowEngine.SystemObjects;

namespace WorkflowEngine.WorkflowObjects
{
    /// <summary>
    /// A workflow document; its Id is the process id.
    /// </summary>
    public class DocumentProcess : XPLiteObject
    {
        int id = 0;
        string addInfo = null;

        public DocumentProcess()
        {
        }
        public DocumentProcess(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public string AddInfo
        {
            get { return addInfo; }
            set { SetPropertyValue("AddInfo", ref addInfo, value); }
        }
    }

    public class WorkflowStep : XPLiteObject
    {
        int id = 0;
        int no = 0;

        public WorkflowStep()
        {
        }
        public WorkflowStep(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public int No
        {
            get { return no; }
            set { SetPropertyValue("No", ref no, value); }
        }
    }

    /// <summary>
    /// A task of a document, at one step of its workflow.
    /// </summary>
    public class DocumentTask : XPLiteObject
    {
        int id = 0;
        WorkflowStep step = null;

        public DocumentTask()
        {
        }
        public DocumentTask(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public WorkflowStep Step
        {
            get { return step; }
            set { SetPropertyValue("Step", ref step, value); }
        }
    }

    /// <summary>
    /// The base of the process classes that the engine creates with (processId, taskId); the
    /// engine commits their session.
    /// </summary>
    public class WorkflowClassBase
    {
        public UnitOfWork session;
        public DocumentTask task;

        public virtual void setupData(int taskId, int processId)
        {
            session = new UnitOfWork();
            if (taskId > 0)
                task = session.GetObjectByKey<DocumentTask>(taskId);
        }

        public virtual void commitAttachments(ProgressObject progressObject)
        {
        }

        /// <summary>
        /// Routes the approval to the destination that the approve step names.
        /// </summary>
        public virtual string calcApproveDestination(DocumentTask currentTask, WorkflowStepApprove infoObject)
        {
            return infoObject.Destination;
        }
    }
}

namespace WorkflowEngine.InfoObjects
{
    /// <summary>
    /// The settings of an approve step: where an approval goes.
    /// </summary>
    public class WorkflowStepApprove
    {
        public string Destination { get; set; }
    }
}
