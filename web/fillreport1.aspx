<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="fillreport1.aspx.cs" Inherits="fillreport1" MasterPageFile="~/ServiceMaster.master" EnableEventValidation="false" %>
<%-- Event validation is off: Mono's RadioButton validates a radio group that the browser did not post (none checked) and refuses the postback. --%>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>Fill Service Report</h3>
<asp:HiddenField ID="hf_employeename" runat="server" />
<asp:HiddenField ID="hf_subject_emp" runat="server" />
<asp:HiddenField ID="hf_complaintdate" runat="server" />
Date: <asp:TextBox ID="txtdate" runat="server" ReadOnly="true" /><br />
Visit type:
<asp:CheckBox ID="CheckBox1" runat="server" Text="Breakdown" AutoPostBack="true" OnCheckedChanged="CheckBox1_CheckedChanged" />
<asp:CheckBox ID="CheckBox2" runat="server" Text="Commissioning / Installation" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
<asp:CheckBox ID="CheckBox3" runat="server" Text="AMC" AutoPostBack="true" OnCheckedChanged="CheckBox3_CheckedChanged" />
<asp:CheckBox ID="CheckBox4" runat="server" Text="Warranty Service" AutoPostBack="true" OnCheckedChanged="CheckBox4_CheckedChanged" />
<div id="amc_div" runat="server" visible="false"><asp:Label ID="lblamc" runat="server" ForeColor="Green" /></div>
<table>
<tr id="complaintdetails" runat="server"><td>Complaint code</td><td><asp:DropDownList ID="ddlccode" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddlccode_SelectedIndexChanged" /></td></tr>
<tr><td>Customer</td><td><asp:DropDownList ID="ddlcustnm" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddlcustnm_SelectedIndexChanged" /></td></tr>
<tr id="div_invoice" runat="server" visible="false"><td>Invoice</td><td><asp:DropDownList ID="ddl_customers_Invoiceno_list" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ddl_customers_Invoiceno_list_SelectedIndexChanged" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox ID="txtemail" runat="server" /></td><td>Mobile</td><td><asp:TextBox ID="txtmobno" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox ID="txtaddress" runat="server" /></td><td>Area</td><td><asp:TextBox ID="txtarea" runat="server" /></td></tr>
<tr><td>State</td><td><asp:TextBox ID="txtstate" runat="server" /></td><td>Designation</td><td><asp:TextBox ID="txt_designation" runat="server" /></td></tr>
<tr><td>Department</td><td><asp:TextBox ID="txt_department" runat="server" /></td><td>Industry type</td><td><asp:TextBox ID="txt_industrytype" runat="server" /></td></tr>
<tr><td>Vendor code</td><td><asp:TextBox ID="txt_vendor" runat="server" /></td><td>Time in / out</td><td><asp:TextBox ID="txt_timein" runat="server" /> <asp:TextBox ID="txt_timeout" runat="server" /></td></tr>
</table>
<div id="comdetails" runat="server"><table>
<tr><td>Nature of complaint</td><td><asp:TextBox ID="txtcomplaintnm" runat="server" /></td><td>Product group</td><td><asp:TextBox ID="txt_groupname" runat="server" /></td></tr>
<tr><td>Product</td><td><asp:TextBox ID="txtpname" runat="server" /></td><td>Model</td><td><asp:TextBox ID="txtmname" runat="server" /></td></tr>
<tr><td>Serial no</td><td><asp:TextBox ID="txtserialno" runat="server" /></td><td>Installation date</td><td><asp:TextBox ID="txtinstalldate" runat="server" /></td></tr>
<tr><td>Site condition</td><td><asp:TextBox ID="txtsitecond" runat="server" /></td><td>Solution</td><td><asp:TextBox ID="txtsolution" runat="server" /></td></tr>
<tr><td>Warranty</td><td><asp:RadioButton ID="rdb_warranty" runat="server" GroupName="warranty" Text="In Warranty" /><asp:RadioButton ID="rdb_outwarranty" runat="server" GroupName="warranty" Text="Out Of Warranty" /></td>
<td>Invoice raised</td><td><asp:RadioButton ID="rdb_invoiceyes" runat="server" GroupName="invoice" Text="Yes" /><asp:RadioButton ID="rdb_invoiceno" runat="server" GroupName="invoice" Text="No" /></td></tr>
<tr><td>Charges</td><td><asp:TextBox ID="txt_charges" runat="server" /></td><td>Quantity</td><td><asp:TextBox ID="txtquantity" runat="server" /></td></tr>
<tr><td>Quotation required</td><td><asp:RadioButton ID="rdbq_yes" runat="server" GroupName="quot" Text="Yes" /><asp:RadioButton ID="rdbq_no" runat="server" GroupName="quot" Text="No" /></td></tr>
</table></div>
<div id="div_warranty" runat="server" visible="false">Under warranty:
<asp:RadioButton ID="rdb_warrenty_yes" runat="server" GroupName="wservice" Text="Yes" /><asp:RadioButton ID="rdb_warrenty_no" runat="server" GroupName="wservice" Text="No" /></div>
<div id="complaintrdb" runat="server">Close complaint:
<asp:RadioButton ID="rdb_closeyes" runat="server" GroupName="close" Text="Yes" AutoPostBack="true" OnCheckedChanged="rdb_closeyes_CheckedChanged" />
<asp:RadioButton ID="rdb_closeno" runat="server" GroupName="close" Text="No" AutoPostBack="true" OnCheckedChanged="rdb_closeno_CheckedChanged" />
<asp:Label ID="lblmessage" runat="server" ForeColor="Red" />
<div id="divnextdate" runat="server" visible="false">Next date: <asp:TextBox ID="txtNextDate" runat="server" /></div></div>
<div id="div_chk_next_comm_date" runat="server" visible="false">Installation/commissioning completed:
<asp:RadioButton ID="rdb_insbridemexn_yes" runat="server" GroupName="ins" Text="Yes" AutoPostBack="true" OnCheckedChanged="rdb_insbridemexn_yes_CheckedChanged" />
<asp:RadioButton ID="rdb_insbridemexn_no" runat="server" GroupName="ins" Text="No" AutoPostBack="true" OnCheckedChanged="rdb_insbridemexn_no_CheckedChanged" />
<asp:Label ID="Label12" runat="server" ForeColor="Red" Visible="false" />
<div id="div_next_comm_date" runat="server" visible="false">Next commissioning date: <asp:TextBox ID="txt_next_comm_date" runat="server" placeholder="yyyy-mm-dd" /></div></div>
<fieldset id="Fieldset1" runat="server"><legend>Letter collection</legend>
<asp:RadioButton ID="rdbbypost" runat="server" GroupName="letter" Text="By post" AutoPostBack="true" OnCheckedChanged="rdbbypost_CheckedChanged" />
<asp:RadioButton ID="rdbinhand" runat="server" GroupName="letter" Text="In hand" AutoPostBack="true" OnCheckedChanged="rdbinhand_CheckedChanged" />
<asp:RadioButton ID="rdbattach" runat="server" GroupName="letter" Text="Attach" AutoPostBack="true" OnCheckedChanged="rdbattach_CheckedChanged" />
<div id="upload1" runat="server">Choose how the letter was collected.</div>
<div id="attachfile" runat="server" visible="false">Letter: <asp:FileUpload ID="FileUpload2" runat="server" /></div>
</fieldset>
Remark: <asp:TextBox ID="txt_remark" runat="server" />
<asp:GridView ID="gv_add_multiple_product" runat="server" AutoGenerateColumns="false" OnRowDeleting="gv_add_multiple_product_RowDeleting">
<Columns>
<asp:TemplateField HeaderText="Machine No"><ItemTemplate><asp:TextBox ID="txt_machinesrno" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Machine Name"><ItemTemplate><asp:TextBox ID="txt_machinename" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Running Hrs"><ItemTemplate><asp:TextBox ID="txt_hrs" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Mechanical Faults"><ItemTemplate><asp:TextBox ID="txt_mechfault" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Electrical Faults"><ItemTemplate><asp:TextBox ID="txt_elefault" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="Working Y / N"><ItemTemplate><asp:RadioButton ID="rdb_working_y" runat="server" GroupName="working" /><asp:RadioButton ID="rdb_working_n" runat="server" GroupName="working" /></ItemTemplate></asp:TemplateField>
<asp:CommandField ShowDeleteButton="true" />
</Columns>
</asp:GridView>
<asp:Button ID="ButtonAdd" runat="server" Text="Submit item" OnClick="ButtonAdd_Click" />
<br />
<asp:Button ID="btnfill" runat="server" Text="Submit Report" OnClick="btnfill_Click" />
<asp:Label ID="lblmsg" runat="server" ForeColor="Green" />
<asp:Button ID="btn_hidden_attach" runat="server" Style="display:none" />
<asp:Panel ID="Panel2" runat="server" Style="display:none; background:#fff; border:1px solid #333; padding:10px">
Choose the letter above, then upload it: <asp:Button ID="btnYes" runat="server" Text="Upload" OnClick="btnYes_Click" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender2" runat="server" TargetControlID="btn_hidden_attach" PopupControlID="Panel2" />
</asp:Content>
