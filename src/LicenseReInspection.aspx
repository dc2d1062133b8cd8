<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>Schedule Re-Inspection</title></head>
<body>
<form id="form1" runat="server">
    <wx:EditBox ID="ebReInspScheduledDateTime" runat="server" Caption="Scheduled Date/Time" Bind="ReInspection.ScheduledDateTime" DataType="datetime" />
    <wx:EditBox ID="ebReInspTimePreference" runat="server" Caption="Time Preference" Bind="ReInspection.TimePreference" />
    <wx:EditBox ID="ebReInspAssignedTo" runat="server" Caption="Assigned To" Bind="ReInspection.AssignedTo.EmployeeID" />
    <wx:EditBox ID="ebReInspComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" TextMode="MultiLine" Rows="3" />
    <wx:NavigationBar ID="nbReInspection" runat="server">
        <wx:Button ID="btnReInspectionOkay" runat="server" Text="OK" Method="OnReInspectionOkay" />
        <wx:Button ID="btnReInspectionCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </wx:NavigationBar>
</form>
</body>
</html>
