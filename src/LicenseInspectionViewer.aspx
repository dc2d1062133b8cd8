<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.CDR.BusinessLicense.LicenseInspectionViewer" %>
<html>
<head><title>License Inspection Viewer</title></head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbInspectionViewer" runat="server">
        <wx:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPreviousButtonClicked" />
        <wx:Button ID="btNext" runat="server" Text="Next" Method="InfoNextButtonClicked" />
        <wx:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEditButtonClicked" />
        <wx:Button ID="btUpdate" runat="server" Text="Update" Method="UpdateRule" />
        <wx:Button ID="btReports" runat="server" Text="Reports" />
        <wx:Button ID="btAction" runat="server" Text="Action:" />
        <wx:Button ID="mcInspRecordResults" runat="server" Text="Record Results" Method="OnInspRecordResults" />
    </wx:NavigationBar>
    <wx:TabPane ID="tpInspApplInfo" runat="server"><wx:TabPage ID="tabPage1" runat="server" Caption="License Inspection"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpInsp" /><wx:TabPage ID="tabPage2" runat="server" Caption="License Information"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpInfo" /><wx:TabPage ID="tabPage3" runat="server" Caption="Site"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpSite" /><wx:TabPage ID="tabPage4" runat="server" Caption="Results"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpResults" /><wx:TabPage ID="tabPage5" runat="server" Caption="Code Violations"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpCodeViol" /><wx:TabPage ID="tabPage6" runat="server" Caption="Attachments"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpAttachments" /><wx:TabPage ID="tabPage7" runat="server" Caption="Log"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpLog" /><wx:TabPage ID="tpgApplViewer9" runat="server" Caption="Inspection Details"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpInspectionDetails" /><wx:TabPage ID="tpgApplViewer8" runat="server" Caption="License Details"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpApplicationDetails" /><wx:TabPage ID="tabHistory" runat="server" Caption="History"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpHistory" /><wx:TabPage ID="tabPageHidden" runat="server" Caption="No Access"
        Moniker="Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet" Method="Rule_swpPermission" /></wx:TabPane>
</form>
</body>
</html>
