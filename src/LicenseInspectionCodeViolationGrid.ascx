<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionCodeViolationGrid" %>
<wx:Grid ID="gInspCodeViols" runat="server" Bind="Inspection.InspectionCodeViolations" KeyColumn="CODEVIOLKEY">
    <wx:GridColumn ID="gcCodeViolKey" runat="server" Name="CODEVIOLKEY" Caption="Key" Bind="InspectionCodeViolation.InspectionCodeViolationKey" HideAlways="true" />
    <wx:GridColumn ID="gcCodeViolation" runat="server" Name="CODEVIOL" Caption="Code Violation" Bind="InspectionCodeViolation.CodeViolation" Zoom="Welririx.CDR.BusinessLicense.LicenseInspCodeViolationGridApplet" ZoomColumn="CODEVIOLKEY" />
    <wx:GridColumn ID="gcCodeViolDateTime" runat="server" Name="VIOLDTTM" Caption="Violation Date" Bind="InspectionCodeViolation.ViolationDateTime" />
    <wx:GridColumn ID="gcCodeViolStatus" runat="server" Name="VIOLSTATUS" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus.Code" />
    <wx:GridColumn ID="gcCodeViolStatusDateTime" runat="server" Name="STATUSDTTM" Caption="Status Date" Bind="InspectionCodeViolation.StatusDateTime" />
</wx:Grid>
