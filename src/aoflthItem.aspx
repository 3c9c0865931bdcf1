<%@ Page language="c#" Inherits="renrato.alroto.LT.aoflthItem" AutoEventWireup="false" %>
