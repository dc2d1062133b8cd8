<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionScheduleSearch" %>
<wx:NavigationBar ID="nbSearchBldgAppl" runat="server">
    <wx:Button ID="button1" runat="server" Text="Schedule" Method="OnScheduleInspection" />
    <wx:Button ID="button2" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:GroupBox ID="gbAPSearchCriteria" runat="server" Caption="License">
    <wx:EditBox ID="ebApNumber" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" PopupMethod="BldgApplicationsPopup" />
    <wx:EditBox ID="ebApplType" runat="server" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" />
    <wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Inspection.LicenseApplication.Priority" />
    <wx:Label ID="lblAddress" runat="server" Text="Address" />
    <wx:EditBox ID="ebAddrArea" runat="server" Caption="Area" Bind="Inspection.LicenseApplication.Address.Area" />
    <wx:UserControlContainer ID="UserControlContainer2" runat="server" />
</wx:GroupBox>
<wx:GroupBox ID="gbInspSearchCriteria" runat="server" Caption="Inspection">
    <wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
    <wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
    <wx:EditBox ID="ebSupervisor" runat="server" Caption="Supervisor" Bind="Inspection.AssignedTo.Supervisor.EmployeeID" />
    <wx:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled" Bind="Inspection.ScheduledDateTime" DataType="date" />
    <wx:CheckBox ID="cbUnscheduledOnly" runat="server" Caption="Unscheduled only" />
    <wx:CheckBox ID="cbUnassignedOnly" runat="server" Caption="Unassigned only" />
</wx:GroupBox>
<wx:MapDrawer ID="MapDrawer1" runat="server" Caption="Map" Method="OnScheduleInspectionFromMapDrawer" Text="Schedule checked" />
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gBldgInspections" runat="server" Bind="Inspection" KeyColumn="INSPKEY" SortColumn="SCHEDDTTM" MultiSelect="true">
        <wx:GridColumn ID="gridColumn1" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" />
        <wx:GridColumn ID="gcSchLicenseNo" runat="server" Name="LICNO" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gcSchLicenseType" runat="server" Name="LICENSETYPE" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" />
        <wx:GridColumn ID="gcSchLicenseStatus" runat="server" Name="LICSTATUS" Caption="License Status" Bind="Inspection.LicenseApplication.BusinessLicenseStatus.Code" />
        <wx:GridColumn ID="gcSchInspType" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
        <wx:GridColumn ID="gcSchTypeNo" runat="server" Name="TYPENO" Caption="Type #" Bind="Inspection.InspectionTypeNumber" />
        <wx:GridColumn ID="gcSchScheduled" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
        <wx:GridColumn ID="gcSchAssignedTo" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
        <wx:GridColumn ID="gcSchLocation" runat="server" Name="LOC" Caption="Location" Bind="Inspection.Location" />
    </wx:Grid>
</wx:SearchGridLayout>
