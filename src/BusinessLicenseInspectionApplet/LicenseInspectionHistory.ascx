<%@ Control Language="C#" AutoEventWireup="false" Inherits="BusinessLicenseInspectionApplet.LicenseInspectionHistory" %>
<wx:Label ID="recordResultsLink" runat="server">Record results for the inspections checked below: <wx:Button ID="btnHistoryRecordResults" runat="server" Text="Record Results" Method="OnRecordResult" /></wx:Label>
<wx:Grid ID="historyGrid" runat="server" Bind="Inspection.LicenseApplication.Inspections" KeyColumn="INSPKEY" MultiSelect="true">
    <wx:GridColumn ID="gcKey" runat="server" Name="INSPKEY" Caption="Inspection #" Bind="Inspection.InspectionKey" Zoom="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" ZoomColumn="INSPKEY" />
    <wx:GridColumn ID="gcType" runat="server" Name="INSPTYPE" Caption="Type" Bind="Inspection.InspectionType.Code" />
    <wx:GridColumn ID="gcTypeNo" runat="server" Name="TYPENO" Caption="Type #" Bind="Inspection.InspectionTypeNumber" />
    <wx:GridColumn ID="gcPartial" runat="server" Name="PARTIAL" Caption="Partial" Bind="Inspection.IsPartial" />
    <wx:GridColumn ID="gcResult" runat="server" Name="RESULT" Caption="Result" Bind="Inspection.InspectionResult.Code" />
    <wx:GridColumn ID="gcResultDate" runat="server" Name="RESULTDTTM" Caption="Result Date" Bind="Inspection.ResultDateTime" />
    <wx:GridColumn ID="gcResultBy" runat="server" Name="RESULTBY" Caption="Result By" Bind="Inspection.ResultBy.EmployeeID" />
    <wx:GridColumn ID="gdAssignedTo" runat="server" Name="ASSIGNEDTO" Caption="Assigned To" Bind="Inspection.AssignedTo.EmployeeID" />
    <wx:GridColumn ID="gcCallDateTime" runat="server" Name="CALLDTTM" Caption="Called On" Bind="Inspection.CallDateTime" />
    <wx:GridColumn ID="gcCallBy" runat="server" Name="CALLBY" Caption="Called By" Bind="Inspection.CallBy.EmployeeID" />
    <wx:GridColumn ID="gcScheduleDate" runat="server" Name="SCHEDDTTM" Caption="Scheduled On" Bind="Inspection.ScheduledDateTime" />
    <wx:GridColumn ID="gcScheduledBy" runat="server" Name="SCHEDBY" Caption="Scheduled By" Bind="Inspection.ScheduledBy.EmployeeID" />
    <wx:GridColumn ID="gcTimePreference" runat="server" Name="TIMEPREF" Caption="Time Preference" Bind="Inspection.TimePreference" />
    <wx:GridColumn ID="gcInspectedBy" runat="server" Name="INSPBY" Caption="Inspected By" Bind="Inspection.InspectedBy.EmployeeID" />
    <wx:GridColumn ID="gcStartDateTime" runat="server" Name="STARTDTTM" Caption="Started" Bind="Inspection.StartDateTime" />
    <wx:GridColumn ID="gcCompletedDateTime" runat="server" Name="COMPLETEDDTTM" Caption="Completed" Bind="Inspection.CompletedDateTime" />
    <wx:GridColumn ID="gcLocation" runat="server" Name="LOC" Caption="Location" Bind="Inspection.Location" />
    <wx:GridColumn ID="gcComments" runat="server" Name="COMMENTS" Caption="Comments" Bind="Inspection.Comments" />
</wx:Grid>
