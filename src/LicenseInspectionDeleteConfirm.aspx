<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionDeleteConfirm" %>
<html>
<head><title>Delete Inspection</title></head>
<body>
<form id="form1" runat="server">
    <wx:GroupBox ID="GroupBox1" runat="server" Caption="Delete Inspection">
        <wx:TextButton ID="tbBldgDeleteConfirm" runat="server" Text="Delete this inspection?" />
    </wx:GroupBox>
    <wx:NavigationBar ID="NavigationBar1" runat="server" />
</form>
</body>
</html>
