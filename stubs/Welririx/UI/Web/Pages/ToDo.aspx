<%-- Stand-in for the Welririx platform (not the real product): the ToDo page; its class Welririx.UI.Web.ToDoPage builds it. --%>
<%@ Page Language="C#" Inherits="Welririx.UI.Web.ToDoPage" %>
