<%@ Application Codebehind="Global.asax.cs" Inherits="DataAPI.WebApiApplication" Language="C#" %>
