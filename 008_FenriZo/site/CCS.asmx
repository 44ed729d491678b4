<%@ WebService Language="C#" Class="FenriZo.CCS" %>
