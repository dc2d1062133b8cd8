<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head><title>Status</title></head>
<body>
<form id="form1" runat="server">
    <wx:HTMLComments ID="hcMessage" runat="server" />
    <wx:TextButton ID="tbInspection" runat="server" Method="OnViewInspection" />
</form>
</body>
</html>
