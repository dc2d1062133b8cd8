<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultSearch" %>
<wx:NavigationBar ID="NavigationBar1" runat="server">
    <wx:Button ID="button1" runat="server" Text="Record Results" Method="OnRecordResult" />
    <wx:Button ID="button2" runat="server" Text="Search" Method="PerformSearch" />
    <wx:Button ID="button3" runat="server" Text="Close" Method="OnCancel" />
    <wx:Button ID="button4" runat="server" Visible="false" />
    <wx:Button ID="button5" runat="server" Visible="false" />
</wx:NavigationBar>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
    <wx:EditBox ID="ebLicenseNumber" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" PopupMethod="BldgApplicationsPopup" />
    <wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Bind="Inspection.AssignedTo.EmployeeID" />
    <wx:EditBox ID="ebGroupName" runat="server" Caption="Application Group" Bind="Inspection.LicenseApplication.ApplicationGroup.ApplicationGroupName" PopupMethod="OnGroupNamePopup" />
</wx:GroupBox>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gBldgInspections" runat="server" Bind="Inspection" KeyColumn="INSPKEY" SortColumn="SCHEDDTTM" MultiSelect="true">
        <wx:GridColumn ID="gcRrInspKey" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" />
        <wx:GridColumn ID="gcRrLicenseNo" runat="server" Name="LICNO" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gcRrInspType" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
        <wx:GridColumn ID="gcInspTypeNo" runat="server" Name="TYPENO" Caption="Type #" Bind="Inspection.InspectionTypeNumber" />
        <wx:GridColumn ID="gcReviewDueDate" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
        <wx:GridColumn ID="gcRrAssignedTo" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
        <wx:GridColumn ID="gcRrLocation" runat="server" Name="LOC" Caption="Location" Bind="Inspection.Location" />
    </wx:Grid>
</wx:SearchGridLayout>
