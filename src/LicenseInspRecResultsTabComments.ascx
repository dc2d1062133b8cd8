<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<wx:HTMLComments ID="hcInspComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
