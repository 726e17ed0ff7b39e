<%@ Application Codebehind="Global.asax.cs" Inherits="NorviTia.MvcApplication" Language="C#" %>
