<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionDetailLog" %>
<html>
<head><title>Inspection Detail Log</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbDetail" runat="server">
        <wx:Button ID="button1" runat="server" Text="Close" Method="CloseView" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection Detail">
        <wx:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="Detail.InspectionDetailType.Description" ReadOnly="true" />
    </wx:GroupBox>
    <wx:Grid ID="gDetailsLog" runat="server" Bind="DetailLog" KeyColumn="DTLLOGKEY">
        <wx:GridColumn ID="gridColumn1" runat="server" Name="DTLLOGKEY" Caption="Key" Bind="InspectionDetailLog.InspectionDetailLogKey" HideAlways="true" />
        <wx:GridColumn ID="gridColumn2" runat="server" Name="LOGDTTM" Caption="Date" Bind="InspectionDetailLog.LogDateTime" />
        <wx:GridColumn ID="gridColumn3" runat="server" Name="LOGDESC" Caption="Entry" Bind="InspectionDetailLog.Description" />
    </wx:Grid>
</form>
</body>
</html>
