<%@ Page language="c#" Inherits="renrato.alroto.LT._default" AutoEventWireup="false" %>
