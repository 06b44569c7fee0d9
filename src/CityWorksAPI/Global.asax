<%@ Application Codebehind="Global.asax.cs" Inherits="CityWorksAPI.WebApiApplication" Language="C#" %>
