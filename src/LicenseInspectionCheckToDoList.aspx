<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.ToDoPage" Applet="Welririx.CDR.BusinessLicense.LicenseInspectionCheckToDoListApplet" %>
<html>
<head><title>Inspection To-Do List</title></head>
<body>
<form id="form1" runat="server">
    <wx:EditBox ID="ebInspector" runat="server" Caption="Inspector" Bind="Inspection.AssignedTo.EmployeeID" PopupMethod="InspectorPopupSearch" />
    <wx:NavigationBar ID="nbToDoList" runat="server">
        <wx:Button ID="btnReloadInspection" runat="server" Text="Refresh" Method="ReloadInspection" />
    </wx:NavigationBar>
    <wx:Grid ID="gBldgInspections" runat="server" />
</form>
</body>
</html>
