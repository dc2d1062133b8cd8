<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:Grid ID="gridInspectionLog" runat="server" Bind="Inspection.Logs" KeyColumn="INSPLOGKEY">
    <wx:GridColumn ID="gcLogKey" runat="server" Name="INSPLOGKEY" Caption="Key" Bind="InspectionLog.InspectionLogKey" HideAlways="true" />
    <wx:GridColumn ID="gcLogDateTime" runat="server" Name="LOGDTTM" Caption="Date" Bind="InspectionLog.LogDateTime" />
    <wx:GridColumn ID="gcLogBy" runat="server" Name="LOGBY" Caption="By" Bind="InspectionLog.LoggedBy.EmployeeID" />
    <wx:GridColumn ID="gcLogDescription" runat="server" Name="LOGDESC" Caption="Description" Bind="InspectionLog.Description" />
</wx:Grid>
