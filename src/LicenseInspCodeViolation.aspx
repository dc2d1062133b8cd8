<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspCodeViolation" %>
<html>
<head><title>Inspection Code Violation</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="NBBldgConditions" runat="server">
        <wx:Button ID="btnCodeViolClose" runat="server" Text="Close" Method="CloseView" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox5" runat="server" Caption="Code Violation">
        <wx:EditBox ID="ebCodeViolation" runat="server" Caption="Code Violation" Bind="InspectionCodeViolation.CodeViolation" ReadOnly="true" />
        <wx:EditBox ID="Editbox1" runat="server" Caption="Description" Bind="InspectionCodeViolation.Description" ReadOnly="true" />
        <wx:EditBox ID="ebCodeViolDateTime" runat="server" Caption="Violation Date/Time" Bind="InspectionCodeViolation.ViolationDateTime" DataType="datetime" ReadOnly="true" />
        <wx:EditBox ID="ebCodeViolStatus" runat="server" Caption="Status" Bind="InspectionCodeViolation.ViolationStatus.Code" ReadOnly="true" />
        <wx:EditBox ID="ebCodeViolStatusDateTime" runat="server" Caption="Status Date/Time" Bind="InspectionCodeViolation.StatusDateTime" DataType="datetime" ReadOnly="true" />
        <wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" ReadOnly="true" />
        <wx:HTMLComments ID="HTMLComments2" runat="server" Caption="Comments" Bind="InspectionCodeViolation.Comments" />
    </wx:GroupBox>
</form>
</body>
</html>
