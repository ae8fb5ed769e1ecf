/*
 * Stores one day or part day of leave for a document process, in the TrnLeaveDay table. The
 * computed properties give subject, detail, resource and duration text for display. LeaveForm
 * loads these rows by Document and filters them by LeaveType.
 */
using System;
using DevExpress.Xpo;
using WorkflowEngine.SystemObjects;
using WorkflowEngine.WorkflowObjects;
using WorkflowEngine.Utilities;
using WorkflowEngine.Converters;

namespace UniFlow.Business.XPO.Ellano
{
    [PersistentAttribute("TrnLeaveDay")]
    public class LeaveDay : XPObject
    {
        DocumentProcess docProcess = null;
        /// <summary>
        /// A new day starts as All, which LeaveForm's type filter never selects. It appears only in
        /// the unfiltered list.
        /// </summary>
        leaveType type = leaveType.All;
        DateTime leaveDate;
        double amount = 0;
        string info = null;

        /// <summary>
        /// The numbers are what the Type column holds, and what LeaveForm filters on.
        /// </summary>
        public enum leaveType
        {
            All = 0,
            Annual = 1,
            Sick = 2,
            Other = 3
        }

        public LeaveDay()
        {
        }
        public LeaveDay(Session session) : base(session) { }


        [NonPersistent]
        public string AppointSubject
        {
            get
            {
                // The display text comes from GetEnumDescription for the leave type.
                return DisplayFunctions.GetEnumDescription<leaveType>(type);
            }
        }

        [NonPersistent]
        public string AppointSubjectDetail
        {
            get
            {
                // With info present, the text is the subject, a colon, then the info. For example,
                // the Annual subject with info "am" gives that subject followed by ":am".
                if (info != null)
                {
                    return this.AppointSubject + ":" + info;
                }
                else
                {
                    return this.AppointSubject;
                }

            }
        }

        [NonPersistent]
        public int AppointResource
        {
            get
            {
                // Needs Document to be set and its AddInfo to hold an integer. A null Document
                // throws NullReferenceException, and non-numeric text throws FormatException.
                return Convert.ToInt32(docProcess.AddInfo);
            }
        }

        [NonPersistent]
        public string Duration
        {
            get
            {
                // An amount of 1 gives "Full-Day" and 0.5 gives "Half Day". Any other amount, for
                // example 2, gives an empty string.
                if (amount == 1)
                {
                    return "Full-Day";
                }
                else if (amount == 0.5)
                {
                    return "Half Day";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [PersistentAttribute("DocumentId")]
        public DocumentProcess Document
        {
            get { return docProcess; }
            set { SetPropertyValue<DocumentProcess>("Document", ref docProcess, value); }
        }

        /// <summary>
        /// Stored in the Type column through EnumValueConverter.
        /// </summary>
        [PersistentAttribute("Type"), ValueConverter(typeof(EnumValueConverter<leaveType>))]
        public leaveType LeaveType
        {
            get { return type; }
            set { SetPropertyValue<leaveType>("LeaveType", ref type, value); }
        }

        /// <summary>
        /// Not nullable, so a day that is never set holds DateTime.MinValue.
        /// </summary>
        [PersistentAttribute("Date")]
        public DateTime LeaveDate
        {
            get { return leaveDate; }
            set { SetPropertyValue<DateTime>("LeaveDate", ref leaveDate, value); }
        }

        [PersistentAttribute("Amount")]
        public double LeaveAmount
        {
            get { return amount; }
            set { SetPropertyValue<double>("LeaveAmount", ref amount, value); }
        }

        [PersistentAttribute("Info")]
        public string LeaveInfo
        {
            get { return info; }
            set { SetPropertyValue<string>("LeaveInfo", ref info, value); }
        }

    }
}
