/*
 * Persists staff members as users with extra leave data, and looks a profile up by login code.
 */
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.Engines;
using DevExpress.Data.Filtering;

namespace UniFlow.Business.XPO.Ellano
{
    using UniFlow.Business.XPO.Ellano.InfoObjects;
    using WorkflowEngine.Converters;
    using WorkflowEngine.SystemObjects;

    [Persistent("TrnStaff")]
    public class StaffMember : User
    {
        private StaffLeaveInfo leaveInfo;
        
        public StaffMember() {}
        public StaffMember(Session session) : base(session) { }
 
        /// <summary>
        /// Stored in a column of size 200 through InfoValueConverter, so the leave info is
        /// converted to and from its stored form on save and load.
        /// </summary>
        [ValueConverter(typeof(InfoValueConverter<StaffLeaveInfo>))]
        [Size(200)]
        public StaffLeaveInfo LeaveInfo
        {
            get
            {
                return leaveInfo;
            }
            set
            {
                SetPropertyValue<StaffLeaveInfo>("LeaveInfo", ref leaveInfo, value);
            }
        }

        /// <summary>
        /// Returns a member only when exactly one has this LoginCode; no match and duplicate
        /// matches both give null.
        /// </summary>
        public static StaffMember getProfile(Session session, string loginCode)
        {
            BinaryOperator codeFilter = new BinaryOperator("LoginCode", loginCode, BinaryOperatorType.Equal);

            XPCollection<StaffMember> staffMembers = new XPCollection<StaffMember>(session, codeFilter);
            if (staffMembers.Count == 1)
                return staffMembers[0];

            return null;
        }



    }

}
