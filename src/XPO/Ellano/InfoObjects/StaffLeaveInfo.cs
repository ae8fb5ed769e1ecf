/*
 * Parses and rebuilds a pipe-separated staff leave string of seven numbers: annual allowed, taken
 * and remaining, sick allowed and taken, and other allowed and taken. The constructor splits it
 * into fields, ToString writes them back in that order, and the Get methods report remaining days.
 */
using System;
using IBMU2.UODOTNET;
using WorkflowEngine.SystemObjects;
using UniFlow.Business.Objects.Ellano;
using WorkflowEngine.WorkflowObjects;
using DevExpress.Xpo;
using WorkflowEngine.Engines;
using WorkflowEngine.Utilities;
using WorkflowEngine.InfoObjects;

namespace UniFlow.Business.XPO.Ellano.InfoObjects
{
    public class StaffLeaveInfo
    {
        /// <summary>
        /// Keeps the string as given, including null or empty.
        /// </summary>
        private readonly String dataString;
        private double annualDaysAllowed;
        private double annualDaysTaken;
        private double annualDaysRemaining;
        private double sickDaysAllowed;
        private double sickDaysTaken;
        private double otherDaysAllowed;
        private double otherDaysTaken;

        public StaffLeaveInfo(String info)
        {
            this.dataString = info;
            if (info == null || info.Equals(String.Empty))
                return;
            String[] segments = info.Split('|');
            this.annualDaysAllowed = Convert.ToDouble(segments[0]);
            this.annualDaysTaken = Convert.ToDouble(segments[1]);
            this.annualDaysRemaining = Convert.ToDouble(segments[2]);

            this.sickDaysAllowed = Convert.ToDouble(segments[3]);
            this.sickDaysTaken = Convert.ToDouble(segments[4]);

            this.otherDaysAllowed = Convert.ToDouble(segments[5]);
            this.otherDaysTaken = Convert.ToDouble(segments[6]);
        }

        public override string ToString()
        {
            String output = Convert.ToString(this.annualDaysAllowed) + "|" + Convert.ToString(this.annualDaysTaken) + "|" + Convert.ToString(this.annualDaysRemaining);
            output += "|" + Convert.ToString(this.sickDaysAllowed) + "|" + Convert.ToString(this.sickDaysTaken);
            output += "|" + Convert.ToString(this.otherDaysAllowed) + "|" + Convert.ToString(this.otherDaysTaken);
            return output;
        }

        public double GetAnnualRemaining()
        {
            // Annual remaining is read straight from the third segment, unlike the sick and other
            // figures.
            return this.annualDaysRemaining;
        }

        public double GetSickRemaining()
        {
            // For "10|4|6|5|1|2|0" this gives 5 - 1 = 4 sick days and, in GetOtherRemaining, 2 - 0
            // = 2 other days.
            return this.sickDaysAllowed - this.sickDaysTaken;
        }

        public double GetOtherRemaining()
        {
            return this.otherDaysAllowed - this.otherDaysTaken;
        }
    }
}
