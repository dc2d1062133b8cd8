/*
 * Holds one licence inspection and drives its workflow: checking the type's schedule condition,
 * recording a result and following that result up. RecordInspectionResult with arguments first
 * saves the result fields. While each step still succeeds, it then adds a re-inspection through
 * the licence's AddInspection and moves every open code violation to the status carried by the
 * passed violation. Open violations are reloaded each time they are queried. SetNewDefaults
 * derives the scheduled, assigned and audit fields of a new inspection from what the caller filled
 * in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// A licence inspection (table LICINSP). Result code " " means no result yet.
    /// </summary>
    public class Inspection : BusinessComponent, IInspection
    {
        #region Properties
        public int InspectionKey
        {
            get { return GetValue<int>("InspectionKey"); }
            set { SetValue("InspectionKey", value); }
        }

        public int InspectionTypeNumber
        {
            get { return GetValue<int>("InspectionTypeNumber"); }
            set { SetValue("InspectionTypeNumber", value); }
        }

        public ILicenseApplication LicenseApplication
        {
            get { return GetReference<ILicenseApplication>("LicenseApplication"); }
            set { SetReference("LicenseApplication", value); }
        }

        public IInspectionType InspectionType
        {
            get { return GetReference<IInspectionType>("InspectionType"); }
            set { SetReference("InspectionType", value); }
        }

        public IInspectionResult InspectionResult
        {
            get { return GetReference<IInspectionResult>("InspectionResult"); }
            set { SetReference("InspectionResult", value); }
        }

        public IEmployee AssignedTo
        {
            get { return GetReference<IEmployee>("AssignedTo"); }
            set { SetReference("AssignedTo", value); }
        }

        public IEmployee InspectedBy
        {
            get { return GetReference<IEmployee>("InspectedBy"); }
            set { SetReference("InspectedBy", value); }
        }

        public IEmployee ResultBy
        {
            get { return GetReference<IEmployee>("ResultBy"); }
            set { SetReference("ResultBy", value); }
        }

        public IEmployee ScheduledBy
        {
            get { return GetReference<IEmployee>("ScheduledBy"); }
            set { SetReference("ScheduledBy", value); }
        }

        public IEmployee CallBy
        {
            get { return GetReference<IEmployee>("CallBy"); }
        }

        public DateTime CallDateTime
        {
            get { return GetValue<DateTime>("CallDateTime"); }
            set { SetValue("CallDateTime", value); }
        }

        public DateTime ScheduledDateTime
        {
            get { return GetValue<DateTime>("ScheduledDateTime"); }
            set { SetValue("ScheduledDateTime", value); }
        }

        public DateTime StartDateTime
        {
            get { return GetValue<DateTime>("StartDateTime"); }
            set { SetValue("StartDateTime", value); }
        }

        public DateTime CompletedDateTime
        {
            get { return GetValue<DateTime>("CompletedDateTime"); }
            set { SetValue("CompletedDateTime", value); }
        }

        public DateTime ResultDateTime
        {
            get { return GetValue<DateTime>("ResultDateTime"); }
            set { SetValue("ResultDateTime", value); }
        }

        public DateTime LastModifiedDateTime
        {
            get { return GetValue<DateTime>("LastModifiedDateTime"); }
            set { SetValue("LastModifiedDateTime", value); }
        }

        public string TimePreference
        {
            get { return GetValue<string>("TimePreference"); }
            set { SetValue("TimePreference", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public string Location
        {
            get { return GetValue<string>("Location"); }
            set { SetValue("Location", value); }
        }

        public string InspectionStatus
        {
            get { return GetValue<string>("InspectionStatus"); }
            set { SetValue("InspectionStatus", value); }
        }

        public decimal InspectionHours
        {
            get { return GetValue<decimal>("InspectionHours"); }
            set { SetValue("InspectionHours", value); }
        }

        public decimal OdometerStart
        {
            get { return GetValue<decimal>("OdometerStart"); }
            set { SetValue("OdometerStart", value); }
        }

        public decimal OdometerStop
        {
            get { return GetValue<decimal>("OdometerStop"); }
            set { SetValue("OdometerStop", value); }
        }

        public int SameTripInspection
        {
            get { return GetValue<int>("SameTripInspection"); }
            set { SetValue("SameTripInspection", value); }
        }

        public bool IsScheduled
        {
            get { return GetValue<bool>("IsScheduled"); }
            set { SetValue("IsScheduled", value); }
        }

        public bool IsAssigned
        {
            get { return GetValue<bool>("IsAssigned"); }
            set { SetValue("IsAssigned", value); }
        }

        public bool IsPartial
        {
            get { return GetValue<bool>("IsPartial"); }
            set { SetValue("IsPartial", value); }
        }

        /// <summary>
        /// Child collections are fetched by name from the base; InspectionCodeViolations is the one
        /// the open-violation helpers load, filter and update.
        /// </summary>
        public IInspectionDetailCollection InspectionDetails
        {
            get { return GetChildren<IInspectionDetailCollection>("InspectionDetails"); }
        }

        public IChildComponentCollection InspectionAttachments
        {
            get { return GetChildren<IChildComponentCollection>("InspectionAttachments"); }
        }

        public IChildComponentCollection InspectionCodeViolations
        {
            get { return GetChildren<IChildComponentCollection>("InspectionCodeViolations"); }
        }

        public IChildComponentCollection Logs
        {
            get { return GetChildren<IChildComponentCollection>("Logs"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the inspection type's schedule-condition handler with the licence and this inspection;
        /// an explicit false refuses the schedule. A handler key of 1 or less means no condition.
        /// </summary>
        public Result CheckScheduleCondition()
        {
            // Example: a formula HandlerKey of 0 or 1 returns success here without invoking
            // anything, while a key of 7 goes on to run that handler.
            int handlerKey = InspectionType.ScheduleConditionFormula.HandlerKey;
            if (handlerKey <= 1)
            {
                return Result.Success;
            }
            object retVal;
            // The handler receives the licence and this inspection as arguments; whatever it
            // returns arrives through retVal.
            Result res = ServerApplication.InvokeSpecificEvent(handlerKey, UserInfo, out retVal, LicenseApplication, this);
            // Only a returned bool false turns a successful call into error 4115992; true, a
            // non-bool value or null keeps the call's own result, and a failed call is returned as
            // it is.
            if (res.IsSuccess && retVal is bool && !(bool)retVal)
            {
                res = new Result(4115992L, ResultSeverity.Error, InspectionType.Code + " cannot be scheduled.");
            }
            return res;
        }

        /// <summary>
        /// Saves the result fields of this inspection; the result date defaults to now.
        /// </summary>
        public Result RecordInspectionResult()
        {
            // An explicitly entered result date is kept; only the default value is replaced by
            // server time.
            if (ResultDateTime == NullDefault.DateTimeDefault)
            {
                ResultDateTime = ServerApplication.GetDateNow();
            }
            // The modified stamp is renewed on every call, just before Update persists the fields.
            LastModifiedDateTime = ServerApplication.GetDateNow();
            return Update();
        }

        /// <summary>
        /// Saves the result, adds the re-inspection when the result asks for one, and gives the open
        /// code violations the compliance status when one was entered.
        /// </summary>
        public Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation codeViolation)
        {
            // Each later step runs only while the combined result is still a success, so a failed
            // save adds no re-inspection and changes no violation.
            Result res = RecordInspectionResult();
            if (res.IsSuccess && reInspection != null && NeedsReInspection)
            {
                // The cast requires the passed re-inspection to be an instance of this concrete
                // Inspection class.
                res += AddReInspection((Inspection)reInspection);
            }
            // The passed violation only carries the new status code and date and is not saved
            // itself; a blank status code, such as " ", skips the update.
            if (res.IsSuccess && codeViolation != null && !IsBlank(codeViolation.ViolationStatus.Code))
            {
                res += UpdateOpenCodeViolations(codeViolation);
            }
            return res;
        }

        public int GetOpenCodeViolationCount()
        {
            // Every call reloads the violation children before counting them.
            return OpenCodeViolations().Count();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The result's action schedules a re-inspection, or it checks for partials and this one is partial.
        /// </summary>
        private bool NeedsReInspection
        {
            get
            {
                // Example: a result whose action is ScheduleReInspection (or its alias ReInspect)
                // needs one whatever IsPartial says; a Comply result needs one only when it checks
                // for partials and IsPartial is true.
                return InspectionResult.ResultAction == LicenseInspectionResultAction.ScheduleReInspection
                    || (InspectionResult.CheckForPartial && IsPartial);
            }
        }

        private Result AddReInspection(Inspection reInspection)
        {
            // A re-inspection that has no type code of its own inherits this inspection's type.
            if (IsBlank(reInspection.InspectionType.Code))
            {
                reInspection.InspectionType = InspectionType;
            }
            // The number follows on from this inspection's: type number 2 gives the re-inspection
            // number 3.
            reInspection.InspectionTypeNumber = InspectionTypeNumber + 1;
            // Added under this inspection's licence, the same call
            // EndorsementActivity.AddEndorsementActivity makes.
            return LicenseApplication.AddInspection(reInspection);
        }

        private Result UpdateOpenCodeViolations(IInspectionCodeViolation status)
        {
            Result res = Result.Success;
            // The date is chosen once so every updated violation gets the same status date; a
            // default StatusDateTime on the carrier means server time now.
            DateTime when = status.StatusDateTime != NullDefault.DateTimeDefault ? status.StatusDateTime : ServerApplication.GetDateNow();
            // ToList fixes the set of open violations before any status changes, since a new
            // status can change IsOpen; the cast needs each child to be an
            // InspectionCodeViolation.
            foreach (InspectionCodeViolation violation in OpenCodeViolations().ToList())
            {
                violation.ViolationStatus.Code = status.ViolationStatus.Code;
                violation.StatusDateTime = when;
                // Each violation is saved separately and the results are combined, so the loop
                // goes on through the rest after a failed update.
                res += violation.Update();
            }
            return res;
        }

        private IEnumerable<InspectionCodeViolation> OpenCodeViolations()
        {
            // Load runs on every query, so the IsOpen filter works over freshly loaded children.
            InspectionCodeViolations.Load();
            return InspectionCodeViolations.Cast<InspectionCodeViolation>().Where(x => x.IsOpen);
        }

        /// <summary>
        /// Defaults of a new inspection: scheduled/assigned flags, who scheduled it, dates.
        /// </summary>
        internal void SetNewDefaults()
        {
            // A scheduled date other than the default marks the inspection scheduled; a non-blank
            // assigned employee ID marks it assigned.
            IsScheduled = ScheduledDateTime != NullDefault.DateTimeDefault;
            IsAssigned = !IsBlank(AssignedTo.EmployeeID);
            // ScheduledBy is filled from the current user only for a scheduled inspection that
            // names no scheduler, and only when user info exists.
            if (IsScheduled && IsBlank(ScheduledBy.EmployeeID) && UserInfo != null)
            {
                ScheduledBy.EmployeeID = UserInfo.EmployeeId;
            }
            // A result code present at creation gets a result date unless one was entered; the
            // code " " counts as blank here, so it gets none.
            if (!IsBlank(InspectionResult.Code) && ResultDateTime == NullDefault.DateTimeDefault)
            {
                ResultDateTime = ServerApplication.GetDateNow();
            }
            LastModifiedDateTime = ServerApplication.GetDateNow();
        }

        internal static bool IsBlank(string value)
        {
            // Null, empty and whitespace-only strings all count as blank, which is how the
            // single-space codes read as unset.
            return string.IsNullOrWhiteSpace(value);
        }
        #endregion
    }

    public class InspectionCollection : BusinessComponentCollection<IInspection>, IInspectionCollection
    {
    }
}
