<%@ Application Inherits="zalmenex.MvcApplication" Language="C#" %>
