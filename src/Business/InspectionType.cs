/*
 * Inspection types, result codes, result-to-group links and filter groups, with their collections.
 * InspectionType carries the main logic. ValidateInspectionType resolves a type by code within its
 * licence type, through a separate lookup instance, or falls back to the key already set. It then
 * loads the type and accepts it only when the load finds data and today lies in the effective
 * range. InspectionResult supplies the action and partial flag that Inspection uses to decide on a
 * re-inspection.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// An inspection type of a licence type; LoadByID / Load find it by code within the licence type.
    /// </summary>
    public class InspectionType : BusinessComponent, IInspectionType
    {
        #region Properties
        public int InspectionTypeKey
        {
            get { return GetValue<int>("InspectionTypeKey"); }
            set { SetValue("InspectionTypeKey", value); }
        }

        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public DateTime EffectiveDate
        {
            get { return GetValue<DateTime>("EffectiveDate"); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
        }

        public ILicenseType LicenseType
        {
            get { return GetReference<ILicenseType>("LicenseType"); }
        }

        public IProcessState AddOnProcessState
        {
            get { return GetReference<IProcessState>("AddOnProcessState"); }
        }

        public IFormula ScheduleConditionFormula
        {
            get { return GetReference<IFormula>("ScheduleConditionFormula"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the type (by its code within the licence type when a code is set, else by key) and
        /// checks that it exists and is effective today; 4115003 otherwise (an unknown code keeps the key).
        /// </summary>
        public Result ValidateInspectionType()
        {
            // A blank code uses the key already set; a code leads to a lookup that returns null
            // when nothing matches, and a null key from either path ends in the error below.
            object key = Inspection.IsBlank(Code) ? PrimaryKey : FindKeyByCode();
            if (key == null)
            {
                return new Result(4115003L, ResultSeverity.Error, "Invalid inspection type " + Code);
            }
            // Reached only with a key in hand, so the type is then loaded in full from that key.
            PrimaryKey = key;
            Result res = LoadByKey();
            // Example: a code that loads but whose expiry date is today or earlier fails here with
            // the same error as an unknown code.
            if (!res.IsSuccess || res.IsNoDataFound || !IsEffective)
            {
                return new Result(4115003L, ResultSeverity.Error, "Invalid inspection type " + Code);
            }
            return res;
        }

        private object FindKeyByCode()
        {
            // A separate instance does the lookup, so this type's own fields stay untouched until
            // a found key is copied back.
            InspectionType byCode = new InspectionType { UserInfo = UserInfo, Code = Code };
            // Keys of 1 or less are not copied, so the lookup then runs with the code and no
            // licence type key set.
            if (LicenseType.LicenseTypeKey > 1)
            {
                byCode.LicenseType.LicenseTypeKey = LicenseType.LicenseTypeKey;
            }
            Result res = byCode.LoadByID();
            // Failure and no data both yield null, which the caller turns into error 4115003.
            return res.IsSuccess && !res.IsNoDataFound ? byCode.PrimaryKey : null;
        }

        private bool IsEffective
        {
            get
            {
                DateTime today = ServerApplication.GetDateToday();
                // The range is half-open and a default date leaves that side open: with effective
                // day D and expiry day E the type is valid from D through the day before E, not on
                // E.
                return (EffectiveDate == NullDefault.DateTimeDefault || EffectiveDate <= today)
                    && (ExpireDate == NullDefault.DateTimeDefault || ExpireDate > today);
            }
        }
        #endregion
    }

    public class InspectionTypeCollection : BusinessComponentCollection<IInspectionType>, IInspectionTypeCollection
    {
    }

    /// <summary>
    /// An inspection result code (table LICINSPRESULT, keyed by its code; " " = no result).
    /// </summary>
    public class InspectionResult : BusinessComponent, IInspectionResult
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }

        /// <summary>
        /// Read together with ResultAction by Inspection.NeedsReInspection; true lets a partial
        /// inspection need a re-inspection.
        /// </summary>
        public bool CheckForPartial
        {
            get { return GetValue<bool>("CheckForPartial"); }
        }

        public LicenseInspectionResultAction ResultAction
        {
            get { return GetValue<LicenseInspectionResultAction>("ResultAction"); }
        }

        public ICodeValue AutoComplianceCodeViolationStatus
        {
            get { return GetReference<ICodeValue>("AutoComplianceCodeViolationStatus"); }
        }

        public DateTime EffectiveDate
        {
            get { return GetValue<DateTime>("EffectiveDate"); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
        }
    }

    public class InspectionResultCollection : BusinessComponentCollection<IInspectionResult>, IInspectionResultCollection
    {
    }

    /// <summary>
    /// Links a result code to a filter group.
    /// </summary>
    public class InspectionResultGroupLink : BusinessComponent, IInspectionResultGroupLink
    {
        public IInspectionResult InspectionResult
        {
            get { return GetReference<IInspectionResult>("InspectionResult"); }
        }
    }

    public class InspectionResultGroupLinkCollection : BusinessComponentCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection
    {
    }

    /// <summary>
    /// A named group of result codes (GroupType = CDRFilterCodeGroupType), linked to inspection types.
    /// </summary>
    public class FilterGroup : BusinessComponent, IFilterGroup
    {
        public int FilterGroupKey
        {
            get { return GetValue<int>("FilterGroupKey"); }
        }

        public string Name
        {
            get { return GetValue<string>("Name"); }
        }

        public bool ShowAllCode
        {
            get { return GetValue<bool>("ShowAllCode"); }
        }
    }

    public class FilterGroupCollection : BusinessComponentCollection<IFilterGroup>, IFilterGroupCollection
    {
    }
}
