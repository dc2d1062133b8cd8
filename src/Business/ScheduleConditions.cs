using System;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Schedule-condition handlers an inspection type can name (EVENTHANDLER rows); called through
    /// ServerApplication.InvokeSpecificEvent with the licence and the inspection being scheduled.
    /// </summary>
    public static class ScheduleConditions
    {
        /// <summary>
        /// Refuses a scheduled date on a Saturday or Sunday.
        /// </summary>
        public static bool NotOnWeekend(ILicenseApplication license, IInspection inspection)
        {
            DayOfWeek day = inspection.ScheduledDateTime.DayOfWeek;
            return day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
        }
    }
}
