<%@ Application Inherits="Valravia.PELNELIX.MVCExtensions.Tests.TestApplication" Language="C#" %>
