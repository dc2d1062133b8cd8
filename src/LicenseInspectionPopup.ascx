<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionPopup" %>
<wx:GroupBox ID="gbSearchCriteria" runat="server" Caption="Search Criteria">
    <wx:SearchRange ID="srInspNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" DataType="int" />
    <wx:UserControlContainer ID="uccAddress" runat="server" />
</wx:GroupBox>
<wx:NavigationBar ID="nbSearch" runat="server">
    <wx:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
</wx:NavigationBar>
<wx:SearchGridLayout ID="RG" runat="server">
    <wx:Grid ID="gdSearch" runat="server" Bind="Inspection" KeyColumn="INSPKEY" SortColumn="INSPKEY">
        <wx:GridColumn ID="gcApplKey" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" />
        <wx:GridColumn ID="gridColumn1" runat="server" Name="LICNO" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" />
        <wx:GridColumn ID="gridColumn2" runat="server" Name="INSPTYPE" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" />
        <wx:GridColumn ID="gridColumn3" runat="server" Name="TYPENO" Caption="Type #" Bind="Inspection.InspectionTypeNumber" />
        <wx:GridColumn ID="gridColumn4" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
        <wx:GridColumn ID="gridColumn5" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
        <wx:GridColumn ID="gridColumn6" runat="server" Name="RESULT" Caption="Result" Bind="Inspection.InspectionResult.Code" />
        <wx:GridColumn ID="gridColumn10" runat="server" Name="LOC" Caption="Location" Bind="Inspection.Location" />
    </wx:Grid>
</wx:SearchGridLayout>
