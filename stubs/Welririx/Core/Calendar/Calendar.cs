// Stand-in for the Welririx platform (not the real product): calendar items and the populator contract.
using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Core.Calendar
{
    public class SummaryCalendarItem
    {
        public SummaryCalendarItem(DateTime date, string text)
        {
            Date = date;
            Text = text;
        }

        public DateTime Date { get; }
        public string Text { get; }
    }

    public class DetailCalendarItem
    {
        public DetailCalendarItem(string key, DateTime start, DateTime end, string type, string employeeId, string description, object tag)
        {
            Key = key;
            Start = start;
            Type = type;
            EmployeeId = employeeId;
            Description = description;
        }

        public string Key { get; }
        public DateTime Start { get; }
        public string Type { get; }
        public string EmployeeId { get; }
        public string Description { get; }
        public bool CanReschedule { get; set; }
    }

    public interface ISummaryCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(SummaryCalendarItem item);
    }

    public interface IDetailCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(DetailCalendarItem item);
        void SetCanReschedule(bool can, string label);
    }

    public interface ICalendarPopulator
    {
        Result GetSummaryCalendarItems(ISummaryCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
        Result GetDetailCalendarItems(IDetailCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
        Result OnRescheduleItem(string key, string empId, DateTime start, IDetailCalendarItemCollection items);
        Result OnZoom(string key);
    }

    /// <summary>The calendar page's item lists for one date range.</summary>
    public class CalendarItemList : ISummaryCalendarItemCollection, IDetailCalendarItemCollection
    {
        public CalendarItemList(DateTime begin, DateTime end)
        {
            BeginRange = begin;
            EndRange = end;
        }

        public DateTime BeginRange { get; }
        public DateTime EndRange { get; }
        public List<SummaryCalendarItem> Summary { get; } = new List<SummaryCalendarItem>();
        public List<DetailCalendarItem> Details { get; } = new List<DetailCalendarItem>();
        public bool CanReschedule { get; private set; }
        public string RescheduleLabel { get; private set; }

        public void Add(SummaryCalendarItem item)
        {
            Summary.Add(item);
        }

        public void Add(DetailCalendarItem item)
        {
            Details.Add(item);
        }

        public void SetCanReschedule(bool can, string label)
        {
            CanReschedule = can;
            RescheduleLabel = label;
        }
    }
}
