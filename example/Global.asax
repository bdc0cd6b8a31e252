<%@ Application Inherits="Valravia.PELNELIX.MVCExtensions.Example.ExampleApplication" Language="C#" %>
