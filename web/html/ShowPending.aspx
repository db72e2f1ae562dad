<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShowPending.aspx.cs" Inherits="html_ShowPending" MasterPageFile="~/html/MasterPage.master" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Pending Invoices</h3>
<asp:Label ID="lbldeb1" runat="server" Visible="false" ForeColor="Green" />
<asp:Label ID="lbl_delete_msg" runat="server" ForeColor="Green" />
<asp:HiddenField ID="HiddenField_close" runat="server" />
<asp:SqlDataSource ID="sdsEmployees" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
    SelectCommand="select EName, ECode from EmployeeMaster where user_id = @user_id order by EName">
    <SelectParameters><asp:SessionParameter Name="user_id" SessionField="User_id" /></SelectParameters>
</asp:SqlDataSource>
<asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true" PageSize="20" DataKeyNames="Rowid"
    OnRowDeleting="GridView3_RowDeleting" OnPageIndexChanging="GridView3_PageIndexChanging" OnRowDataBound="GridView3_RowDataBound"
    OnRowCancelingEdit="GridView3_RowCancelingEdit" OnRowEditing="GridView3_RowEditing" OnRowUpdating="GridView3_RowUpdating">
<Columns>
<asp:TemplateField HeaderText="Invoice No">
<ItemTemplate><asp:Label ID="lblInvoice_No" runat="server" Text='<%# Eval("Invoice_No") %>' /></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtinvoice12" runat="server" Text='<%# Eval("Invoice_No") %>' />
<asp:Label ID="lblinvoiceRowid" runat="server" Text='<%# Eval("Rowid") %>' Visible="false" />
<asp:Label ID="lblRowid01" runat="server" Text='<%# Eval("Rowid") %>' Visible="false" /></EditItemTemplate>
</asp:TemplateField>
<asp:BoundField DataField="invoice_date_var" HeaderText="Date" ReadOnly="true" />
<asp:TemplateField HeaderText="Client">
<ItemTemplate><asp:Label ID="lblCrName01" runat="server" Text='<%# Eval("CrName") %>' /><asp:Label ID="lblcid1" runat="server" Text='<%# Eval("cid") %>' Visible="false" /></ItemTemplate>
<EditItemTemplate><asp:DropDownList ID="ddlcname" runat="server" Visible="false" /><asp:TextBox ID="txtcname" runat="server" Text='<%# Eval("CrName") %>' />
<asp:Label ID="lblcid" runat="server" Text='<%# Eval("cid") %>' Visible="false" /></EditItemTemplate>
</asp:TemplateField>
<asp:BoundField DataField="person" HeaderText="Person" ReadOnly="true" />
<asp:BoundField DataField="pono" HeaderText="PO No" ReadOnly="true" />
<asp:TemplateField HeaderText="State">
<ItemTemplate><asp:Label ID="lblCrCity01" runat="server" Text='<%# Eval("Crstate") %>' /></ItemTemplate>
<EditItemTemplate><asp:DropDownList ID="ddlstate" runat="server" /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Amount">
<ItemTemplate><asp:Label ID="lblAmount01" runat="server" Text='<%# Eval("Amount") %>' /></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtamount12" runat="server" Text='<%# Eval("Amount") %>' /></EditItemTemplate>
<FooterTemplate><asp:Label ID="lbl_total_invoice_value" runat="server" /></FooterTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Remark">
<ItemTemplate><%# Eval("Remarkbyadmin") %></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtremark11" runat="server" Text='<%# Eval("Remarkbyadmin") %>' /></EditItemTemplate>
</asp:TemplateField>
<asp:BoundField DataField="payment_terms" HeaderText="Payment terms" ReadOnly="true" />
<asp:TemplateField HeaderText="Employees">
<ItemTemplate><asp:Label ID="lblEmpname" runat="server" Text='<%# Eval("EmpName") %>' /></ItemTemplate>
<EditItemTemplate><asp:Label ID="lblEmpname" runat="server" Text='<%# Eval("EmpName") %>' />
<asp:CheckBoxList ID="ddl_enquiry_employee_update" runat="server" ClientIDMode="AutoID" RepeatLayout="Flow" DataSourceID="sdsEmployees" DataTextField="EName" DataValueField="ECode" /></EditItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Follow-ups / PDF">
<ItemTemplate><asp:LinkButton ID="lnkCustomer_Name_enquiry" runat="server" Text='<%# Eval("followup_count") %>' Enabled="false" />
<asp:Label ID="lbl_pdf" runat="server" Text='<%# Eval("pdf_url") %>' Visible="false" />
<asp:HyperLink ID="hyper_pdflink" runat="server" NavigateUrl='<%# Eval("pdf_url") %>' Text="PDF" Target="_blank" /></ItemTemplate>
</asp:TemplateField>
<asp:TemplateField HeaderText="Actions">
<ItemTemplate><asp:LinkButton ID="lnkedit" runat="server" CommandName="Edit" Text="Edit" />
<asp:LinkButton ID="lnkclose" runat="server" Text="Close" CommandArgument='<%# Eval("Rowid") %>' OnClick="lnkclose_Click" /></ItemTemplate>
<EditItemTemplate><asp:LinkButton ID="lnkupdate" runat="server" CommandName="Update" Text="Update" />
<asp:LinkButton ID="lnkcancel" runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
</asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Button ID="btn_hidden_close" runat="server" Style="display:none" />
<asp:Panel ID="pnl_close" runat="server" Style="display:none; background:#fff; border:1px solid #333; padding:10px">
Reason for closing: <asp:DropDownList ID="ddl_delete_close_reason" runat="server" AppendDataBoundItems="true"><asp:ListItem Text="-Select-" /></asp:DropDownList>
<asp:Label ID="lbl_no_tour_msg" runat="server" ForeColor="Red" /><br />
<asp:Button ID="btn_yes_delete_close" runat="server" Text="Yes" OnClick="btn_yes_delete_close_Click" />
<asp:Button ID="btn_no_delete_close" runat="server" Text="No" OnClick="btn_no_delete_close_Click" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender_delete_close" runat="server" TargetControlID="btn_hidden_close" PopupControlID="pnl_close" />
</asp:Content>
