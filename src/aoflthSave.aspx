<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflthSave" AutoEventWireup="false" %>
