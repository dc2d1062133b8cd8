<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResult" %>
<html>
<head><title>License Inspection - Record Result</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbLicInspectionRecordResult" runat="server">
        <wx:Button ID="button1" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
        <wx:Button ID="button2" runat="server" Text="Next" Method="InfoNextButtonClicked" />
        <wx:Button ID="btnInspectionRecord" runat="server" Text="Save" Method="OnRecordResultSave" />
        <wx:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
        <wx:Button ID="btnLicenseViewer" runat="server" Text="License" Method="OnLicenseViewer" />
        <wx:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
    </wx:NavigationBar>
    <wx:GroupBox ID="GroupBox1" runat="server" Caption="Inspection">
        <wx:EditBox ID="ebInspectionNo" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" ReadOnly="true" />
        <wx:EditBox ID="ebApplicationNumber" runat="server" Caption="License #" Bind="Inspection.LicenseApplication.LicenseNumber" ReadOnly="true" />
        <wx:EditBox ID="ebReviewNo" runat="server" Caption="License Type" Bind="Inspection.LicenseApplication.LicenseType.LicenseType" ReadOnly="true" />
        <wx:EditBox ID="ebInspectionType" runat="server" Caption="Inspection Type" Bind="Inspection.InspectionType.Code" ReadOnly="true" />
        <wx:EditBox ID="ebInspTypeNo" runat="server" Caption="Inspection Type #" Bind="Inspection.InspectionTypeNumber" ReadOnly="true" />
        <wx:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" ReadOnly="true" />
    </wx:GroupBox>
    <wx:TabPane ID="tpResultInfo" runat="server"><wx:TabPage ID="tpgProblems" runat="server" Caption="Results"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpResults" /><wx:TabPage ID="tpgComments" runat="server" Caption="Comments"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpComments" /><wx:TabPage ID="tpgApplViewer9" runat="server" Caption="Inspection Details"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpInspectionDetails" /><wx:TabPage ID="tpgApplViewer8" runat="server" Caption="License Details"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpApplicationDetails" /><wx:TabPage ID="tpgAttachments" runat="server" Caption="Attachments"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpAttachments" /><wx:TabPage ID="tpgConditions" runat="server" Caption="Conditions"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpConditions" /><wx:TabPage ID="tpgLog" runat="server" Caption="Log"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpLog" /><wx:TabPage ID="tpgCodeViolations" runat="server" Caption="Code Violations"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet" Method="Rule_swpCodeViolations" /></wx:TabPane>
</form>
</body>
</html>
