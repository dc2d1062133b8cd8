<%-- Stand-in for the Welririx platform (not the real product): the View page; its class Welririx.UI.Web.ViewPage builds it. --%>
<%@ Page Language="C#" Inherits="Welririx.UI.Web.ViewPage" %>
