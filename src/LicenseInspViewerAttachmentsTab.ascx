<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Caption="Attachments" Bind="Inspection.InspectionAttachments" />
