<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionScheduleSearchParcel" %>
<wx:NavigationBar ID="nbSearchBldgAppl" runat="server">
    <wx:Button ID="button1" runat="server" Text="Schedule" Method="OnScheduleInspection" />
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:GroupBox ID="gbAPSearchCriteria" runat="server" Caption="License">
    <wx:EditBox ID="ebApNumber" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" PopupMethod="BldgApplicationsPopup" />
    <wx:EditBox ID="ebApplType" runat="server" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" />
    <wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Inspection.LicenseApplication.Priority" />
    <wx:EditBox ID="ebParcel" runat="server" Caption="Parcel" Bind="Inspection.LicenseApplication.Address.Parcel" />
    <wx:EditBox ID="ebParcelArea" runat="server" Caption="Parcel Area" Bind="Inspection.LicenseApplication.Address.Area" />
</wx:GroupBox>
<wx:GroupBox ID="gbInspSearchCriteria" runat="server" Caption="Inspection">
    <wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
    <wx:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
    <wx:EditBox ID="ebSupervisor" runat="server" Caption="Supervisor" Bind="Inspection.AssignedTo.Supervisor.EmployeeID" />
    <wx:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled" Bind="Inspection.ScheduledDateTime" DataType="date" />
    <wx:EditBox ID="ebInspResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" />
    <wx:CheckBox ID="cbUnscheduledOnly" runat="server" Caption="Unscheduled only" />
    <wx:CheckBox ID="cbUnassignedOnly" runat="server" Caption="Unassigned only" />
</wx:GroupBox>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gBldgInspections" runat="server" Bind="Inspection" KeyColumn="INSPKEY" SortColumn="SCHEDDTTM" MultiSelect="true">
        <wx:GridColumn ID="gcParInspKey" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" />
        <wx:GridColumn ID="gcParLicenseNo" runat="server" Name="LICNO" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gcAppType" runat="server" Name="LICENSETYPE" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" />
        <wx:GridColumn ID="gcParLicenseStatus" runat="server" Name="LICSTATUS" Caption="License Status" Bind="Inspection.LicenseApplication.BusinessLicenseStatus.Code" />
        <wx:GridColumn ID="gcParInspType" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
        <wx:GridColumn ID="gcParScheduled" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
        <wx:GridColumn ID="gcParAssignedTo" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
    </wx:Grid>
</wx:SearchGridLayout>
