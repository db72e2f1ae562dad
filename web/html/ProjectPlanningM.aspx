<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProjectPlanningM.aspx.cs" Inherits="html_ProjectPlanningM" MasterPageFile="~/html/MasterPage.master" Title="Project planning" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <style>
        .popup { position: fixed; top: 4em; left: 15%; width: 65%; max-height: 85%; overflow: auto; background: #fff; border: 2px solid #246; padding: 1em; z-index: 10; }
        .form label { display: inline-block; width: 11em; }
        .msg { color: red; }
        .buttongreen { background: #393; color: #fff; }
        #plan_tree .Class_stages, #plan_tree .aaaabb { display: none; }
    </style>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hf_user_id" runat="server" />
    <asp:HiddenField ID="hf_prid" runat="server" />
    <asp:HiddenField ID="hf_project_end_date" runat="server" />
    <asp:HiddenField ID="hf_mainstage_id_val" runat="server" />
    <asp:HiddenField ID="hf_mainstage_id" runat="server" />
    <asp:HiddenField ID="hf_project_selected" runat="server" />
    <asp:HiddenField ID="hf_substage_Row" runat="server" />
    <%-- Bumped by the scripts after a change made through a page method, so the activity list binds again. --%>
    <asp:HiddenField ID="hf_plan_version" runat="server" Value="0" />

    <p>
        <asp:Button ID="btn_addmainstages" runat="server" Text="Plan activities and stages" CssClass="btn btn-primary" OnClick="btn_addmainstages_Click" CausesValidation="false" />
        <asp:Button ID="Button3" runat="server" Text="Add tasks" CssClass="btn btn-primary" OnClick="Button2_Click" CausesValidation="false" />
        <asp:Button ID="btn_projectPlan" runat="server" Text="Planning sheet" CssClass="btn btn-primary" OnClick="btn_projectPlan_Click" CausesValidation="false" />
        <asp:Button ID="btn_home_admin" runat="server" Text="Home" OnClientClick="location.href='Home.aspx';return false;" />
        <asp:Button ID="Button4" runat="server" Text="Home" OnClientClick="location.href='mainpage.aspx';return false;" />
    </p>
    <p><asp:Label ID="lbl_message" runat="server" CssClass="msg" /></p>

    <%-- Director: pick a project, then plan its activities (main stages) and stages --%>
    <asp:Panel ID="pnl_show_main_stage" runat="server" CssClass="form">
        <p><label>Client</label><asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" /></p>
        <p><label>Project</label><asp:DropDownList ID="DropDownList2" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="PName" DataValueField="PrID" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" />
            <asp:Label ID="lbl_main_stage_Project_name" runat="server" Font-Bold="true" /></p>
        <p><label>Project head</label><asp:Label ID="lbl_project_head" runat="server" /> <asp:Label ID="lbl_project_head_id" runat="server" Visible="false" /></p>
        <p><label>Project code</label><asp:TextBox ID="txt_projno" runat="server" ReadOnly="true" />
            <label>End user</label><asp:TextBox ID="txtEndUser" runat="server" ReadOnly="true" /></p>
        <p><label>Team</label><asp:TextBox ID="txt_projteam" runat="server" ReadOnly="true" Width="30em" /></p>
        <p><label>Start date</label><asp:TextBox ID="txtstart" runat="server" ReadOnly="true" />
            <label>End date</label><asp:TextBox ID="txtend" runat="server" />
            <input type="button" value="Extend end date" onclick="extendEndDate()" /></p>
        <p><asp:Button ID="Existingpro" runat="server" Text="Copy the plan of an existing project" Enabled="false" OnClick="Existingpro_Click" CausesValidation="false" /></p>
        <div id="existdrop" runat="server" visible="false">
            <p><label>Copy from project</label><asp:DropDownList ID="DropDownList3" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" /></p>
        </div>
        <div id="sublist" runat="server" visible="false">
            <p><asp:Label ID="lbyes" runat="server" Visible="false" Text="Add the plan of the chosen project to this project?" />
                <asp:Button ID="Addprojplan" runat="server" Text="Yes, add it" Visible="false" OnClick="Addprojplan_Click" CausesValidation="false" />
                <asp:Button ID="noadd" runat="server" Text="No" Visible="false" OnClick="NoAddplan_Click" CausesValidation="false" /></p>
            <p><asp:LinkButton ID="lnk_add_activity" runat="server" OnClick="ShowInsert" CausesValidation="false"
                OnClientClick="document.getElementById(ids.mainstageIdVal).value='';">Add activity</asp:LinkButton></p>
            <asp:SqlDataSource ID="sds_main_stages" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
                SelectCommand="select ps.Mainstage_ID, ps.Mainstage_name, CONVERT(CHAR(10),ps.start_date,105) AS start_datenew, CONVERT(CHAR(10),ps.end_date,105) AS end_datenew from ProjectMain_stages ps where ps.prid=@prid order by ps.Mainstage_ID">
                <SelectParameters>
                    <asp:ControlParameter Name="prid" ControlID="hf_prid" PropertyName="Value" Type="Int32" DefaultValue="0" />
                    <asp:ControlParameter Name="version" ControlID="hf_plan_version" PropertyName="Value" Type="Int32" DefaultValue="0" />
                </SelectParameters>
            </asp:SqlDataSource>
            <asp:ListView ID="SubcategoryListView" runat="server" DataSourceID="sds_main_stages" OnItemCreated="SubcategoryListView_ItemCreated">
                <LayoutTemplate><div id="itemPlaceholder" runat="server" /></LayoutTemplate>
                <ItemTemplate>
                    <div style="border-top: 1px solid #999; margin-top: .5em;">
                        <b><asp:Label ID="blMain_id" runat="server" Text='<%# Eval("Mainstage_ID") %>' />.
                        <asp:Label ID="lbl_main_stage_name" runat="server" Text='<%# HttpUtility.HtmlEncode(Convert.ToString(Eval("Mainstage_name"))) %>' /></b>
                        (<asp:Label ID="lbstart_date" runat="server" Text='<%# Eval("start_datenew") %>' /> to
                        <asp:Label ID="lbend_date" runat="server" Text='<%# Eval("end_datenew") %>' />)
                        <asp:LinkButton ID="EditButton" runat="server" OnClick="EditButton_Click" CommandArgument='<%# Eval("Mainstage_ID") %>' data-edit='<%# Eval("Mainstage_ID") %>' CausesValidation="false">Edit</asp:LinkButton>
                        <asp:LinkButton ID="InsertSubstage" runat="server" OnClick="InsertSubstage_Click" CommandArgument='<%# Eval("Mainstage_ID") %>' data-addstage='<%# Eval("Mainstage_ID") %>' CausesValidation="false" OnClientClick="if (event.isTrusted) sessionStorage.removeItem('editStage');">Add stage</asp:LinkButton>
                        <%-- GridView1_RowUpdating1 saves an edited stage; the data source's own update does nothing but end the edit. --%>
                        <asp:SqlDataSource ID="sds_stages" runat="server" ConnectionString="<%$ ConnectionStrings:Project_monitorConnectionString %>"
                            SelectCommand="select p.sub_stage_desc, CONVERT(CHAR(10),p.start_date,101) AS start_date, CONVERT(CHAR(10),p.start_date,105) AS startdate_DATE, CONVERT(CHAR(10),p.PDC_date,101) AS PDC_date, CONVERT(CHAR(10),p.PDC_date,105) AS pdc1_DATE, p.total_days, p.per_stage_cost, p.substage_percentages, p.substage_id, p.MainStage_ID, SUBSTRING((select ', '+ee.EName as [text()] from Sub_stage_employee_info ei, EmployeeMaster ee where ee.EID=ei.emp_id and ei.Sub_stage_id=p.substage_id order by ei.emp_id for xml path ('')),2,1000) as EName from Project_Sub_stages p where p.MainStage_ID=@main order by p.substage_id asc"
                            UpdateCommand="select @substage_id">
                            <SelectParameters><asp:ControlParameter Name="main" ControlID="blMain_id" PropertyName="Text" Type="Int32" /></SelectParameters>
                            <UpdateParameters><asp:Parameter Name="substage_id" Type="Int32" /></UpdateParameters>
                        </asp:SqlDataSource>
                        <asp:GridView ID="GridView1" runat="server" DataSourceID="sds_stages" AutoGenerateColumns="false"
                            OnRowUpdating="GridView1_RowUpdating1" OnRowCancelingEdit="GridView1_RowCancelingEdit1" OnRowDeleting="GridView1_RowDeleting1"
                            OnPageIndexChanging="GridView1_PageIndexChanging1" OnRowDataBound="GridView1_RowDataBound">
                            <Columns>
                                <asp:TemplateField HeaderText="Sr.No.">
                                    <ItemTemplate><asp:Label ID="lbl_srno" runat="server" /><asp:Label ID="lbl_Main_Stage_ID" runat="server" Text='<%# Eval("MainStage_ID") %>' Visible="false" /><asp:Label ID="lbl_subid" runat="server" Text='<%# Eval("substage_id") %>' Visible="false" /></ItemTemplate>
                                    <EditItemTemplate><asp:Label ID="lbl_srno" runat="server" /><asp:Label ID="lbl_Main_Stage_ID" runat="server" Text='<%# Eval("MainStage_ID") %>' Visible="false" /><asp:Label ID="lbl_subid1" runat="server" Text='<%# Eval("substage_id") %>' /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="Stage">
                                    <ItemTemplate><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("sub_stage_desc"))) %></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_sub_desc1" runat="server" Text='<%# Eval("sub_stage_desc") %>' /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="Start date">
                                    <ItemTemplate><%# Eval("startdate_DATE") %></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_startdate1" runat="server" Text='<%# Eval("start_date") %>' Width="7em" /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="End date">
                                    <ItemTemplate><%# Eval("pdc1_DATE") %></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_pdc1" runat="server" Text='<%# Eval("PDC_date") %>' Width="7em" /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="Days">
                                    <ItemTemplate><%# Eval("total_days") %></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_totaldays1" runat="server" Text='<%# Eval("total_days") %>' Width="4em" /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="Cost">
                                    <ItemTemplate><asp:Label ID="lbl_percost11" runat="server" Text='<%# Eval("per_stage_cost") %>' /></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_percost1" runat="server" Text='<%# Eval("per_stage_cost") %>' Width="6em" /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="%">
                                    <ItemTemplate><%# Eval("substage_percentages") %></ItemTemplate>
                                    <EditItemTemplate><asp:TextBox ID="txt_sub_percentage1" runat="server" Text='<%# Eval("substage_percentages") %>' Width="4em" /></EditItemTemplate>
                                </asp:TemplateField>
                                <asp:BoundField DataField="EName" HeaderText="Team" ReadOnly="true" />
                                <asp:TemplateField>
                                    <ItemTemplate>
                                        <asp:LinkButton ID="lnk_edit_stage" runat="server" CommandName="Edit" CausesValidation="false">Edit</asp:LinkButton>
                                        <asp:LinkButton ID="lnk_Delete_Button" runat="server" OnClick="lnk_Delete_Button_Click" CommandArgument='<%# Eval("substage_id") %>' CausesValidation="false"
                                            OnClientClick="if (!confirm('Delete this stage?')) return false; bumpPlan();">Delete</asp:LinkButton>
                                    </ItemTemplate>
                                    <EditItemTemplate>
                                        <asp:LinkButton ID="lnk_update_stage" runat="server" CommandName="Update" CausesValidation="false">Update</asp:LinkButton>
                                        <asp:LinkButton ID="lnk_cancel_stage" runat="server" CommandName="Cancel" CausesValidation="false" OnClientClick="bumpPlan();">Cancel</asp:LinkButton>
                                    </EditItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                    </div>
                </ItemTemplate>
            </asp:ListView>
        </div>
    </asp:Panel>

    <%-- Popup: add or edit an activity (main stage), or add or edit a stage with its team --%>
    <asp:Button ID="btn_popup_target" runat="server" Text="" Style="display: none" CausesValidation="false" />
    <asp:Panel ID="pnl_popup" runat="server" CssClass="popup form">
        <h3><asp:Label ID="lbl_main_sub_stage_add_heading" runat="server" Text="Add Project Main Stage" /></h3>
        <div id="div_show_main_stage_add_from" runat="server">
            <p><label>Activity</label><asp:TextBox ID="txt_main_stage_name" runat="server" Width="25em" /></p>
            <p><label>Cost</label><asp:TextBox ID="txt_Main_Stage_Cost" runat="server" /></p>
            <p><label>Manager</label><asp:DropDownList ID="ddl_main_stage_manager" runat="server" /></p>
            <p><label>Start date (dd/mm/yyyy)</label><asp:TextBox ID="txt_main_stage_Start_Date" runat="server" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender_start_date" runat="server" TargetControlID="txt_main_stage_Start_Date" Format="dd/MM/yyyy" /></p>
            <p><label>Time (days)</label><asp:TextBox ID="txt_main_stage_Time_days" runat="server" AutoPostBack="true" OnTextChanged="txt_main_stage_Time_days_TextChanged" onchange="activityEndDate()" /></p>
            <p><label>End date</label><asp:TextBox ID="txt_main_stage_End_Date" runat="server" />
                <asp:Label ID="lbl_main_stage_datecheck" runat="server" CssClass="msg" /></p>
            <p><input type="button" value="Save activity" onclick="saveActivity()" /> <input type="button" value="Close" onclick="closePopup()" />
                <span id="activity_result" class="msg"></span></p>
        </div>
        <div id="sub_stage_Popup" runat="server">
            <p><label>Project</label><asp:Label ID="lbl_Project_name_val" runat="server" /></p>
            <p><label>Activity</label><asp:Label ID="lbl_Mainstage_name_val" runat="server" />
                (<asp:Label ID="lbl_MAIN_stage_start_date" runat="server" /> to <asp:Label ID="lbl_main_stage_end_date" runat="server" />)</p>
            <p><label>Stage</label><asp:TextBox ID="txt_substage" runat="server" Width="25em" /> <asp:Label ID="lbl_substage" runat="server" CssClass="msg" /></p>
            <p><label>Start date (dd/mm/yyyy)</label><asp:TextBox ID="txtstartdate11" runat="server" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtstartdate11" Format="dd/MM/yyyy" /></p>
            <p><label>Days</label><asp:TextBox ID="Dayscount" runat="server" AutoPostBack="true" OnTextChanged="txt_Dayscount_days_TextChanged" onchange="stageEndDate()" />
                <asp:Label ID="lbl_total_days_msgnew" runat="server" CssClass="msg" /></p>
            <p><label>End date</label><asp:TextBox ID="txtDate11" runat="server" /> <asp:Label ID="lbl_end_date_msg" runat="server" CssClass="msg" /></p>
            <p><label>Cost</label><asp:TextBox ID="txtCost" runat="server" /></p>
            <p><asp:CheckBox ID="chk_allow_sub_sub_stage" runat="server" Text="Tasks may be added under this stage" /></p>
            <p><label>Team</label><span id="stage_team"></span> <asp:Label ID="lbl_select_emp_msg" runat="server" CssClass="msg" /></p>
            <p><input type="button" value="Save stage" onclick="saveStage()" /> <input type="button" value="Close" onclick="closePopup()" />
                <span id="stage_result" class="msg"></span></p>
        </div>
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="model_popup_show_cust_person_info" runat="server" TargetControlID="btn_popup_target" PopupControlID="pnl_popup" />

    <%-- Tasks: add by hand or from an Excel sheet, and the task grid --%>
    <asp:Panel ID="pnl_substage" runat="server" CssClass="form">
        <p><label>Client</label><asp:DropDownList ID="ddl_client" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="CName" DataValueField="CID" OnSelectedIndexChanged="ddl_client_SelectedIndexChanged" /></p>
        <p><label>Project</label><asp:DropDownList ID="ddl_projectclientwise" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="PName" DataValueField="PrID" OnSelectedIndexChanged="ddl_projectclientwise_SelectedIndexChanged" />
            <asp:Button ID="btn_send_project_for_approval" runat="server" Text="Send plan for approval" OnClick="btn_send_project_for_approval_Click" CausesValidation="false" /></p>
        <p><label>Activity</label><asp:DropDownList ID="ddl_projectmain_stage" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="Mainstage_name" DataValueField="Mainstage_ID" OnSelectedIndexChanged="ddl_projectmain_stage_SelectedIndexChanged" /></p>
        <div id="div_other_stage_option" runat="server">
            <p><asp:CheckBox ID="chk_no_stage" runat="server" Text="Task under no stage" AutoPostBack="true" OnCheckedChanged="chk_no_stage_CheckedChanged" /></p>
        </div>
        <p><label>Stage</label><asp:DropDownList ID="ddlsubstage" runat="server" AutoPostBack="true" AppendDataBoundItems="true" DataTextField="sub_stage_desc" DataValueField="substage_id" OnSelectedIndexChanged="ddlsubstage_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="ddlsubstage" InitialValue="-Select-" ErrorMessage="Select a stage" CssClass="msg" ValidationGroup="task" />
            <asp:Label ID="lbl_sub_sub_stage_not_allow_msg" runat="server" CssClass="msg" Visible="false" Text="Tasks may not be added under this stage." /></p>
        <p><asp:RadioButton ID="rb_upload_Manually" runat="server" GroupName="upload" Text="Add by hand" Checked="true" AutoPostBack="true" OnCheckedChanged="rb_upload_Manually_CheckedChanged" />
            <asp:RadioButton ID="rb_upload_ExcelSheet" runat="server" GroupName="upload" Text="Upload an Excel sheet" AutoPostBack="true" OnCheckedChanged="rb_upload_ExcelSheet_CheckedChanged" /></p>
        <div id="div_task_textbox" runat="server"><p><label>Task</label><asp:TextBox ID="txt_substagedetails" runat="server" Width="25em" /></p></div>
        <div id="div_start_date" runat="server"><p><label>Start date (dd/mm/yyyy)</label><asp:TextBox ID="txtstartDate" runat="server" /></p></div>
        <div id="div_days" runat="server"><p><label>Days</label><asp:TextBox ID="txt_total_days" runat="server" AutoPostBack="true" OnTextChanged="txt_total_days_TextChanged" />
            <asp:Label ID="lbl_total_days_msg" runat="server" CssClass="msg" /></p></div>
        <div id="div_completion_date" runat="server"><p><label>End date (dd/mm/yyyy)</label><asp:TextBox ID="txt_pdcdate" runat="server" /></p></div>
        <div id="div_time_Minutes" runat="server"><p><label>Time</label><asp:TextBox ID="txt__time_Minutes" runat="server" />
            <asp:DropDownList ID="ddl_type_day_hrs" runat="server"><asp:ListItem>Minutes</asp:ListItem><asp:ListItem>Hours</asp:ListItem></asp:DropDownList></p></div>
        <div id="div_cost" runat="server"><p><label>Cost <asp:Label ID="lbl_currency_display" runat="server" /></label><asp:TextBox ID="txt_per_stageCost" runat="server" AutoPostBack="true" OnTextChanged="txt_per_stageCost_TextChanged" />
            <asp:Label ID="lbl_per_stagecost_msg" runat="server" CssClass="msg" /></p></div>
        <div id="div_select_Emp" runat="server"><p><label>Employees</label><asp:CheckBoxList ID="ddl_employee" runat="server" DataTextField="EName" DataValueField="EID" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p></div>
        <div id="div_upload_excelFile_control" runat="server" visible="false">
            <p><label>Excel sheet (.xls, .xlsx)</label><asp:FileUpload ID="FileUpload1" runat="server" /></p>
            <p>Columns, with a header row: No., Task name, Time (minutes), Start date, End date.</p>
        </div>
        <p><asp:Button ID="btninsert_stages" runat="server" Text="Save task" OnClick="btninsert_stages_Click" ValidationGroup="task" /></p>
        <p><asp:Label ID="lbl_delete_records_msg" runat="server" /><br />
            <asp:Label ID="lblCustDeleted" runat="server" /> <asp:Label ID="lbl_taskName" runat="server" /></p>
        <p><asp:Button ID="Button1" runat="server" Text="Show tasks" OnClick="Button1_Click" CausesValidation="false" /></p>
        <asp:Panel ID="pnl_gridview_display" runat="server">
            <asp:GridView ID="gv_palnningdeatils" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
                OnRowEditing="gv_palnningdeatils_RowEditing" OnRowUpdating="gv_palnningdeatils_RowUpdating" OnRowCancelingEdit="gv_palnningdeatils_RowCancelingEdit"
                OnRowDeleting="gv_palnningdeatils_RowDeleting" OnPageIndexChanging="gv_palnningdeatils_PageIndexChanging" OnRowDataBound="gv_palnningdeatils_RowDataBound">
                <Columns>
                    <asp:TemplateField HeaderText="Sr.No.">
                        <ItemTemplate><%# Eval("Row") %><asp:Label ID="lbl_subid" runat="server" Text='<%# Eval("subsubstage_id") %>' Visible="false" /></ItemTemplate>
                        <EditItemTemplate><%# Eval("Row") %> <asp:Label ID="lbl_subid1" runat="server" Text='<%# Eval("subsubstage_id") %>' /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Task">
                        <ItemTemplate><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("sub_sub_stage_desc"))) %></ItemTemplate>
                        <EditItemTemplate><asp:TextBox ID="txt_sub_desc" runat="server" Text='<%# Eval("sub_sub_stage_desc") %>' /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Start date">
                        <ItemTemplate><%# Eval("startdate_DATE") %></ItemTemplate>
                        <EditItemTemplate><asp:TextBox ID="txt_startdate" runat="server" Text='<%# Eval("start_date", "{0:MM/dd/yyyy}") %>' Width="7em" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="End date">
                        <ItemTemplate><%# Eval("pdc1_DATE") %></ItemTemplate>
                        <EditItemTemplate><asp:TextBox ID="txt_pdc" runat="server" Text='<%# Eval("PDC_date", "{0:MM/dd/yyyy}") %>' Width="7em" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Days">
                        <ItemTemplate><%# Eval("total_days") %></ItemTemplate>
                        <EditItemTemplate><asp:TextBox ID="txt_totaldays" runat="server" Text='<%# Eval("total_days") %>' Width="4em" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Cost">
                        <ItemTemplate><asp:Label ID="lbl_percost" runat="server" Text='<%# Eval("per_stage_cost") %>' /></ItemTemplate>
                        <EditItemTemplate><asp:TextBox ID="txt_percost" runat="server" Text='<%# Eval("per_stage_cost") %>' Width="6em" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="total_time" HeaderText="Time" ReadOnly="true" />
                    <asp:TemplateField HeaderText="Team">
                        <ItemTemplate><%# HttpUtility.HtmlEncode(Convert.ToString(Eval("ename"))) %></ItemTemplate>
                        <EditItemTemplate><asp:CheckBoxList ID="chk_employee_list" runat="server" ClientIDMode="AutoID" DataTextField="EName" DataValueField="EID" RepeatLayout="Flow" /></EditItemTemplate>
                    </asp:TemplateField>
                    <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" CausesValidation="false" />
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </asp:Panel>

    <%-- The planning sheet of a project --%>
    <asp:Panel ID="pnl_show_Project_ddl" runat="server" Visible="false" CssClass="form">
        <p><label>Project</label><asp:DropDownList ID="ddl_projectName" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="ddl_projectName_SelectedIndexChanged" /></p>
    </asp:Panel>

    <%-- The whole plan of the chosen project: activities, their stages (click an activity) and tasks (click a stage) --%>
    <div id="plan_tree"></div>

    <script type="text/javascript">
        var ids = {
            userId: '<%= hf_user_id.ClientID %>', prid: '<%= hf_prid.ClientID %>', endDate: '<%= hf_project_end_date.ClientID %>',
            mainstageIdVal: '<%= hf_mainstage_id_val.ClientID %>', mainstageId: '<%= hf_mainstage_id.ClientID %>', version: '<%= hf_plan_version.ClientID %>',
            popup: '<%= pnl_popup.ClientID %>', txtstart: '<%= txtstart.ClientID %>', txtend: '<%= txtend.ClientID %>',
            clientList: '<%= DropDownList1.ClientID %>', projectList: '<%= DropDownList2.ClientID %>',
            msName: '<%= txt_main_stage_name.ClientID %>', msCost: '<%= txt_Main_Stage_Cost.ClientID %>', msManager: '<%= ddl_main_stage_manager.ClientID %>',
            msStart: '<%= txt_main_stage_Start_Date.ClientID %>', msDays: '<%= txt_main_stage_Time_days.ClientID %>', msEnd: '<%= txt_main_stage_End_Date.ClientID %>',
            stName: '<%= txt_substage.ClientID %>', stStart: '<%= txtstartdate11.ClientID %>', stDays: '<%= Dayscount.ClientID %>', stEnd: '<%= txtDate11.ClientID %>',
            stCost: '<%= txtCost.ClientID %>', stAllow: '<%= chk_allow_sub_sub_stage.ClientID %>'
        };
        function $id(id) { return document.getElementById(ids[id] || id); }
        function val(id) { var e = $id(id); return e ? e.value : ''; }

        // Calls a page method of this page; with no callback it waits for the answer and returns it.
        function pageMethod(name, args, done) {
            var x = new XMLHttpRequest();
            x.open('POST', 'ProjectPlanningM.aspx/' + name, !!done);
            x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
            var answer = function () { return x.status == 200 ? JSON.parse(x.responseText).d : null; };
            if (done) x.onload = function () { done(answer()); };
            x.send(JSON.stringify(args));
            return done ? null : answer();
        }

        // After a change made through a page method: post back so the activity list and stage grids bind again.
        function bumpPlan() { var v = $id('version'); v.value = (parseInt(v.value || '0', 10) + 1).toString(); }
        function refreshPlan() { bumpPlan(); __doPostBack('', ''); }

        function closePopup() { sessionStorage.removeItem('editStage'); $id('popup').style.display = 'none'; }

        function loadTree() {
            var prid = val('prid'), tree = document.getElementById('plan_tree');
            if (!prid) { tree.innerHTML = ''; return; }
            pageMethod('bindallactivity_stage_task', { User_id: val('userId'), prid: prid }, function (html) { tree.innerHTML = html || ''; });
        }

        function rowsWithId(cls, id) {
            return Array.prototype.filter.call(document.querySelectorAll('#plan_tree tr.' + cls), function (r) { return r.getAttribute('id') == id; });
        }
        function clickServer(attr, id) { var b = document.querySelector('[' + attr + '="' + id + '"]'); if (b) b.click(); return !!b; }

        document.addEventListener('click', function (e) {
            var a = e.target;
            if (a.tagName == 'IMG' && a.parentNode.className == 'eight') {
                var help = a.parentNode.querySelector('.help_div');
                help.style.display = help.style.display == 'none' ? 'block' : 'none';
                return;
            }
            if (a.tagName != 'A' || !a.closest || !a.closest('#plan_tree')) return;
            var id = a.getAttribute('id'), row = a.closest('tr');
            switch (a.getAttribute('title')) {
                case 'View Stage': rowsWithId('Class_stages', id).forEach(function (r) { r.style.display = r.style.display == 'table-row' ? 'none' : 'table-row'; }); break;
                case 'View Task': rowsWithId('aaaabb', id).forEach(function (r) { r.style.display = r.style.display == 'table-row' ? 'none' : 'table-row'; }); break;
                case 'Edit Activity': clickServer('data-edit', id); break;
                case 'Add Stage': sessionStorage.removeItem('editStage'); clickServer('data-addstage', id); break;
                case 'Delete Activity':
                    if (confirm('Delete this activity?')) pageMethod('deleteActivity', { Mainstage_ID: id }, refreshPlan);
                    break;
                case 'Delete Stage':
                    if (confirm('Delete this stage?')) pageMethod('delete_stage', { Stage_ID: id }, refreshPlan);
                    break;
                case 'Edit Stage':
                    // Opens the stage form of the stage's activity, then fills it with this stage.
                    var c = row.cells;
                    sessionStorage.setItem('editStage', JSON.stringify({ fresh: true, id: id, name: c[1].textContent.trim(), cost: c[2].textContent.trim(),
                        days: c[3].textContent.trim(), start: c[4].textContent.trim(), end: c[5].textContent.trim() }));
                    clickServer('data-addstage', row.getAttribute('id'));
                    break;
            }
        });

        function activityEndDate() {
            $id('msEnd').value = pageMethod('ActivityEnd_date', { start_date: val('msStart'), days: val('msDays'), User_id: val('userId') }) || '';
        }

        function saveActivity() {
            var mainstage = val('mainstageIdVal');
            pageMethod('AddNewActivity', {
                add_update: mainstage ? 'Update' : 'Submit', prid: val('prid'), stage_Start_Date: val('msStart'), Activity_name: val('msName'),
                User_id: val('userId'), main_stage_Time_days: val('msDays'), _Main_Stage_Cost: val('msCost'), main_stage_manager: val('msManager'),
                _main_stage_End_Date: val('msEnd'), _project_end_date: val('endDate'), _mainstage_id: mainstage
            }, function (result) {
                document.getElementById('activity_result').textContent = result;
                if (/successfully/.test(result)) { alert(result); refreshPlan(); }
            });
        }

        // The stage form: the team is the project's team, with the stage's own members ticked.
        var editingStage = '';
        function loadTeam(stageId) {
            pageMethod('bind_Employee_Name_checkbox_list', { User_id: val('userId'), prid: val('prid') }, function (xml) {
                var doc = new DOMParser().parseFromString(xml || '<x/>', 'text/xml'), html = '';
                Array.prototype.forEach.call(doc.getElementsByTagName('EmployeeList'), function (e) {
                    var eid = e.getElementsByTagName('EID')[0].textContent, name = e.getElementsByTagName('EName')[0].textContent;
                    html += '<label style="width:auto"><input type="checkbox" class="team" value="' + eid + '"/>' + name.replace(/</g, '&lt;') + '</label> ';
                });
                document.getElementById('stage_team').innerHTML = html;
                if (stageId) pageMethod('bind_selected_Employee_Name_list', { Sub_stage_id: stageId }, function (sel) {
                    var picked = new DOMParser().parseFromString(sel || '<x/>', 'text/xml').getElementsByTagName('emp_id');
                    Array.prototype.forEach.call(picked, function (p) {
                        var box = document.querySelector('#stage_team input[value="' + p.textContent + '"]');
                        if (box) box.checked = true;
                    });
                });
            });
        }

        function stageEndDate() {
            $id('stEnd').value = pageMethod('StageEnd_Date', { start_date: val('stStart'), days: val('stDays'), user_id: val('userId') }) || '';
        }

        function saveStage() {
            var team = Array.prototype.map.call(document.querySelectorAll('#stage_team input.team:checked'), function (b) { return b.value; });
            pageMethod('Add_Update_stage_Deta_ils', {
                TypeButton: editingStage ? 'Update' : 'Submit', User_id: val('userId'), client_id: parseInt(val('clientList'), 10) || 0,
                project_id: parseInt(val('prid'), 10) || 0, mainstage_id: val('mainstageIdVal'), sub_stage: val('stName'), start_date: val('stStart'),
                pdc_date: val('stEnd'), total_days: parseInt(val('stDays'), 10) || 0, Totalcost: val('stCost'), selected_empid: team.length ? team[0] : '0',
                _allow_sub_stage: $id('stAllow').checked ? 'true' : 'false', substage_id: editingStage, empIDs_with_comma: team.join(',')
            }, function (result) {
                document.getElementById('stage_result').textContent = result == 'yes' ? 'Saved.' : result;
                if (result == 'yes') { sessionStorage.removeItem('editStage'); refreshPlan(); }
            });
        }

        function extendEndDate() {
            pageMethod('update_project_end_date', { PRID: val('prid'), end_date: val('txtend'), start_date: val('txtstart') }, function (result) {
                alert(result);
                loadTree();
            });
        }

        window.addEventListener('load', function () {
            loadTree();
            if ($id('stName') && $id('popup').style.display == 'block') {
                // An edit goes on over the form's own postbacks (the days box) until it is saved or closed.
                var edit = JSON.parse(sessionStorage.getItem('editStage') || 'null');
                editingStage = edit ? edit.id : '';
                if (edit && edit.fresh) {
                    edit.fresh = false;
                    sessionStorage.setItem('editStage', JSON.stringify(edit));
                    $id('stName').value = edit.name; $id('stCost').value = edit.cost; $id('stDays').value = edit.days;
                    $id('stStart').value = edit.start.replace(/-/g, '/'); $id('stEnd').value = edit.end.replace(/-/g, '/');
                }
                loadTeam(editingStage);
            }
        });
    </script>
</asp:Content>
