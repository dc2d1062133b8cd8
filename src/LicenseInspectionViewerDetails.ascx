<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:NavigationBar ID="nbInspectionDetails" runat="server">
    <wx:Button ID="btnAddInspectionDetail" runat="server" Text="Add" Method="OnAddInspectionDetail" />
</wx:NavigationBar>
<wx:Grid ID="gridInspectionDetails" runat="server" Bind="Inspection.InspectionDetails" KeyColumn="INSPDTLKEY">
    <wx:GridColumn ID="gcInspDetailKey" runat="server" Name="INSPDTLKEY" Caption="Detail #" Bind="InspectionDetail.InspectionDetailKey" Zoom="Welririx.CDR.BusinessLicense.LicenseInspectionDetailLogApplet" ZoomColumn="INSPDTLKEY" />
    <wx:GridColumn ID="gcInspDetailType" runat="server" Name="INSPDTLTYPE" Caption="Inspection Detail" Bind="InspectionDetail.InspectionDetailType.Description" />
    <wx:GridColumn ID="gcInspDetailValue" runat="server" Name="DTLVALUE" Caption="Value" Bind="InspectionDetail.DetailValue" />
</wx:Grid>
