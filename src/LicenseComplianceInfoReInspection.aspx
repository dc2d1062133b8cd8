<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseComplianceInfoReInspection" %>
<html>
<head><title>Reschedule Inspection</title></head>
<body>
<form id="form1" runat="server">
    <wx:GroupBox ID="gbComplianceInfo" runat="server" Caption="Compliance Information">
        <wx:EditBox ID="ebCVViolationStatus" runat="server" Caption="Violation Status" Bind="InspectionCodeViolation.ViolationStatus.Code" Required="true" />
        <wx:EditBox ID="ebCVStatusDateTime" runat="server" Caption="Status Date/Time" Bind="InspectionCodeViolation.StatusDateTime" DataType="datetime" />
    </wx:GroupBox>
    <wx:GroupBox ID="gbReInspection" runat="server" Caption="Re-Inspection">
        <wx:EditBox ID="ebReInspScheduledDateTime" runat="server" Caption="Scheduled Date/Time" Bind="ReInspection.ScheduledDateTime" DataType="datetime" />
        <wx:EditBox ID="ebReInspTimePreference" runat="server" Caption="Time Preference" Bind="ReInspection.TimePreference" />
        <wx:EditBox ID="ebReInspAssignedTo" runat="server" Caption="Assigned To" Bind="ReInspection.AssignedTo.EmployeeID" />
        <wx:EditBox ID="ebReInspComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" TextMode="MultiLine" Rows="3" />
    </wx:GroupBox>
    <wx:NavigationBar ID="nbReInspection" runat="server">
        <wx:Button ID="btnReInspectionOkay" runat="server" Text="OK" Method="OnReInspectionOkay" />
        <wx:Button ID="btnReInspectionCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </wx:NavigationBar>
</form>
</body>
</html>
