<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseComplianceInfo" %>
<html>
<head><title>Compliance Information</title></head>
<body>
<form id="form1" runat="server">
    <wx:TextTemplate ID="ttComplianceInfo" runat="server" Text="The inspection has open code violations. Enter their new status." />
    <wx:EditBox ID="EBViolationStatus" runat="server" Caption="Violation Status" Bind="InspectionCodeViolation.ViolationStatus.Code" Required="true" />
    <wx:EditBox ID="EBStatusDateTime" runat="server" Caption="Status Date/Time" Bind="InspectionCodeViolation.StatusDateTime" DataType="datetime" />
    <wx:NavigationBar ID="NBBldgComplianceInfo" runat="server">
        <wx:Button ID="btnComplyOkay" runat="server" Text="OK" Method="OnComplyOkay" />
        <wx:Button ID="btnComplyCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </wx:NavigationBar>
</form>
</body>
</html>
