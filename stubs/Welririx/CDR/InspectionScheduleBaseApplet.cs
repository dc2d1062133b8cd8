// Stand-in for the Welririx platform (not the real product): the shared base of the inspection schedule applets.
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR
{
    /// <summary>
    /// Schedules or assigns several inspections at once. InitView gets the selected inspection keys;
    /// the view page binds its edit boxes to the blank component under CompListID, and on save only
    /// the fields whose check box is checked are copied to every selected inspection.
    /// </summary>
    public abstract class InspectionScheduleBaseApplet : Welririx.UI.Web.ChildVisualApplet
    {
        #region Members
        private const string m_KEYCOUNT = "ScheduleKeyCount";

        /// <summary>
        /// Check box id on the schedule page, and the property path it applies.
        /// </summary>
        private static readonly string[,] m_Fields =
        {
            { "cbCallDate", "CallDateTime" },
            { "cbScheduleDate", "ScheduledDateTime" },
            { "cbTimePref", "TimePreference" },
            { "cbAssignedTo", "AssignedTo.EmployeeID" },
            { "cbComments", "Comments" }
        };

        protected abstract string CompListID { get; }
        protected abstract Type ComponentType { get; }
        protected abstract int Height { get; }
        protected abstract string Title { get; }
        protected abstract string ViewPage { get; }
        protected abstract int Width { get; }
        #endregion

        #region InitView
        /// <summary>
        /// keys: the inspection keys (ArrayList). Each is loaded under CompListID_n; a blank component
        /// under CompListID takes the values typed on the page.
        /// </summary>
        public override Result InitView(object keys)
        {
            IList list = keys as IList ?? new ArrayList();
            Result res = CompList.Clear();
            CompList.Add(NewScheduleComponent(), CompListID);
            for (int i = 0; i < list.Count; i++)
            {
                BusinessComponent comp = NewScheduleComponent();
                comp.PrimaryKey = list[i];
                res += comp.LoadByKey();
                CompList.Add(comp, CompListID + "_" + i);
            }
            SaveStateValue(m_KEYCOUNT, list.Count);
            return res + OpenModalWindow(ViewPage, Width, Height, Title);
        }

        /// <summary>
        /// The component class of the ComponentType interface (IInspection -> Inspection, same namespace).
        /// </summary>
        private BusinessComponent NewScheduleComponent()
        {
            string moniker = ComponentType.IsInterface
                ? ComponentType.Namespace + "." + ComponentType.Name.Substring(1)
                : ComponentType.FullName;
            return (BusinessComponent)NewComponent(moniker);
        }
        #endregion

        #region Actions
        /// <summary>
        /// Applies the checked fields to every selected inspection, updates each and closes, so the
        /// parent's callback runs its search again.
        /// </summary>
        public Result OnScheduleSave()
        {
            if (!ValidatePageControls())
            {
                return Result.Success;
            }
            IComponent values = CompList.GetByID(CompListID);
            if (IsChecked("cbAssignedTo") && !IsInspectorOrNone(Converter.CastToString(ComponentPath.GetValue(values, "AssignedTo.EmployeeID"))))
            {
                string msg = NullDefault.StringDefault;
                ServerApplication.Strings.LoadLocalString(ref msg, this, "InvalidAssignee");
                return SetValidationMessage("ebAssignedTo", msg);
            }

            Result res = Result.Success;
            int count = Converter.CastToInt(GetStateValue(m_KEYCOUNT));
            for (int i = 0; i < count && res.IsSuccess; i++)
            {
                BusinessComponent comp = (BusinessComponent)CompList.GetByID(CompListID + "_" + i);
                ApplyCheckedFields(values, comp);
                res += comp.Update();
            }
            return res.IsSuccess ? res + CloseView(true) : res;
        }

        public Result OnScheduleCancel()
        {
            return CloseView(false);
        }

        private void ApplyCheckedFields(IComponent values, IComponent comp)
        {
            for (int i = 0; i < m_Fields.GetLength(0); i++)
            {
                if (IsChecked(m_Fields[i, 0]))
                {
                    ComponentPath.SetValue(comp, m_Fields[i, 1], ComponentPath.GetValue(values, m_Fields[i, 1]));
                }
            }
            if (IsChecked("cbScheduleDate"))
            {
                ComponentPath.SetValue(comp, "IsScheduled", (DateTime)ComponentPath.GetValue(comp, "ScheduledDateTime") != NullDefault.DateTimeDefault);
            }
            if (IsChecked("cbAssignedTo"))
            {
                ComponentPath.SetValue(comp, "IsAssigned", !IsNone(Converter.CastToString(ComponentPath.GetValue(comp, "AssignedTo.EmployeeID"))));
            }
        }

        private bool IsChecked(string checkBoxId)
        {
            return GetControlValueContaining(checkBoxId) as bool? == true;
        }

        private static bool IsNone(string employeeId)
        {
            return string.IsNullOrWhiteSpace(employeeId);
        }

        private bool IsInspectorOrNone(string employeeId)
        {
            if (IsNone(employeeId))
            {
                return true;
            }
            IEmployee employee = (IEmployee)NewComponent("Welririx.Resources.Employee");
            employee.PrimaryKey = employeeId;
            return employee.LoadByKey().IsSuccess && employee.IsInspector;
        }
        #endregion
    }
}
