<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:UserControlContainer ID="uccCodeViolations" runat="server" Path="/BusinessLicense/LicenseInspectionCodeViolationGrid.ascx" />
