<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionSchedule" %>
<html>
<head><title>Schedule License Inspections</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbBldgInspSchedule" runat="server">
        <wx:Button ID="btnScheduleSave" runat="server" Text="Save" Method="OnScheduleSave" />
        <wx:Button ID="btnScheduleCancel" runat="server" Text="Cancel" Method="OnScheduleCancel" />
    </wx:NavigationBar>
    <wx:GroupBox ID="Groupbox1" runat="server" Caption="Call">
        <wx:CheckBox ID="cbCallDate" runat="server" Caption="Set call date" />
        <wx:EditBox ID="ebCallDateTime" runat="server" Caption="Call Date/Time" Bind="Inspection.CallDateTime" DataType="datetime" />
    </wx:GroupBox>
    <wx:GroupBox ID="Groupbox2" runat="server" Caption="Schedule">
        <wx:CheckBox ID="cbScheduleDate" runat="server" Caption="Set scheduled date" />
        <wx:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled Date/Time" Bind="Inspection.ScheduledDateTime" DataType="datetime" />
        <wx:CheckBox ID="cbTimePref" runat="server" Caption="Set time preference" />
        <wx:EditBox ID="ebTimePreference" runat="server" Caption="Time Preference" Bind="Inspection.TimePreference" />
        <wx:CheckBox ID="cbAssignedTo" runat="server" Caption="Set assignee" />
        <wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
    </wx:GroupBox>
    <wx:GroupBox ID="Groupbox5" runat="server" Caption="Comments">
        <wx:CheckBox ID="cbComments" runat="server" Caption="Set comments" />
        <wx:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
    </wx:GroupBox>
</form>
</body>
</html>
