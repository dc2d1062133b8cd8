/*
 * Components for licence endorsements, endorsement activities and screen constraints, each reading
 * and writing its fields by name through the BusinessComponent GetValue, GetReference, SetValue
 * and SetReference accessors. EndorsementActivity hands inspection creation to the licence's
 * AddInspection. It then persists its own row through the base Add, filling the licence,
 * inspection and timestamp itself. The caller assigns Endorsement beforehand.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// An endorsement of a licence.
    /// </summary>
    public class Endorsement : BusinessComponent, IEndorsement
    {
        public int EndorsementKey
        {
            get { return GetValue<int>("EndorsementKey"); }
        }

        public ILicenseApplication LicenseApplication
        {
            get { return GetReference<ILicenseApplication>("LicenseApplication"); }
        }

        /// <summary>
        /// Explicit implementation, so the IEndorsementBase member, typed as the base licence
        /// interface, returns the same reference as the richer public property.
        /// </summary>
        ILicenseApplicationBase IEndorsementBase.LicenseApplication
        {
            get { return LicenseApplication; }
        }
    }

    /// <summary>
    /// An inspection done for an endorsement: AddEndorsementActivity adds the inspection under the
    /// licence, Add records the activity that links endorsement, licence and inspection.
    /// </summary>
    public class EndorsementActivity : BusinessComponent, IEndorsementActivity
    {
        public IEndorsement Endorsement
        {
            get { return GetReference<IEndorsement>("Endorsement"); }
            set { SetReference("Endorsement", value); }
        }

        public ILicenseApplication LicenseApplication
        {
            get { return GetReference<ILicenseApplication>("LicenseApplication"); }
        }

        public IInspection Inspection
        {
            get { return GetReference<IInspection>("Inspection"); }
        }

        public DateTime ActivityDateTime
        {
            get { return GetValue<DateTime>("ActivityDateTime"); }
            set { SetValue("ActivityDateTime", value); }
        }

        public Result AddEndorsementActivity(ILicenseApplication license, IInspection inspection)
        {
            return license.AddInspection(inspection);
        }

        public Result Add(ILicenseApplication license, IInspection inspection)
        {
            // LicenseApplication and Inspection have no setters, so these two calls are the only
            // place in this class that fills them; the timestamp is taken from server time, not
            // from the caller.
            SetReference("LicenseApplication", license);
            SetReference("Inspection", inspection);
            ActivityDateTime = ServerApplication.GetDateNow();
            // The base Add persists the row, so an Endorsement reference not set through its
            // setter before this call is stored as it stands.
            return Add();
        }
    }

    /// <summary>
    /// A screen constraint: for a control type at a milestone (process state), its setting.
    /// </summary>
    public class Constraint : BusinessComponent, IConstraint
    {
        public CDRConstraintControlEnum ConstraintControlType
        {
            get { return GetValue<CDRConstraintControlEnum>("ConstraintControlType"); }
        }

        public IProcessState Milestone
        {
            get { return GetReference<IProcessState>("Milestone"); }
        }

        public CDRConstraintsEnum Setting
        {
            get { return GetValue<CDRConstraintsEnum>("Setting"); }
        }
    }
}
