/*
 * Business components for business licences, their types, detail rows and detail types, each
 * exposing stored fields through the base class's GetValue, SetValue, GetReference and GetChildren
 * by field name. AddInspection is the main flow. It points this licence at the licence number the
 * inspection names, reloading when needed, and checks the inspection type. It then fills the
 * inspection's defaults and per-type sequence number from this licence's key and adds it.
 * ProcessNextState advances the licence one process state and saves it. AddApplicationDetail adds
 * a detail row and reloads it from storage.
 */
using System;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// A business licence (application); LoadByID loads it by licence number.
    /// </summary>
    public class LicenseApplication : BusinessComponent, ILicenseApplication
    {
        #region Properties
        public int LicenseKey
        {
            get { return GetValue<int>("LicenseKey"); }
            set { SetValue("LicenseKey", value); }
        }

        public string LicenseNumber
        {
            get { return GetValue<string>("LicenseNumber"); }
            set { SetValue("LicenseNumber", value); }
        }

        public string BusinessName
        {
            get { return GetValue<string>("BusinessName"); }
            set { SetValue("BusinessName", value); }
        }

        public string DBAName
        {
            get { return GetValue<string>("DBAName"); }
            set { SetValue("DBAName", value); }
        }

        public string TypeOfBusiness
        {
            get { return GetValue<string>("TypeOfBusiness"); }
            set { SetValue("TypeOfBusiness", value); }
        }

        public string LicenseCategory
        {
            get { return GetValue<string>("LicenseCategory"); }
            set { SetValue("LicenseCategory", value); }
        }

        public string Location
        {
            get { return GetValue<string>("Location"); }
            set { SetValue("Location", value); }
        }

        public string Priority
        {
            get { return GetValue<string>("Priority"); }
            set { SetValue("Priority", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>
        /// These date and distance fields have no setters, so their values come only from what the
        /// component loads.
        /// </summary>
        public DateTime? GracePeriodExpireDate
        {
            get { return GetValue<DateTime?>("GracePeriodExpireDate"); }
        }

        public DateTime? ExpireDate
        {
            get { return GetValue<DateTime?>("ExpireDate"); }
        }

        public int LinearFromFeet
        {
            get { return GetValue<int>("LinearFromFeet"); }
        }

        public int LinearToFeet
        {
            get { return GetValue<int>("LinearToFeet"); }
        }

        /// <summary>
        /// Reference properties are read-only here; ProcessNextState changes ProcessState through
        /// SetReference instead.
        /// </summary>
        public ILicenseType LicenseType
        {
            get { return GetReference<ILicenseType>("LicenseType"); }
        }

        public ICodeValue BusinessLicenseStatus
        {
            get { return GetReference<ICodeValue>("BusinessLicenseStatus"); }
        }

        public IProcessState ProcessState
        {
            get { return GetReference<IProcessState>("ProcessState"); }
        }

        public IAddress Address
        {
            get { return GetReference<IAddress>("Address"); }
        }

        public IAsset Asset
        {
            get { return GetReference<IAsset>("Asset"); }
        }

        public ILicenseDetailCollection LicenseDetails
        {
            get { return GetChildren<ILicenseDetailCollection>("LicenseDetails"); }
        }

        /// <summary>The licence's inspections (the viewer's history tab).</summary>
        public IInspectionCollection Inspections
        {
            get { return GetChildren<IInspectionCollection>("Inspections"); }
        }

        /// <summary>
        /// Explicit implementation for ILicenseApplicationBase: it returns the same stored value as
        /// the public LicenseNumber, but callers using that interface get no setter.
        /// </summary>
        string ILicenseApplicationBase.LicenseNumber
        {
            get { return LicenseNumber; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the inspection under the licence it names (this one, loaded again by that number when
        /// it differs): the inspection type must exist and be effective (4115003 otherwise); the new
        /// inspection gets its defaults and the next type number of its licence and type.
        /// </summary>
        public Result AddInspection(IInspection inspection)
        {
            // A non-blank number that differs from this licence's makes this same instance become
            // that licence. For example, with "A" loaded and an inspection naming "B",
            // LicenseNumber becomes "B" and LoadByID runs. A blank number keeps the current
            // licence and loads it only if it is not loaded yet.
            string number = inspection.LicenseApplication.LicenseNumber;
            bool other = !Inspection.IsBlank(number) && number != LicenseNumber;
            if (other)
            {
                LicenseNumber = number;
            }
            Result res = IsLoaded && !other ? Result.Success : LoadByID();
            // A failed load and a load that finds no row both end here with error 4115004, naming
            // the number that was tried.
            if (!res.IsSuccess || res.IsNoDataFound)
            {
                return new Result(4115004L, ResultSeverity.Error, "No licence " + LicenseNumber);
            }
            // A failed type check is passed back unchanged and nothing is added.
            res = inspection.InspectionType.ValidateInspectionType();
            if (res.HasFailed)
            {
                return res;
            }
            // The cast to the concrete Inspection throws if the caller passed some other
            // IInspection implementation.
            Inspection insp = (Inspection)inspection;
            insp.LicenseApplication = this;
            insp.SetNewDefaults();
            // Numbering reads this.LicenseKey, so it must follow the reload above; otherwise it
            // would count the inspections of the previously loaded licence.
            insp.InspectionTypeNumber = NextInspectionTypeNumber(inspection.InspectionType.InspectionTypeKey);
            return insp.Add();
        }

        /// <summary>
        /// One more than the highest type number of this licence's inspections of the type (1 for the first).
        /// </summary>
        private int NextInspectionTypeNumber(int inspectionTypeKey)
        {
            // The query collection carries this component's UserInfo so that it loads under the
            // same user.
            InspectionCollection same = new InspectionCollection { UserInfo = UserInfo };
            DBOperativeCollection where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication", ComparisonOperator.Equals, LicenseKey));
            where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionType", ComparisonOperator.Equals, inspectionTypeKey));
            same.Load(where);
            // DefaultIfEmpty(0) makes the first inspection of a type get 1. Numbers 1 and 3
            // already present give 4, so gaps are never refilled.
            return same.Cast<Inspection>().Select(x => x.InspectionTypeNumber).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>
        /// Moves the licence to the next state of its process state, when there is one.
        /// </summary>
        public Result ProcessNextState()
        {
            // NextProcessState exists only on the concrete ProcessState, hence the cast.
            IProcessState next = ((ProcessState)ProcessState).NextProcessState;
            // A next-state key of 0 or 1 counts as no next state: the method returns success
            // without changing or saving anything.
            if (next.ProcessStateKey <= 1)
            {
                return Result.Success;
            }
            // The reference is set before Update so that the saved row carries the new state.
            SetReference("ProcessState", next);
            return Update();
        }
        #endregion
    }

    /// <summary>
    /// A C# member cannot share its enclosing type's name, so the licence type's name is reachable
    /// only through the explicit ILicenseType.LicenseType below.
    /// </summary>
    public class LicenseType : BusinessComponent, ILicenseType
    {
        public int LicenseTypeKey
        {
            get { return GetValue<int>("LicenseTypeKey"); }
            set { SetValue("LicenseTypeKey", value); }
        }

        string ILicenseType.LicenseType
        {
            get { return GetValue<string>("LicenseType"); }
        }
    }

    /// <summary>
    /// A detail row of a licence.
    /// </summary>
    public class LicenseDetail : BusinessComponent, ILicenseDetail
    {
        public int LicenseDetailKey
        {
            get { return GetValue<int>("LicenseDetailKey"); }
            set { SetValue("LicenseDetailKey", value); }
        }

        public ILicenseApplication LicenseApplication
        {
            get { return GetReference<ILicenseApplication>("LicenseApplication"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
            set { SetValue("Description", value); }
        }

        public string DetailValue
        {
            get { return GetValue<string>("DetailValue"); }
            set { SetValue("DetailValue", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public ILicenseDetailType LicenseDetailType
        {
            get { return GetReference<ILicenseDetailType>("LicenseDetailType"); }
        }

        public Result AddApplicationDetail()
        {
            // If Add fails, its result is returned and no reload is attempted.
            Result res = Add();
            // reloaded so that its type shows in the grid it joins
            return res.IsSuccess ? LoadByKey() : res;
        }
    }

    /// <summary>
    /// Only the key is writable; Description and AccessItem come from the load.
    /// </summary>
    public class LicenseDetailType : BusinessComponent, ILicenseDetailType
    {
        public int LicenseDetailTypeKey
        {
            get { return GetValue<int>("LicenseDetailTypeKey"); }
            set { SetValue("LicenseDetailTypeKey", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public IAccessItem AccessItem
        {
            get { return GetReference<IAccessItem>("AccessItem"); }
        }
    }

    /// <summary>
    /// No members of its own; loading and enumeration come from
    /// BusinessComponentCollection&lt;ILicenseDetail&gt;.
    /// </summary>
    public class LicenseDetailCollection : BusinessComponentCollection<ILicenseDetail>, ILicenseDetailCollection
    {
    }
}
