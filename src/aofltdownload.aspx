<%@ Page language="c#" Inherits="renrato.alroto.LT.aofltdownload" AutoEventWireup="false" %>
