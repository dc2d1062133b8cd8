/*
 * Interfaces, the result-action enum and the reference contracts through which the licence
 * inspection components work with one another and with the licence. Component classes such as
 * Inspection, InspectionType and EndorsementActivity implement them, so a member changed here has
 * to change in the implementing class as well. Lookup collections return a Result and hand the
 * found item back through a ref parameter. Several interfaces re-declare a base member with new to
 * give it a setter or a richer type.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
    #region Overviews
    /// <summary>
    /// Business interfaces of the licence inspection module: only the members the applets call.
    /// Property names are the common-ID names of the map (commonids.xml).
    /// </summary>
    #endregion

    #region Enums
    /// <summary>
    /// What a result code asks for next.
    /// </summary>
    public enum LicenseInspectionResultAction
    {
        /// <summary>
        /// None is 0, the default value of the enum type.
        /// </summary>
        None = 0,
        ScheduleReInspection = 1,
        /// <summary>
        /// ReInspect is an alias with the same value, 1, so a comparison against
        /// ScheduleReInspection also matches ReInspect, which Inspection.NeedsReInspection relies
        /// on.
        /// </summary>
        ReInspect = ScheduleReInspection,
        Comply = 2
    }
    #endregion

    #region Inspection
    public interface IInspection : IInspectionBase, IComponent
    {
        /// <summary>
        /// new hides the InspectionKey member inherited through IInspectionBase and declares a
        /// getter and setter here.
        /// </summary>
        new int InspectionKey { get; set; }
        ILicenseApplication LicenseApplication { get; }
        /// <summary>
        /// Only a getter here, while Inspection also has a setter, used when a re-inspection
        /// inherits its type; that path goes through the concrete class.
        /// </summary>
        IInspectionType InspectionType { get; }
        IInspectionResult InspectionResult { get; set; }
        IEmployee AssignedTo { get; set; }
        IEmployee InspectedBy { get; set; }
        IEmployee ResultBy { get; set; }
        IEmployee ScheduledBy { get; set; }
        DateTime ScheduledDateTime { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime CompletedDateTime { get; set; }
        DateTime ResultDateTime { get; set; }
        DateTime LastModifiedDateTime { get; set; }
        string TimePreference { get; set; }
        string Comments { get; set; }
        string InspectionStatus { get; set; }
        decimal InspectionHours { get; set; }
        decimal OdometerStart { get; set; }
        decimal OdometerStop { get; set; }
        int SameTripInspection { get; set; }
        bool IsAssigned { get; set; }
        /// <summary>
        /// Read-only through this interface, while Inspection also declares a setter.
        /// </summary>
        bool IsPartial { get; }
        bool IsLoaded { get; }
        IInspectionDetailCollection InspectionDetails { get; }
        IChildComponentCollection InspectionAttachments { get; }
        IChildComponentCollection InspectionCodeViolations { get; }
        IChildComponentCollection Logs { get; }

        Result Load();
        Result Update();
        object GetOriginalDataValue(string property);
        Result CheckScheduleCondition();
        Result RecordInspectionResult();
        /// <summary>
        /// Both overloads save the result fields; this one also drives the re-inspection and
        /// code-violation follow-up and needs a concrete Inspection as reInspection.
        /// </summary>
        Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation codeViolation);
        int GetOpenCodeViolationCount();
    }

    public interface IInspectionCollection : IEnumerable, IComponent
    {
        Result Load(DBOperativeCollection where);
        Result Load(DBOperativeCollection tables, DBOperativeCollection where);
    }

    /// <summary>
    /// Child collections of an inspection that are only (re)loaded: attachments, code violations, logs.
    /// </summary>
    public interface IChildComponentCollection : IEnumerable
    {
        /// <summary>
        /// Its single member, so holders of these collections can reload them but not add items
        /// through this interface.
        /// </summary>
        Result Load();
    }
    #endregion

    #region Licence
    public interface ILicenseApplication : ILicenseApplicationBase, IComponent
    {
        int LicenseKey { get; set; }
        /// <summary>
        /// new hides the LicenseNumber of ILicenseApplicationBase with a get-and-set version.
        /// </summary>
        new string LicenseNumber { get; set; }
        ILicenseType LicenseType { get; }
        ICodeValue BusinessLicenseStatus { get; }
        IProcessState ProcessState { get; }
        IAddress Address { get; }
        IAsset Asset { get; }
        DateTime? GracePeriodExpireDate { get; }
        int LinearFromFeet { get; }
        int LinearToFeet { get; }
        bool IsLoaded { get; }
        ILicenseDetailCollection LicenseDetails { get; }
        IInspectionCollection Inspections { get; }

        Result LoadByID();
        /// <summary>
        /// Called by EndorsementActivity.AddEndorsementActivity and by Inspection when it adds a
        /// re-inspection; both pass its Result back to their callers.
        /// </summary>
        Result AddInspection(IInspection inspection);
        Result ProcessNextState();
    }

    public interface ILicenseType : IComponent
    {
        int LicenseTypeKey { get; set; }
        string LicenseType { get; }
    }

    public interface ILicenseDetail : IComponent
    {
        int LicenseDetailKey { get; set; }
        ILicenseApplication LicenseApplication { get; }
        ILicenseDetailType LicenseDetailType { get; }
        Result AddApplicationDetail();
    }

    public interface ILicenseDetailType : IComponent
    {
        int LicenseDetailTypeKey { get; set; }
        string Description { get; }
        IAccessItem AccessItem { get; }
    }

    public interface ILicenseDetailCollection : IEnumerable
    {
        Result Load();
        Result Add(ILicenseDetail detail);
    }
    #endregion

    #region Inspection type, result, filter groups
    public interface IInspectionType : IComponent
    {
        int InspectionTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; }
        ILicenseType LicenseType { get; }
        IProcessState AddOnProcessState { get; }
        IFormula ScheduleConditionFormula { get; }

        Result Load();
        Result LoadByID();
        Result Clear();
        /// <summary>
        /// Resolves the type by code or key, then checks that it exists and is effective today; any
        /// failure carries error 4115003.
        /// </summary>
        Result ValidateInspectionType();
    }

    public interface IInspectionTypeCollection : IEnumerable, IComponent
    {
        int Count { get; }
        Result Add(IInspectionType type);
        Result Clear();
        /// <summary>
        /// Returns the outcome as a Result and the found item through the ref parameter; integer
        /// keys here, as for filter groups.
        /// </summary>
        Result FindByKey(int key, ref IInspectionType found);
        Result Load(DBOperativeCollection where);
    }

    public interface IInspectionResult : IComponent
    {
        string Code { get; set; }
        string Description { get; set; }
        bool CheckForPartial { get; }
        LicenseInspectionResultAction ResultAction { get; }
        ICodeValue AutoComplianceCodeViolationStatus { get; }
        Result Clear();
    }

    public interface IInspectionResultCollection : IComponent
    {
        Result Add(IInspectionResult result);
        Result Clear();
        /// <summary>
        /// Results are found by their string code, unlike the integer keys of the type and
        /// filter-group collections.
        /// </summary>
        Result FindByKey(string code, ref IInspectionResult found);
        Result Load();
        Result Load(DBOperativeCollection tables, DBOperativeCollection where, DBOperativeCollection orderBy);
    }

    public interface IInspectionResultGroupLink : IComponent
    {
        IInspectionResult InspectionResult { get; }
    }

    public interface IInspectionResultGroupLinkCollection : IEnumerable, IComponent
    {
        Result Load(DBOperativeCollection where);
    }

    public interface IFilterGroup : IComponent
    {
        int FilterGroupKey { get; }
        string Name { get; }
        bool ShowAllCode { get; }
    }

    public interface IFilterGroupCollection : IEnumerable, IComponent
    {
        int Count { get; }
        Result Add(IFilterGroup group);
        Result Clear();
        Result FindByKey(int key, ref IFilterGroup found);
        Result Load(DBOperativeCollection where);
    }
    #endregion

    #region Inspection details, code violations
    public interface IInspectionDetailType : IComponent
    {
        int InspectionDetailTypeKey { get; set; }
        string Description { get; }
        IAccessItem AccessItem { get; }
        IInspectionType InspectionType { get; set; }
    }

    public interface IInspectionDetail : IComponent
    {
        int InspectionDetailKey { get; set; }
        IInspection Inspection { get; }
        IInspectionDetailType InspectionDetailType { get; }
        Result AddInspectionDetail();
    }

    public interface IInspectionDetailCollection : IEnumerable
    {
        Result Load();
        Result Add(IInspectionDetail detail);
    }

    public interface IInspectionDetailLogCollection : IComponent
    {
        /// <summary>
        /// An int detail key, set before Load, which then filters the log rows on it.
        /// </summary>
        int InspectionDetail { get; set; }
        Result Load();
    }

    public interface IInspectionCodeViolation : IComponent
    {
        /// <summary>
        /// The two members Inspection.UpdateOpenCodeViolations reads from its status argument: the
        /// status code and the status date.
        /// </summary>
        ICodeValue ViolationStatus { get; }
        DateTime StatusDateTime { get; set; }
    }
    #endregion

    #region Endorsements, constraints
    /// <summary>
    /// Empty: its members come from IEndorsementBase, whose LicenseApplication Endorsement
    /// implements explicitly.
    /// </summary>
    public interface IEndorsement : IEndorsementBase, IComponent
    {
    }

    public interface IEndorsementActivity : IComponent
    {
        /// <summary>
        /// Settable, unlike the licence and inspection of an activity, which
        /// EndorsementActivity.Add fills.
        /// </summary>
        IEndorsement Endorsement { get; set; }
        Result AddEndorsementActivity(ILicenseApplication license, IInspection inspection);
        Result Add(ILicenseApplication license, IInspection inspection);
    }

    public interface IConstraint : IComponent
    {
        CDRConstraintsEnum Setting { get; }
        Result Clear();
        Result Load(DBOperativeCollection where);
    }
    #endregion

    #region Reference components
    /// <summary>
    /// A code-table row (licence status, code-violation status).
    /// </summary>
    public interface ICodeValue : IComponent
    {
        /// <summary>
        /// Settable, so Inspection can copy a status code from one violation status onto another.
        /// </summary>
        string Code { get; set; }
    }

    public interface IProcessState : IComponent
    {
        int ProcessStateKey { get; }
        bool IsUsedForEndorsement { get; }
    }

    public interface IFormula : IComponent
    {
        /// <summary>
        /// Read by Inspection.CheckScheduleCondition to decide whether to invoke the event handler,
        /// and which one.
        /// </summary>
        int HandlerKey { get; }
    }

    public interface IAccessItem : IComponent
    {
        int AccessId { get; }
    }

    public interface IAsset : IComponent
    {
        int AssetKey { get; }
    }
    #endregion
}
