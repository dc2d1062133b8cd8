<%-- Stand-in for the Welririx platform (not the real product): the Search page; its class Welririx.UI.Web.SearchPage builds it. --%>
<%@ Page Language="C#" Inherits="Welririx.UI.Web.SearchPage" %>
