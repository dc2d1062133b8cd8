<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>Record Results for Several Inspections</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbRecordResultGroup" runat="server">
        <wx:Button ID="btnGroupSave" runat="server" Text="Save" Method="OnSave" />
        <wx:Button ID="btnGroupClose" runat="server" Text="Close" Method="OnClose" />
    </wx:NavigationBar>
    <wx:GroupBox ID="gbGroupResult" runat="server" Caption="Result for every inspection below">
        <wx:EditBox ID="ebResult" runat="server" Caption="Result" Required="true" />
        <wx:EditBox ID="ebResultDate" runat="server" Caption="Result Date" DataType="datetime" />
        <wx:EditBox ID="ebComments" runat="server" Caption="Comments" TextMode="MultiLine" Rows="3" />
    </wx:GroupBox>
    <wx:Grid ID="gdInspections" runat="server" Caption="Inspections" KeyColumn="INSPKEY">
        <wx:GridColumn ID="gcGrpInspKey" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" />
        <wx:GridColumn ID="gcGrpLicenseNo" runat="server" Name="LICNO" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gcGrpInspType" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
        <wx:GridColumn ID="gcGrpScheduled" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
        <wx:GridColumn ID="gcGrpAssignedTo" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
        <wx:GridColumn ID="gcGrpLocation" runat="server" Name="LOC" Caption="Location" Bind="Inspection.Location" />
    </wx:Grid>
</form>
</body>
</html>
