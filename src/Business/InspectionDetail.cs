/*
 * Components around one inspection: its detail rows and their types, detail log rows, code
 * violations, attachments and log rows, each with a typed collection. Fields are read and written
 * by name through the BusinessComponent accessors. Only AddInspectionDetail, the detail log
 * collection's Load and the violation's IsOpen carry logic. The violation, attachment and log
 * collections implement IChildComponentCollection, through which Inspection exposes its children.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// A detail row of an inspection, of a detail type.
    /// </summary>
    public class InspectionDetail : BusinessComponent, IInspectionDetail
    {
        public int InspectionDetailKey
        {
            get { return GetValue<int>("InspectionDetailKey"); }
            set { SetValue("InspectionDetailKey", value); }
        }

        public IInspection Inspection
        {
            get { return GetReference<IInspection>("Inspection"); }
        }

        public IInspectionDetailType InspectionDetailType
        {
            get { return GetReference<IInspectionDetailType>("InspectionDetailType"); }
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

        public DateTime CreateDateTime
        {
            get { return GetValue<DateTime>("CreateDateTime"); }
            set { SetValue("CreateDateTime", value); }
        }

        /// <summary>
        /// Saves the new detail under its inspection (the caller sets the type and inspection keys).
        /// </summary>
        public Result AddInspectionDetail()
        {
            // The creation time is stamped from server time just before saving, replacing any
            // value the caller set.
            CreateDateTime = ServerApplication.GetDateNow();
            // On failure the Add result is returned without a reload; on success the LoadByKey
            // result is returned instead, so a failed reload also reports failure.
            Result res = Add();
            // reloaded so that its type shows in the grid it joins
            return res.IsSuccess ? LoadByKey() : res;
        }
    }

    public class InspectionDetailCollection : BusinessComponentCollection<IInspectionDetail>, IInspectionDetailCollection
    {
    }

    public class InspectionDetailType : BusinessComponent, IInspectionDetailType
    {
        public int InspectionDetailTypeKey
        {
            get { return GetValue<int>("InspectionDetailTypeKey"); }
            set { SetValue("InspectionDetailTypeKey", value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public IAccessItem AccessItem
        {
            get { return GetReference<IAccessItem>("AccessItem"); }
        }

        public IInspectionType InspectionType
        {
            get { return GetReference<IInspectionType>("InspectionType"); }
            set { SetReference("InspectionType", value); }
        }
    }

    /// <summary>
    /// A log row of an inspection detail.
    /// </summary>
    public class InspectionDetailLog : BusinessComponent
    {
        public int InspectionDetailLogKey
        {
            get { return GetValue<int>("InspectionDetailLogKey"); }
        }

        public DateTime LogDateTime
        {
            get { return GetValue<DateTime>("LogDateTime"); }
        }

        public IEmployee Employee
        {
            get { return GetReference<IEmployee>("Employee"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }
    }

    /// <summary>
    /// The log rows of one inspection detail: set InspectionDetail (its key), then Load().
    /// </summary>
    public class InspectionDetailLogCollection : BusinessComponentCollection<InspectionDetailLog>, IInspectionDetailLogCollection
    {
        /// <summary>
        /// The key of the detail whose log rows are wanted, held as an int rather than a component;
        /// left unset it is 0, and Load then filters on 0.
        /// </summary>
        public int InspectionDetail { get; set; }

        public override Result Load()
        {
            // Builds one condition, equality of the log row's detail column with the key, for the
            // base Load overload that takes a filter collection.
            Welririx.Core.Data.DBOperativeCollection where = new Welririx.Core.Data.DBOperativeCollection();
            where.Add(new Welririx.Core.Data.IDOperativeByCommonID(Application, "InspectionDetailLog.InspectionDetail",
                Welririx.Core.Data.ComparisonOperator.Equals, InspectionDetail));
            // Overriding the parameterless Load means callers of
            // IInspectionDetailLogCollection.Load get only the rows of the chosen detail.
            return Load(where);
        }
    }

    /// <summary>
    /// A code violation found at an inspection; open while its status is an open one.
    /// </summary>
    public class InspectionCodeViolation : BusinessComponent, IInspectionCodeViolation
    {
        public int InspectionCodeViolationKey
        {
            get { return GetValue<int>("InspectionCodeViolationKey"); }
        }

        public string CodeViolation
        {
            get { return GetValue<string>("CodeViolation"); }
            set { SetValue("CodeViolation", value); }
        }

        public DateTime ViolationDateTime
        {
            get { return GetValue<DateTime>("ViolationDateTime"); }
            set { SetValue("ViolationDateTime", value); }
        }

        /// <summary>
        /// Read-only as a reference, but Inspection.UpdateOpenCodeViolations changes its Code in
        /// place before saving the violation.
        /// </summary>
        public ICodeValue ViolationStatus
        {
            get { return GetReference<ICodeValue>("ViolationStatus"); }
        }

        public DateTime StatusDateTime
        {
            get { return GetValue<DateTime>("StatusDateTime"); }
            set { SetValue("StatusDateTime", value); }
        }

        public bool IsOpen
        {
            // The status reference has to be a CodeViolationStatus instance for this cast to
            // succeed; Inspection's open-violation filter is built on this value.
            get { return ((CodeViolationStatus)ViolationStatus).IsOpen; }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public string Location
        {
            get { return GetValue<string>("Location"); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
        }
    }

    /// <summary>
    /// Implementing IChildComponentCollection lets Inspection expose this as
    /// InspectionCodeViolations and cast its items back to InspectionCodeViolation.
    /// </summary>
    public class InspectionCodeViolationCollection : BusinessComponentCollection<IInspectionCodeViolation>, IChildComponentCollection
    {
    }

    public class InspectionAttachment : BusinessComponent
    {
        public int InspectionAttachmentKey
        {
            get { return GetValue<int>("InspectionAttachmentKey"); }
        }

        public string FileName
        {
            get { return GetValue<string>("FileName"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }
    }

    public class InspectionAttachmentCollection : BusinessComponentCollection<InspectionAttachment>, IChildComponentCollection
    {
    }

    /// <summary>
    /// A log row of an inspection.
    /// </summary>
    public class InspectionLog : BusinessComponent
    {
        public int InspectionLogKey
        {
            get { return GetValue<int>("InspectionLogKey"); }
        }

        public DateTime LogDateTime
        {
            get { return GetValue<DateTime>("LogDateTime"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public IEmployee LoggedBy
        {
            get { return GetReference<IEmployee>("LoggedBy"); }
        }
    }

    public class InspectionLogCollection : BusinessComponentCollection<InspectionLog>, IChildComponentCollection
    {
    }
}
