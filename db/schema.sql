-- Project_Monitor database schema: the tables, the scalar function dbo.ufsFormat and the stored
-- procedures that the site's code uses, written from what the code reads and writes.
-- Plain T-SQL for Microsoft SQL Server (case-insensitive collation); batches end with GO.

------------------------------------------------------------------------------------------------
-- Accounts / login and masters
------------------------------------------------------------------------------------------------
CREATE TABLE tb_admin_user (
    user_id int IDENTITY(1,1) PRIMARY KEY,
    User_Name nvarchar(500),
    password nvarchar(50),
    Company_name nvarchar(500),
    Company_email_id nvarchar(150),
    company_address nvarchar(500),
    company_mobile nvarchar(50),
    companyweb_site nvarchar(150),
    no_emp int,
    your_name nvarchar(150),
    your_postion nvarchar(150),
    city nvarchar(50),
    country nvarchar(50),
    reg_date datetime
)
GO
CREATE TABLE EmployeeMaster (
    EID int IDENTITY(1,1) PRIMARY KEY,
    User_id int,
    EName nvarchar(200),
    ECode nvarchar(50),
    EUname nvarchar(100),
    EPwd nvarchar(100),
    Designation nvarchar(100),
    desig_id int,
    EDesignation nvarchar(100),
    EEmail nvarchar(150),
    EEmailid nvarchar(150),
    ESentTo nvarchar(500),
    Estate nvarchar(100),
    mobile nvarchar(50),
    Salutation nvarchar(20),
    service_Access nvarchar(50),
    [Type] nvarchar(10),
    working_status int
)
GO
CREATE TABLE AdminSignin (
    Rowid int PRIMARY KEY,
    Username nvarchar(100),
    Password nvarchar(100),
    user_id int
)
GO
CREATE TABLE Designation_info (
    D_id int IDENTITY(1,1) PRIMARY KEY,
    Designation_name nvarchar(100)
)
GO
CREATE TABLE Grade_Designation (
    Grade nvarchar(100),
    Designations nvarchar(max),
    user_id int
)
GO
CREATE TABLE ExpenseHead (
    ExpenseHead nvarchar(200),
    user_id int
)
GO
CREATE TABLE ExpenseMaster (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    Head nvarchar(200),
    Grade nvarchar(100),
    AreaType nvarchar(100),
    limit nvarchar(50),
    user_id int
)
GO
CREATE TABLE AreaType_Cities (
    AreaType nvarchar(100),
    Cities nvarchar(max),
    user_id int
)
GO
CREATE TABLE tb_holiday_setting (
    [day] nvarchar(20),
    week_no nvarchar(50),
    user_id int
)
GO
CREATE TABLE HolidayMaster (
    FromDate datetime,
    ToDate datetime,
    [Type] nvarchar(20),
    user_id int
)
GO
CREATE TABLE Mail_host_details (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    user_id int,
    Hostname nvarchar(200),
    PortNo int
)
GO
CREATE TABLE Emp_mail_details (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    user_id int,
    EID int,
    MailID nvarchar(150),
    Pwd nvarchar(100)
)
GO
CREATE TABLE States (
    StateId int IDENTITY(1,1) PRIMARY KEY,
    StateName nvarchar(100)
)
GO
CREATE TABLE DomesticState (
    StateId int,
    User_Id int
)
GO
CREATE TABLE Districts (
    DistrictId int IDENTITY(1,1) PRIMARY KEY,
    DistrictName nvarchar(100)
)
GO
CREATE TABLE DomesticDistrict (
    DistrictId int,
    SID int
)
GO
CREATE TABLE Cities (
    CityId int IDENTITY(1,1) PRIMARY KEY,
    CityName nvarchar(max),
    DistrictId int,
    User_Id int
)
GO
CREATE TABLE AreaMaster (
    AID int IDENTITY(1,1) PRIMARY KEY,
    AreaName nvarchar(200),
    State nvarchar(max),
    user_id int
)
GO
CREATE TABLE Subregion (
    SID int IDENTITY(1,1) PRIMARY KEY,
    AID int,
    state nvarchar(max),
    user_id int
)
GO
CREATE TABLE SSubregion (
    SSID int IDENTITY(1,1) PRIMARY KEY,
    AID int,
    sstate nvarchar(max),
    user_id int
)
GO
CREATE TABLE Select_multiple_regions_for_emp (
    AID int,
    SID int,
    SSID int,
    Emp_id int,
    User_id int
)
GO
-- Area, state, district and city id lists (comma lists) assigned to an employee.
CREATE TABLE Employee_assign_areas (
    EID int,
    areaid nvarchar(max),
    stateid nvarchar(max),
    Districtid nvarchar(max),
    CityId nvarchar(max),
    mainRegion nvarchar(10),
    user_id int
)
GO

------------------------------------------------------------------------------------------------
-- Clients and projects
------------------------------------------------------------------------------------------------
CREATE TABLE ClientMaster (
    CID int IDENTITY(1,1) PRIMARY KEY,
    CCode nvarchar(50),
    CName nvarchar(200),
    CAddr nvarchar(500),
    CAttention nvarchar(200),
    CAdministrator nvarchar(200),
    citypincode nvarchar(200),
    stateCountry nvarchar(200),
    Mobile_no nvarchar(50),
    Emailid nvarchar(150),
    CrCity nvarchar(100),
    user_id int
)
GO
CREATE TABLE Principal_Master (
    Prince_id int IDENTITY(1,1) PRIMARY KEY,
    Principal_Name nvarchar(200),
    Princ_Address nvarchar(500),
    Products nvarchar(500),
    Payment_term nvarchar(200),
    Delivery_period nvarchar(200),
    user_id int
)
GO
CREATE TABLE Monitoring_stages_id (
    Princ_id int,
    stages_id int,
    user_id int
)
GO
CREATE TABLE Add_Customer_PO_Details (
    Cust_id int,
    prince_id int,
    [Date] datetime,
    Status int,
    user_id int,
    -- the order and what it has reached at each monitoring stage (Monitor_stages shows one column a stage)
    PO_No nvarchar(50),
    stage1 nvarchar(100),
    stage2 nvarchar(100),
    stage3 nvarchar(100),
    stage4 nvarchar(100),
    stage5 nvarchar(100),
    stage6 nvarchar(100),
    stage7 nvarchar(100),
    stage8 nvarchar(100),
    stage9 nvarchar(100),
    stage10 nvarchar(100),
    stage11 nvarchar(100),
    stage12 nvarchar(100),
    stage13 nvarchar(100),
    stage14 nvarchar(100),
    stage15 nvarchar(100),
    stage16 nvarchar(100),
    stage17 nvarchar(100),
    stage18 nvarchar(100),
    stage19 nvarchar(100),
    stage20 nvarchar(100),
    stage21 nvarchar(100),
    stage22 nvarchar(100),
    stage23 nvarchar(100),
    stage24 nvarchar(100),
    stage25 nvarchar(100),
    stage26 nvarchar(100)
)
GO
CREATE TABLE PName_codes (
    PName nvarchar(200),
    PCode nvarchar(50),
    user_id int
)
GO
CREATE TABLE Project_master (
    PrID int IDENTITY(1,1) PRIMARY KEY,
    PName nvarchar(200),
    PCode nvarchar(50),
    Project_team nvarchar(max),
    Project_team_id nvarchar(max),
    End_user nvarchar(200),
    project_desc nvarchar(max),
    project_cost nvarchar(50),
    supply_cost nvarchar(50),
    project_Time nvarchar(20),
    c_id int,
    pro_startdate datetime,
    End_Date datetime,
    project_period nvarchar(20),
    projectmanager_id int,
    user_id int,
    currency nvarchar(20),
    P_plan_approval int,
    send_for_approval int,
    project_status int DEFAULT 1,
    pro_appro_sugge nvarchar(max),
    see_report int
)
GO

------------------------------------------------------------------------------------------------
-- Planning: main stages (activities), sub-stages, tasks
------------------------------------------------------------------------------------------------
CREATE TABLE ProjectMain_stages (
    Mainstage_ID int IDENTITY(1,1) PRIMARY KEY,
    Mainstage_name nvarchar(500),
    user_id int,
    prid int,
    mainstage_manager_id int,
    start_date datetime,
    end_date datetime,
    send_for_approval int,
    approved_sub_stage int,
    mainstage_progress_percentages decimal(10,2),
    per_days_percentages decimal(10,2),
    Extanded_days int,
    see_report int
)
GO
CREATE TABLE mainstage_per_cost (
    m_s_p_id int IDENTITY(1,1) PRIMARY KEY,
    mainstage_percentage int,
    mainstage_cost int,
    mainstage_id int,
    prid int,
    user_id int
)
GO
CREATE TABLE Project_Sub_stages (
    substage_id int IDENTITY(1,1) PRIMARY KEY,
    cid int,
    Prid int,
    Mainstage_ID int,
    sub_stage_desc nvarchar(500),
    start_date datetime,
    PDC_date datetime,
    manager_id int,
    total_days int,
    per_stage_cost decimal(18,0),
    EMPid int,
    substage_percentages decimal(18,2),
    User_id int,
    send_for_approval int,
    approved_sub_stage int DEFAULT 0,
    notapproved int DEFAULT 0,
    allow_s_s_stage int,
    see_report int
)
GO
CREATE TABLE Project_sub_sub_stage (
    subsubstage_id int IDENTITY(1,1) PRIMARY KEY,
    cid int,
    Prid int,
    Mainstage_ID int,
    substage_id int,
    sub_sub_stage_desc nvarchar(500),
    start_date datetime,
    PDC_date datetime,
    manager_id int,
    total_days int,
    per_stage_cost decimal(18,0),
    EMPid int,
    subsubstage_percentages decimal(18,0),
    User_id int,
    send_for_approval int,
    approved_sub_sub_stage int DEFAULT 0,
    notapproved int DEFAULT 0,
    status_delete int,
    Task_approved int,
    start_time nvarchar(20),
    end_time nvarchar(20),
    total_time nvarchar(20),
    days_hrs nvarchar(20),
    see_report int
)
GO
CREATE TABLE Sub_stage_employee_info (
    Sub_stage_id int,
    emp_id int,
    user_id int,
    prid int
)
GO
-- Sub_stage_id holds a task id (Project_sub_sub_stage.subsubstage_id).
CREATE TABLE task_employee_info (
    id int IDENTITY(1,1) PRIMARY KEY,
    Sub_stage_id int,
    emp_id int,
    user_id int,
    prid int,
    admin_added_task int
)
GO
-- Staging table for the Excel task import (SqlBulkCopy maps the sheet's columns by position).
CREATE TABLE Task_list_upload_temp (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Task_name nvarchar(500),
    Task_time_m nvarchar(50),
    task_date nvarchar(50),
    task_end nvarchar(50)
)
GO
-- An uploaded task waiting for approval; subsubstageid is the id of its pending Project_sub_sub_stage row,
-- which the approval (html/Asign_task.aspx) replaces by an approved copy.
CREATE TABLE taskupload (
    subsubstageid int,
    empid int,
    substageid int,
    cid int,
    prid int,
    mainstageid int,
    subsubstagedesc nvarchar(500),
    startdate datetime,
    pdcdate datetime,
    totaldays int,
    tasksendforapprove int,
    managerid int,
    dayshrs nvarchar(20),
    sendforapproval int,
    taskapproved int,
    user_id int
)
GO
CREATE TABLE Alert_Percentages (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    Prid int,
    Mainstage_id int,
    sub_stage_id int,
    per_centages int,
    view_status int,
    user_id int
)
GO

------------------------------------------------------------------------------------------------
-- Daily work and requests
------------------------------------------------------------------------------------------------
CREATE TABLE Work_progress (
    work_progress_id int IDENTITY(1,1) PRIMARY KEY,
    progress_desc nvarchar(max),
    progress_percentages decimal(18,0),
    substage_id int,
    subsubstage_id int,
    add_date datetime,
    Mainstage_ID int,
    Prid int,
    cid int,
    Empid int,
    User_id int,
    daily_expenses_cost bigint,
    daily_expenses_description nvarchar(500),
    daily_travel_cost bigint,
    daily_travel_description nvarchar(500),
    daily_mtrl_cost bigint,
    daily_mtrl_description nvarchar(500),
    otherExpenses bigint,
    otherExpensesDesc nvarchar(500),
    TotalExpenses bigint,
    start_time nvarchar(20),
    end_time nvarchar(20),
    Total_time nvarchar(20),
    remark nvarchar(max),
    back_date_reoprt bit,
    back_reoprt_approve_status bit,
    dateover_status int
)
GO
CREATE TABLE Mom_Details (
    MomTitle nvarchar(500),
    Brief_Discussion nvarchar(max),
    Next_Action nvarchar(max),
    Add_date datetime,
    prid bigint,
    sub_stage_id bigint,
    main_stage_id bigint,
    attachment nvarchar(500),
    report_id bigint
)
GO
CREATE TABLE request_data_for_date (
    req_id int IDENTITY(1,1) PRIMARY KEY,
    exist_comp_date varchar(50),
    proposed_comp_date varchar(50),
    main_stage_id int,
    sub_stage_id int,
    manager_id int,
    user_id int,
    status int,
    sub_stage_emp_id int,
    reason varchar(200),
    request_date varchar(20),
    not_approved_status int DEFAULT 0
)
GO
CREATE TABLE request_data_for_date_sub_sub_stage (
    req_id int IDENTITY(1,1) PRIMARY KEY,
    exist_comp_date varchar(50),
    proposed_comp_date varchar(50),
    main_stage_id int,
    sub_stage_id int,
    manager_id int,
    user_id int,
    status int,
    sub_stage_emp_id int,
    sub_sub_stage_emp_id int,
    reason varchar(200),
    request_date varchar(20),
    not_approved_status int DEFAULT 0
)
GO
CREATE TABLE request_for_percentages_change (
    req_per_id int IDENTITY(1,1) PRIMARY KEY,
    total_per int,
    sub_stage_id int,
    task_id bigint,
    status int,
    reason_for_delay nvarchar(500),
    user_id int,
    request_date varchar(20),
    not_approved_status int DEFAULT 0
)
GO
CREATE TABLE stock_master (
    item_id int IDENTITY(1,1) PRIMARY KEY,
    item_name nvarchar(200),
    item_balance decimal(18,2),
    user_id int
)
GO

------------------------------------------------------------------------------------------------
-- Leave, expenses and attendance
------------------------------------------------------------------------------------------------
-- ECode holds the employee's EID as text.
CREATE TABLE AvailLeaves (
    RowId int IDENTITY(1,1) PRIMARY KEY,
    ECode nvarchar(50),
    FromDate datetime,
    ToDate datetime,
    fromdatevar nvarchar(50),
    Todatevar nvarchar(50),
    Dayscount int,
    Purpose nvarchar(500),
    Approve nvarchar(20),
    Hours int,
    [Type] nvarchar(20),
    am_pm nvarchar(10),
    user_id int
)
GO
CREATE TABLE AddExpenses (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    EmpID int,
    SubmittedDate datetime,
    TA decimal(18,2),
    TANarration nvarchar(500),
    DA decimal(18,2),
    Lodging decimal(18,2),
    Others decimal(18,2),
    OtherNarration nvarchar(500),
    Total decimal(18,2),
    SentFlag int,
    ApproveExpenses int DEFAULT 0,
    user_id int
)
GO
CREATE TABLE AssignAdvance (
    AdvanceID int IDENTITY(1,1) PRIMARY KEY,
    EmpID int,
    AssignAdvance decimal(18,2),
    AssignedDate datetime,
    TotalExpenses decimal(18,2),
    TillDate datetime,
    Sanctioned decimal(18,2),
    Balance decimal(18,2),
    user_id int
)
GO
-- One row per employee and month; the day columns [1]..[31] hold p/S/H/L/HF.
CREATE TABLE Attendence_modify (
    Emp_id int,
    [Month] int,
    [Year] int,
    user_id int,
    [1] nvarchar(10), [2] nvarchar(10), [3] nvarchar(10), [4] nvarchar(10), [5] nvarchar(10),
    [6] nvarchar(10), [7] nvarchar(10), [8] nvarchar(10), [9] nvarchar(10), [10] nvarchar(10),
    [11] nvarchar(10), [12] nvarchar(10), [13] nvarchar(10), [14] nvarchar(10), [15] nvarchar(10),
    [16] nvarchar(10), [17] nvarchar(10), [18] nvarchar(10), [19] nvarchar(10), [20] nvarchar(10),
    [21] nvarchar(10), [22] nvarchar(10), [23] nvarchar(10), [24] nvarchar(10), [25] nvarchar(10),
    [26] nvarchar(10), [27] nvarchar(10), [28] nvarchar(10), [29] nvarchar(10), [30] nvarchar(10),
    [31] nvarchar(10)
)
GO
-- Scratch table of the attendance report; the pages drop and re-create one of this shape per signed-in employee, TestMonthly<EID>.
CREATE TABLE TestMonthly (
    RowID int IDENTITY(1,1) NOT NULL,
    EID varchar(max),
    EName varchar(max)
)
GO

------------------------------------------------------------------------------------------------
-- Invoices and debtors
------------------------------------------------------------------------------------------------
CREATE TABLE DebtorsMaster (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    Invoice_No nvarchar(100),
    Invoice_date datetime,
    invoice_date_var nvarchar(50),
    CrName nvarchar(200),
    CrCity nvarchar(100),
    Crstate nvarchar(100),
    Amount decimal(18,2),
    Invoice_Advance_Received decimal(18,2),
    Remarks nvarchar(500),
    pono nvarchar(100),
    emailid nvarchar(150),
    person nvarchar(200),
    cid int,
    payment_terms datetime,
    user_id int,
    Remarkbyadmin nvarchar(max),
    RegionStatus int,
    pdf_url nvarchar(500),
    EmpName nvarchar(500),
    DeleStatus int,
    reason nvarchar(500),
    status int,
    flagSeeUpdates int DEFAULT 0,
    addedtype nvarchar(50),
    addedby nvarchar(100)
)
GO
CREATE TABLE Add_Multiple_ECode_Debtors1 (
    InvoiceRowid int,
    EID int,
    ECode nvarchar(50),
    User_id int,
    sendflag int,
    comm_update int
)
GO
CREATE TABLE Payment (
    Rowid int,
    Received_Paymen decimal(18,2)
)
GO
CREATE TABLE Payment_follow_up (
    followup_id int IDENTITY(1,1) PRIMARY KEY,
    payment_Rowid int,
    user_id int
)
GO
CREATE TABLE Free_service (
    Invoiceid int,
    empid int
)
GO
CREATE TABLE invoice_mul_items (
    invoice_id int,
    PID int
)
GO
CREATE TABLE IndividualInvoice (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    BillNumber nvarchar(100),
    approvestatus nvarchar(20),
    PAdministrator nvarchar(10),
    Printed nvarchar(10)
)
GO
-- Close/end reasons offered in the invoice close dialog.
CREATE TABLE Enquiry_end_status (
    status_id int IDENTITY(1,1) PRIMARY KEY,
    status_desc nvarchar(200),
    status_Value int,
    user_id int
)
GO

------------------------------------------------------------------------------------------------
-- Service CRM: customers, products, complaints and visit reports
------------------------------------------------------------------------------------------------
CREATE TABLE CustomerMaster (
    CID int IDENTITY(1,1) PRIMARY KEY,
    CrName nvarchar(200),
    CrCity nvarchar(100),
    CrState nvarchar(100),
    district nvarchar(100),
    CrAddress nvarchar(500),
    CrArea nvarchar(200),
    keycust nvarchar(10),
    NameAndCity nvarchar(300),
    RegionStatus int,
    user_id int
)
GO
CREATE TABLE PersonMaster (
    Rowid int IDENTITY(1,1) PRIMARY KEY,
    CID int,
    CrPDept nvarchar(200),
    CrPDesignation nvarchar(200),
    CrPEmail nvarchar(150),
    CrPMob nvarchar(50)
)
GO
CREATE TABLE Assign_Cust_to_emp (
    CID int,
    EID int
)
GO
CREATE TABLE ProductMaster (
    PID int IDENTITY(1,1) PRIMARY KEY,
    Product_Name nvarchar(200),
    [Model Name] nvarchar(200),
    [Product Group Name] nvarchar(200),
    user_id int
)
GO
CREATE TABLE AMC_duration (
    CID int,
    PID int,
    todate datetime,
    user_id int
)
GO
CREATE TABLE MTBF (
    PID int,
    mname nvarchar(200),
    serialno nvarchar(100),
    totalfailure int,
    uptime datetime,
    downtime datetime,
    sumoperatetime int,
    user_id int
)
GO
CREATE TABLE complaintform (
    comid int IDENTITY(1,1) PRIMARY KEY,
    Ccode nvarchar(50),
    custid int,
    custname nvarchar(200),
    companynm nvarchar(200),
    address nvarchar(500),
    area nvarchar(200),
    state nvarchar(100),
    emailid nvarchar(150),
    mobileno nvarchar(50),
    productnm nvarchar(200),
    modelnm nvarchar(200),
    pdesignatin nvarchar(200),
    comreason nvarchar(max),
    [date] datetime,
    EID int,
    status nvarchar(50),
    adminstatus nvarchar(50),
    siteproblem nvarchar(max),
    sitesolution nvarchar(max),
    user_id int
)
GO
CREATE TABLE Assigncomplaint (
    comid int,
    EID int
)
GO
CREATE TABLE fillcompalintreport (
    fillid int IDENTITY(1,1) PRIMARY KEY,
    complaintnm nvarchar(500),
    customernm nvarchar(200),
    custname nvarchar(200),
    state nvarchar(100),
    area nvarchar(200),
    address nvarchar(500),
    registerdate datetime,
    attenddate datetime,
    pname nvarchar(200),
    modelnm nvarchar(200),
    sitecondition nvarchar(max),
    siteproblem nvarchar(max),
    solution nvarchar(max),
    collectletter nvarchar(50),
    status nvarchar(50),
    EID int,
    days nvarchar(20),
    uploadpath nvarchar(500),
    user_id int,
    warranty nvarchar(50),
    invoice nvarchar(100),
    invoicerowid int,
    charges nvarchar(50),
    quantity nvarchar(50),
    enq_quot_id nvarchar(50),
    CID nvarchar(50),
    vendorcode nvarchar(100),
    designation nvarchar(200),
    department nvarchar(200),
    timein nvarchar(20),
    timeout nvarchar(20),
    industrytype nvarchar(200),
    remark nvarchar(max),
    visittype nvarchar(50),
    Nextdate datetime
)
GO
CREATE TABLE Multiple_machines (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SrNo nvarchar(50),
    MachineName nvarchar(200),
    MachFault nvarchar(500),
    ElectFaulr nvarchar(500),
    Working nvarchar(50),
    MChrs nvarchar(50),
    comid int,
    eid int,
    userid int,
    Invoiceid int
)
GO
CREATE TABLE failurelist (
    failure nvarchar(500),
    user_id int
)
GO

------------------------------------------------------------------------------------------------
-- Notifications (one row per record and employee; sendflag 1 = added, 2 = edited, 3 = deleted,
-- 0 = seen)
------------------------------------------------------------------------------------------------
CREATE TABLE Add_Multiple_notificaions_fillreport (
    Rowid int,
    EID int,
    user_id int,
    Status int,
    Ecode nvarchar(50),
    sendflag int
)
GO
CREATE TABLE Add_Multiple_notificaions_amcreport (
    Rowid int,
    EID int,
    user_id int,
    Status int,
    Ecode nvarchar(50),
    sendflag int
)
GO
CREATE TABLE Add_Multiple_notificaions_Commissionreport (
    Rowid int,
    EID int,
    user_id int,
    Status int,
    Ecode nvarchar(50),
    sendflag int
)
GO
CREATE TABLE Add_Multiple_notificaions_Freeservicereport (
    Rowid int,
    EID int,
    user_id int,
    Status int,
    Ecode nvarchar(50),
    sendflag int
)
GO
CREATE TABLE Add_Multiple_notificaions_complaint (
    Rowid int,
    EID int,
    user_id int,
    Status int,
    Ecode nvarchar(50),
    sendflag int
)
GO

------------------------------------------------------------------------------------------------
-- Function
------------------------------------------------------------------------------------------------
-- Formats a date by a pattern: 'dd Mmm yyyy' -> '05 Mar 2020', 'dd mm yyyy' -> '05 03 2020'.
CREATE FUNCTION dbo.ufsFormat (@value datetime, @format nvarchar(50))
RETURNS nvarchar(100)
AS
BEGIN
    DECLARE @result nvarchar(100)
    IF @value IS NULL
        RETURN NULL
    SET @result = @format
    SET @result = REPLACE(@result, 'yyyy', SUBSTRING(CONVERT(char(10), @value, 103), 7, 4))
    SET @result = REPLACE(@result, 'dd', SUBSTRING(CONVERT(char(10), @value, 103), 1, 2))
    SET @result = REPLACE(@result, 'Mmm', SUBSTRING(CONVERT(char(11), @value, 106), 4, 3))
    SET @result = REPLACE(@result, 'mm', SUBSTRING(CONVERT(char(10), @value, 103), 4, 2))
    RETURN @result
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: accounts / login and masters
------------------------------------------------------------------------------------------------
CREATE PROCEDURE sp_Insert_admin_user
    @User_Name varchar(500),
    @Company_name varchar(500),
    @Company_email_id varchar(150),
    @company_address varchar(500),
    @company_mobile varchar(50),
    @password varchar(15),
    @companyweb_site varchar(150),
    @no_emp int,
    @your_name varchar(150),
    @your_postion varchar(150),
    @country varchar(50),
    @city varchar(50),
    @reg_date datetime
AS
BEGIN
    INSERT INTO tb_admin_user (User_Name, Company_name, Company_email_id, company_address, company_mobile,
        password, companyweb_site, no_emp, your_name, your_postion, country, city, reg_date)
    VALUES (@User_Name, @Company_name, @Company_email_id, @company_address, @company_mobile,
        @password, @companyweb_site, @no_emp, @your_name, @your_postion, @country, @city, @reg_date)
END
GO
CREATE PROCEDURE update_admin_user
    @Company_name varchar(500),
    @Company_email_id varchar(150),
    @company_address varchar(500),
    @company_mobile varchar(50),
    @companyweb_site varchar(150),
    @no_emp int,
    @your_name varchar(150),
    @your_postion varchar(150),
    @city varchar(50),
    @country varchar(50),
    @user_id varchar(20)
AS
BEGIN
    UPDATE tb_admin_user
    SET Company_name = @Company_name, Company_email_id = @Company_email_id, company_address = @company_address,
        company_mobile = @company_mobile, companyweb_site = @companyweb_site, no_emp = @no_emp,
        your_name = @your_name, your_postion = @your_postion, city = @city, country = @country
    WHERE user_id = @user_id
END
GO
CREATE PROCEDURE select_newuser_data
    @user_id varchar(20)
AS
BEGIN
    SELECT user_id, User_Name, Company_name, Company_email_id, company_address, company_mobile, companyweb_site,
        no_emp, your_name, your_postion, city, country, password, reg_date
    FROM tb_admin_user
    WHERE user_id = @user_id
END
GO
CREATE PROCEDURE select_host_details
    @user_id bigint
AS
BEGIN
    SELECT Hostname, PortNo FROM Mail_host_details WHERE user_id = @user_id
END
GO
CREATE PROCEDURE select_emp_email_id_pwd_details
    @user_id bigint,
    @EID bigint
AS
BEGIN
    SELECT MailID, Pwd FROM Emp_mail_details WHERE user_id = @user_id AND EID = @EID
END
GO
CREATE PROCEDURE sp_select_emplyee_name_list
    @user_id bigint
AS
BEGIN
    SELECT EID, EName, ECode
    FROM EmployeeMaster
    WHERE User_id = @user_id AND working_status = 1
    ORDER BY EName
END
GO
-- Admins of the service module (Type 'A').
CREATE PROCEDURE spfind_admineids
    @userid bigint
AS
BEGIN
    SELECT EID FROM EmployeeMaster WHERE User_id = @userid AND [Type] = 'A'
END
GO
CREATE PROCEDURE sp_select_empoyee_assign_list_ids
    @user_id bigint,
    @EID bigint,
    @mainRegion varchar(10)
AS
BEGIN
    SELECT areaid, stateid, Districtid, CityId AS cityid
    FROM Employee_assign_areas
    WHERE user_id = @user_id AND EID = @EID AND mainRegion = @mainRegion
END
GO
CREATE PROCEDURE sp_select_holiday_setting_list
    @user_id bigint
AS
BEGIN
    SELECT [day], week_no FROM tb_holiday_setting WHERE user_id = @user_id AND week_no = 'All Week'
END
GO
CREATE PROCEDURE sp_select_holiday_setting_list_1st2nd
    @user_id bigint
AS
BEGIN
    SELECT [day], week_no FROM tb_holiday_setting WHERE user_id = @user_id AND week_no != 'All Week'
END
GO
CREATE PROCEDURE sp_select_holiday_check
    @FromDate datetime,
    @user_id bigint
AS
BEGIN
    SELECT [Type], FromDate AS fromdate, ToDate AS todate
    FROM HolidayMaster
    WHERE user_id = @user_id AND FromDate <= @FromDate AND ISNULL(ToDate, FromDate) >= @FromDate
END
GO
CREATE PROCEDURE SpExpenseMaster
    @Head varchar(200),
    @Grade varchar(100),
    @AreaType varchar(100),
    @Limit varchar(50),
    @user_id int
AS
BEGIN
    INSERT INTO ExpenseMaster (Head, Grade, AreaType, limit, user_id)
    VALUES (@Head, @Grade, @AreaType, @Limit, @user_id)
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: clients and projects
------------------------------------------------------------------------------------------------
CREATE PROCEDURE SpAddClient
    @CCode varchar(50),
    @CName varchar(200),
    @CAddr varchar(500),
    @CAttention varchar(200),
    @CAdministrator varchar(200),
    @citypincode varchar(200),
    @stateCountry varchar(200),
    @Mobile_no varchar(50),
    @Emailid varchar(150),
    @User_id int
AS
BEGIN
    INSERT INTO ClientMaster (CCode, CName, CAddr, CAttention, CAdministrator, citypincode, stateCountry,
        Mobile_no, Emailid, user_id)
    VALUES (@CCode, @CName, @CAddr, @CAttention, @CAdministrator, @citypincode, @stateCountry,
        @Mobile_no, @Emailid, @User_id)
END
GO
CREATE PROCEDURE sp_select_client_wise_datalist
    @user_id bigint,
    @cid bigint
AS
BEGIN
    SELECT CID, CCode, CName, CAddr, CAttention, citypincode, stateCountry, Mobile_no, Emailid
    FROM ClientMaster
    WHERE user_id = @user_id AND CID = @cid
END
GO
CREATE PROCEDURE sp_Principal_Mastrer_inasert
    @Principal_Name varchar(200),
    @Princ_Address varchar(500),
    @Products varchar(500),
    @Payment_term varchar(200),
    @Delivery_period varchar(200),
    @user_id int,
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO Principal_Master (Principal_Name, Princ_Address, Products, Payment_term, Delivery_period, user_id)
    VALUES (@Principal_Name, @Princ_Address, @Products, @Payment_term, @Delivery_period, @user_id)
    SET @result = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE sp_Principal_Mastrer_update
    @Principal_Name varchar(200),
    @Princ_Address varchar(500),
    @Products varchar(500),
    @Payment_term varchar(200),
    @Delivery_period varchar(200),
    @user_id int,
    @prince_id int
AS
BEGIN
    UPDATE Principal_Master
    SET Principal_Name = @Principal_Name, Princ_Address = @Princ_Address, Products = @Products,
        Payment_term = @Payment_term, Delivery_period = @Delivery_period
    WHERE Prince_id = @prince_id AND user_id = @user_id
END
GO
CREATE PROCEDURE sp_Principal_Mastrer_stages_inasert
    @Princ_id int,
    @stages_id varchar(20),
    @user_id int
AS
BEGIN
    INSERT INTO Monitoring_stages_id (Princ_id, stages_id, user_id)
    VALUES (@Princ_id, @stages_id, @user_id)
END
GO
-- Adds a ticked stage unless the principal has it already.
CREATE PROCEDURE sp_Principal_Mastrer_stages_update
    @Princ_id int,
    @stages_id varchar(20),
    @user_id int
AS
BEGIN
    IF EXISTS (SELECT stages_id FROM Monitoring_stages_id
               WHERE Princ_id = @Princ_id AND stages_id = @stages_id AND user_id = @user_id)
        RETURN
    INSERT INTO Monitoring_stages_id (Princ_id, stages_id, user_id)
    VALUES (@Princ_id, @stages_id, @user_id)
END
GO
CREATE PROCEDURE sp_select_principal
    @Prince_id int,
    @user_id int
AS
BEGIN
    SELECT p.Prince_id, p.Principal_Name, m.stages_id
    FROM Principal_Master p
    INNER JOIN Monitoring_stages_id m ON m.Princ_id = p.Prince_id AND m.user_id = p.user_id
    WHERE p.Prince_id = @Prince_id AND p.user_id = @user_id
    ORDER BY m.stages_id
END
GO
CREATE PROCEDURE Sp_NewProject_insert
    @PName varchar(200),
    @Project_team varchar(max),
    @End_user varchar(200),
    @PCode varchar(50),
    @project_desc varchar(max),
    @project_cost varchar(50),
    @supply_cost varchar(50),
    @project_Time varchar(20),
    @C_id int,
    @Project_team_id nvarchar(max),
    @pro_startdate datetime,
    @End_Date datetime,
    @project_period varchar(20),
    @projectmanager_id int,
    @User_id int,
    @currency varchar(20),
    @P_plan_approval bit
AS
BEGIN
    INSERT INTO Project_master (PName, Project_team, End_user, PCode, project_desc, project_cost, supply_cost,
        project_Time, c_id, Project_team_id, pro_startdate, End_Date, project_period, projectmanager_id,
        user_id, currency, P_plan_approval)
    VALUES (@PName, @Project_team, @End_user, @PCode, @project_desc, @project_cost, @supply_cost,
        @project_Time, @C_id, @Project_team_id, @pro_startdate, @End_Date, @project_period, @projectmanager_id,
        @User_id, @currency, @P_plan_approval)
END
GO
CREATE PROCEDURE sp_select_projectmaster_details
    @User_id int
AS
BEGIN
    SELECT p.PrID, p.PCode, p.PName, p.Project_team, p.Project_team_id, p.End_user, p.project_desc,
        p.project_cost, p.supply_cost, p.project_Time, p.pro_startdate, p.End_Date,
        CONVERT(char(10), p.pro_startdate, 105) AS pro_startdatenew, CONVERT(char(10), p.End_Date, 105) AS End_Datenew,
        p.currency, p.P_plan_approval, p.project_status, p.c_id, c.CName, e.EName
    FROM Project_master p
    LEFT JOIN ClientMaster c ON c.CID = p.c_id
    LEFT JOIN EmployeeMaster e ON e.EID = p.projectmanager_id
    WHERE p.user_id = @User_id AND p.project_status = 1
    ORDER BY p.PrID DESC
END
GO
-- Active projects of the tenant that the employee manages or works on.
CREATE PROCEDURE select_employee_wise_project_list
    @user_id bigint,
    @empid bigint
AS
BEGIN
    SELECT PrID, PName
    FROM Project_master
    WHERE user_id = @user_id AND project_status = 1
      AND (projectmanager_id = @empid
           OR PrID IN (SELECT prid FROM Sub_stage_employee_info WHERE emp_id = @empid)
           OR PrID IN (SELECT prid FROM task_employee_info WHERE emp_id = @empid))
    ORDER BY PName
END
GO
-- Active projects of a client that the employee manages or works on.
CREATE PROCEDURE sp_select_client_wise_projects_name_list
    @user_id bigint,
    @cid bigint,
    @eid bigint
AS
BEGIN
    SELECT PrID, PName
    FROM Project_master
    WHERE user_id = @user_id AND c_id = @cid AND project_status = 1
      AND (projectmanager_id = @eid
           OR PrID IN (SELECT prid FROM Sub_stage_employee_info WHERE emp_id = @eid)
           OR PrID IN (SELECT prid FROM task_employee_info WHERE emp_id = @eid))
    ORDER BY PName
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: planning
------------------------------------------------------------------------------------------------
-- Adds a main stage and its cost row. @mainstage_percentage is the stage's length in days;
-- per_days_percentages is that length as a share of the project's days.
CREATE PROCEDURE sp_insert_mainstage_cost_perc
    @mainstage_name varchar(500),
    @user_id int,
    @mainstage_percentage int,
    @mainstage_cost int,
    @mainstage_manager_id int,
    @send_for_approval int,
    @prid int,
    @startdate datetime,
    @enddate datetime,
    @pecentage decimal(10,2) = 0
AS
BEGIN
    DECLARE @mainstage_id int
    DECLARE @per_days decimal(10,2)
    SET @per_days = 100
    IF EXISTS (SELECT PrID FROM Project_master WHERE PrID = @prid AND CONVERT(int, project_Time) > 0)
        SET @per_days = (SELECT CONVERT(decimal(10,2), @mainstage_percentage * 100.0 / CONVERT(int, project_Time))
                         FROM Project_master WHERE PrID = @prid)
    INSERT INTO ProjectMain_stages (Mainstage_name, user_id, prid, mainstage_manager_id, start_date, end_date,
        send_for_approval, mainstage_progress_percentages, per_days_percentages)
    VALUES (@mainstage_name, @user_id, @prid, @mainstage_manager_id, @startdate, @enddate,
        @send_for_approval, @pecentage, @per_days)
    SET @mainstage_id = SCOPE_IDENTITY()
    INSERT INTO mainstage_per_cost (mainstage_percentage, mainstage_cost, mainstage_id, prid, user_id)
    VALUES (@mainstage_percentage, @mainstage_cost, @mainstage_id, @prid, @user_id)
END
GO
CREATE PROCEDURE sp_update_mainstage_cost_perc
    @mainstage_name varchar(500),
    @user_id int,
    @mainstage_percentage int,
    @mainstage_cost int,
    @mainstage_manager_id int,
    @send_for_approval int,
    @prid int,
    @startdate datetime,
    @enddate datetime,
    @pecentage decimal(10,2) = 0,
    @mainstage_id int
AS
BEGIN
    DECLARE @per_days decimal(10,2)
    SET @per_days = 100
    IF EXISTS (SELECT PrID FROM Project_master WHERE PrID = @prid AND CONVERT(int, project_Time) > 0)
        SET @per_days = (SELECT CONVERT(decimal(10,2), @mainstage_percentage * 100.0 / CONVERT(int, project_Time))
                         FROM Project_master WHERE PrID = @prid)
    UPDATE ProjectMain_stages
    SET Mainstage_name = @mainstage_name, mainstage_manager_id = @mainstage_manager_id, start_date = @startdate,
        end_date = @enddate, send_for_approval = @send_for_approval, per_days_percentages = @per_days
    WHERE Mainstage_ID = @mainstage_id AND user_id = @user_id
    UPDATE mainstage_per_cost
    SET mainstage_percentage = @mainstage_percentage, mainstage_cost = @mainstage_cost
    WHERE mainstage_id = @mainstage_id AND user_id = @user_id
END
GO
CREATE PROCEDURE select_main_stages_list
    @user_id bigint,
    @prid bigint
AS
BEGIN
    SELECT p.Mainstage_ID, p.Mainstage_name, mc.mainstage_cost AS main_cost, mc.mainstage_percentage,
        CONVERT(char(10), p.start_date, 105) AS start_datenew, CONVERT(char(10), p.end_date, 105) AS end_datenew,
        e.EName
    FROM ProjectMain_stages p
    INNER JOIN mainstage_per_cost mc ON p.Mainstage_ID = mc.mainstage_id AND p.prid = mc.prid
    LEFT JOIN EmployeeMaster e ON e.EID = p.mainstage_manager_id
    WHERE p.user_id = @user_id AND p.prid = @prid
    ORDER BY p.Mainstage_ID
END
GO
CREATE PROCEDURE sp_select_Project_mainstgae_list
    @User_id bigint,
    @project_id bigint
AS
BEGIN
    SELECT Mainstage_ID, Mainstage_name
    FROM ProjectMain_stages
    WHERE user_id = @User_id AND prid = @project_id
    ORDER BY Mainstage_ID
END
GO
CREATE PROCEDURE sp_insert_substage
    @cid int,
    @Prid int,
    @Mainstage_ID int,
    @sub_stage_desc varchar(500),
    @start_date datetime,
    @PDC_date datetime,
    @manager_id int,
    @total_days int,
    @per_stage_cost decimal(18,2),
    @EMPid int,
    @substage_percentages decimal(18,2),
    @User_id int,
    @send_for_approval int,
    @allow_s_s_stage int,
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO Project_Sub_stages (cid, Prid, Mainstage_ID, sub_stage_desc, start_date, PDC_date, manager_id,
        total_days, per_stage_cost, EMPid, substage_percentages, User_id, send_for_approval, allow_s_s_stage)
    VALUES (@cid, @Prid, @Mainstage_ID, @sub_stage_desc, @start_date, @PDC_date, @manager_id,
        @total_days, @per_stage_cost, @EMPid, @substage_percentages, @User_id, @send_for_approval, @allow_s_s_stage)
    SET @result = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE sp_update_substage
    @substage_id nvarchar(20),
    @sub_stage_desc nvarchar(500),
    @start_date datetime,
    @PDC_date datetime,
    @total_days int,
    @per_stage_cost nvarchar(50),
    @EMPid nvarchar(20),
    @allow_s_s_stage int,
    @substage_percentages int
AS
BEGIN
    UPDATE Project_Sub_stages
    SET sub_stage_desc = @sub_stage_desc, start_date = @start_date, PDC_date = @PDC_date, total_days = @total_days,
        per_stage_cost = @per_stage_cost, EMPid = @EMPid, allow_s_s_stage = @allow_s_s_stage,
        substage_percentages = @substage_percentages
    WHERE substage_id = @substage_id
END
GO
CREATE PROCEDURE sp_update_project_stage
    @sub_stage_desc varchar(500),
    @start_date datetime,
    @PDC_date datetime,
    @total_days int,
    @per_stage_cost decimal(18,2),
    @substage_percentages decimal(18,2),
    @substage_id int
AS
BEGIN
    UPDATE Project_Sub_stages
    SET sub_stage_desc = @sub_stage_desc, start_date = @start_date, PDC_date = @PDC_date, total_days = @total_days,
        per_stage_cost = @per_stage_cost, substage_percentages = @substage_percentages
    WHERE substage_id = @substage_id
END
GO
CREATE PROCEDURE select_stages_list
    @user_id bigint,
    @prid bigint,
    @main_stage_id bigint
AS
BEGIN
    SELECT p.substage_id, p.sub_stage_desc, p.per_stage_cost, p.total_days,
        CONVERT(char(10), p.start_date, 105) AS startdate_DATE, CONVERT(char(10), p.PDC_date, 105) AS pdc1_DATE,
        e.EName
    FROM Project_Sub_stages p
    LEFT JOIN EmployeeMaster e ON e.EID = p.EMPid
    WHERE p.User_id = @user_id AND p.Prid = @prid AND p.Mainstage_ID = @main_stage_id
    ORDER BY p.substage_id
END
GO
CREATE PROCEDURE sp_select_Project_mainstage_wise_substages_list
    @User_id bigint,
    @project_id bigint,
    @Mainstage_ID bigint
AS
BEGIN
    SELECT substage_id, sub_stage_desc, CONVERT(char(10), start_date, 105) AS start_date,
        CONVERT(char(10), PDC_date, 105) AS PDC_date
    FROM Project_Sub_stages
    WHERE User_id = @User_id AND Prid = @project_id AND Mainstage_ID = @Mainstage_ID
    ORDER BY substage_id
END
GO
-- Sub-stages of the employee that the director did not approve.
CREATE PROCEDURE sp_select_sub_stages_not_approved
    @User_id bigint,
    @emp_id bigint
AS
BEGIN
    SELECT substage_id, sub_stage_desc, CONVERT(char(10), start_date, 105) AS start_date,
        CONVERT(char(10), PDC_date, 105) AS PDC_date
    FROM Project_Sub_stages
    WHERE User_id = @User_id AND EMPid = @emp_id AND notapproved = 1
END
GO
-- The plan of a project sent for approval: its sub-stages with their main stage.
CREATE PROCEDURE sp_select_sub_stages_plan_approval
    @user_id int,
    @Prid int
AS
BEGIN
    SELECT ps.substage_id, pms.Mainstage_name, ps.sub_stage_desc, CONVERT(char(10), ps.start_date, 105) AS start_date,
        CONVERT(char(10), ps.PDC_date, 105) AS PDC_date, ps.total_days, ps.per_stage_cost, e.EName
    FROM Project_Sub_stages ps
    INNER JOIN ProjectMain_stages pms ON pms.Mainstage_ID = ps.Mainstage_ID
    LEFT JOIN EmployeeMaster e ON e.EID = ps.EMPid
    WHERE ps.User_id = @user_id AND ps.Prid = @Prid
    ORDER BY ps.Mainstage_ID, ps.substage_id
END
GO
CREATE PROCEDURE [sp_insert_sub _sub_stage]
    @cid int,
    @Prid int,
    @Mainstage_ID int,
    @substage_id int,
    @sub_sub_stage_desc varchar(500),
    @start_date datetime,
    @PDC_date datetime,
    @manager_id int,
    @total_days int,
    @per_stage_cost decimal(18,2),
    @EMPid int,
    @subsubstage_percentages decimal(18,2),
    @User_id int,
    @send_for_approval int,
    @start_time varchar(20),
    @end_time varchar(20),
    @total_time varchar(20),
    @days_hrs varchar(20),
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO Project_sub_sub_stage (cid, Prid, Mainstage_ID, substage_id, sub_sub_stage_desc, start_date, PDC_date,
        manager_id, total_days, per_stage_cost, EMPid, subsubstage_percentages, User_id, send_for_approval,
        start_time, end_time, total_time, days_hrs)
    VALUES (@cid, @Prid, @Mainstage_ID, @substage_id, @sub_sub_stage_desc, @start_date, @PDC_date,
        @manager_id, @total_days, @per_stage_cost, @EMPid, @subsubstage_percentages, @User_id, @send_for_approval,
        @start_time, @end_time, @total_time, @days_hrs)
    SET @result = SCOPE_IDENTITY()
END
GO
-- The caller passes the task id in @substage_id.
CREATE PROCEDURE sp_update_project_Sub_Sub_stage
    @sub_stage_desc varchar(500),
    @start_date datetime,
    @PDC_date datetime,
    @total_days int,
    @per_stage_cost decimal(18,2),
    @substage_percentages decimal(18,2),
    @substage_id int
AS
BEGIN
    UPDATE Project_sub_sub_stage
    SET sub_sub_stage_desc = @sub_stage_desc, start_date = @start_date, PDC_date = @PDC_date,
        total_days = @total_days, per_stage_cost = @per_stage_cost, subsubstage_percentages = @substage_percentages
    WHERE subsubstage_id = @substage_id
END
GO
CREATE PROCEDURE select_task_list
    @user_id bigint,
    @prid bigint,
    @stage_id bigint
AS
BEGIN
    SELECT t.subsubstage_id, t.sub_sub_stage_desc AS sub_Sub_stage_desc, t.per_stage_cost, t.total_days,
        CONVERT(char(10), t.start_date, 105) AS startdate_DATE, CONVERT(char(10), t.PDC_date, 105) AS pdc1_DATE,
        e.EName
    FROM Project_sub_sub_stage t
    LEFT JOIN EmployeeMaster e ON e.EID = t.EMPid
    WHERE t.User_id = @user_id AND t.Prid = @prid AND t.substage_id = @stage_id
      AND (t.status_delete = 0 OR t.status_delete IS NULL)
    ORDER BY t.subsubstage_id
END
GO
-- Tasks of a sub-stage for one employee, in the shape of the sub-stage list.
CREATE PROCEDURE select_sub_sub_stage_list
    @user_id bigint,
    @substage_id bigint,
    @Plan_non_plan bigint,
    @eid bigint
AS
BEGIN
    SELECT subsubstage_id AS substage_id, sub_sub_stage_desc AS sub_stage_desc,
        CONVERT(char(10), start_date, 105) AS start_date, CONVERT(char(10), PDC_date, 105) AS PDC_date
    FROM Project_sub_sub_stage
    WHERE User_id = @user_id AND substage_id = @substage_id
      AND (EMPid = @eid OR subsubstage_id IN (SELECT Sub_stage_id FROM task_employee_info WHERE emp_id = @eid))
      AND (status_delete = 0 OR status_delete IS NULL)
    ORDER BY subsubstage_id
END
GO
-- Uploaded tasks waiting for the director's approval.
CREATE PROCEDURE show_task_for_approve
    @User_id bigint
AS
BEGIN
    SELECT t.subsubstageid, t.subsubstagedesc, CONVERT(char(10), t.startdate, 105) AS startdate,
        CONVERT(char(10), t.pdcdate, 105) AS pdcdate, t.totaldays, t.dayshrs, t.empid, e.EName, p.PName
    FROM taskupload t
    LEFT JOIN EmployeeMaster e ON e.EID = t.empid
    LEFT JOIN Project_master p ON p.PrID = t.prid
    WHERE t.user_id = @User_id AND t.tasksendforapprove = 1
      AND (t.sendforapproval = 0 OR t.sendforapproval IS NULL)
    ORDER BY t.subsubstageid
END
GO
-- Unseen completion alerts below 100 percent.
CREATE PROCEDURE select_percentages_alert_list
    @user_id bigint
AS
BEGIN
    SELECT ap.Rowid, pm.PName, pms.Mainstage_name, pss.sub_stage_desc, ap.per_centages,
        CONVERT(char(10), pss.start_date, 105) AS start_date, CONVERT(char(10), pss.PDC_date, 105) AS PDC_date,
        e.EName
    FROM Alert_Percentages ap
    INNER JOIN Project_Sub_stages pss ON pss.substage_id = ap.sub_stage_id
    INNER JOIN ProjectMain_stages pms ON pms.Mainstage_ID = ap.Mainstage_id
    INNER JOIN Project_master pm ON pm.PrID = ap.Prid
    LEFT JOIN EmployeeMaster e ON e.EID = pss.EMPid
    WHERE ap.user_id = @user_id AND ap.view_status = 0 AND ap.per_centages < 100
    ORDER BY ap.Rowid
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: daily work and requests
------------------------------------------------------------------------------------------------
-- Called with 12, 14, 15 or 27 parameters: every one past the common eleven has a default.
CREATE PROCEDURE sp_insert_workprogress
    @progress_desc varchar(max),
    @progress_percentages decimal(18,2),
    @substage_id int,
    @add_date datetime,
    @Mainstage_ID int,
    @Prid int,
    @cid int,
    @empid int,
    @User_id int,
    @daily_expenses_cost bigint,
    @daily_expenses_description varchar(500),
    @daily_travel_cost bigint = 0,
    @daily_mtrl_cost bigint = 0,
    @otherExpenses bigint = NULL,
    @otherExpensesDesc varchar(500) = NULL,
    @daily_travel_description varchar(500) = NULL,
    @daily_mtrl_description varchar(500) = NULL,
    @subsubstage_id int = 0,
    @totalexpenses bigint = NULL,
    @start_time varchar(20) = NULL,
    @end_time varchar(20) = NULL,
    @Total_time varchar(20) = NULL,
    @remark varchar(max) = NULL,
    @back_date_reoprt bit = NULL,
    @back_reoprt_approve_status bit = NULL,
    @dateover_status int = NULL,
    @result bigint = NULL OUTPUT
AS
BEGIN
    INSERT INTO Work_progress (progress_desc, progress_percentages, substage_id, add_date, Mainstage_ID, Prid, cid,
        Empid, User_id, daily_expenses_cost, daily_expenses_description, daily_travel_cost, daily_mtrl_cost,
        otherExpenses, otherExpensesDesc, daily_travel_description, daily_mtrl_description, subsubstage_id,
        TotalExpenses, start_time, end_time, Total_time, remark, back_date_reoprt, back_reoprt_approve_status,
        dateover_status)
    VALUES (@progress_desc, @progress_percentages, @substage_id, @add_date, @Mainstage_ID, @Prid, @cid,
        @empid, @User_id, @daily_expenses_cost, @daily_expenses_description, @daily_travel_cost, @daily_mtrl_cost,
        @otherExpenses, @otherExpensesDesc, @daily_travel_description, @daily_mtrl_description, @subsubstage_id,
        @totalexpenses, @start_time, @end_time, @Total_time, @remark, @back_date_reoprt, @back_reoprt_approve_status,
        @dateover_status)
    SET @result = SCOPE_IDENTITY()
END
GO
-- The progress grid of a sub-stage; the "retrive" placeholders mirror sp_insert_workprogress.
CREATE PROCEDURE sp_select_progress
    @substage_id int,
    @progress_desc varchar(max) = NULL,
    @progress_percentages decimal(18,2) = NULL,
    @add_date varchar(50) = NULL,
    @S_DATE varchar(50) = NULL,
    @Prid int = 0,
    @work_progress_id int = 0,
    @User_id int,
    @daily_expenses_cost bigint = NULL,
    @daily_expenses_description varchar(500) = NULL,
    @result bigint = NULL OUTPUT
AS
BEGIN
    SELECT work_progress_id, progress_desc, progress_percentages, CONVERT(char(10), add_date, 105) AS add_date,
        daily_expenses_cost, daily_expenses_description, substage_id, subsubstage_id, Mainstage_ID, Prid
    FROM Work_progress
    WHERE substage_id = @substage_id AND User_id = @User_id AND (@Prid = 0 OR Prid = @Prid)
    ORDER BY work_progress_id DESC
END
GO
-- Progress of a sub-stage; with tasks it is the task average, as FillDetails computes it.
CREATE PROCEDURE select_sub_stage_work_percentages
    @user_id bigint,
    @substage_id bigint,
    @Mainstage_ID bigint
AS
BEGIN
    DECLARE @tasks int
    SET @tasks = (SELECT COUNT(subsubstage_id) FROM Project_sub_sub_stage WHERE substage_id = @substage_id)
    IF @tasks = 0
        SELECT CONVERT(int, SUM(progress_percentages)) AS total
        FROM Work_progress
        WHERE User_id = @user_id AND substage_id = @substage_id AND Mainstage_ID = @Mainstage_ID
    ELSE
        SELECT CONVERT(int, SUM(progress_percentages) / @tasks) AS total
        FROM Work_progress
        WHERE User_id = @user_id AND substage_id = @substage_id AND Mainstage_ID = @Mainstage_ID
END
GO
CREATE PROCEDURE select_sub_sub_sta_ge_work_percentages
    @user_id bigint,
    @substage_id bigint,
    @Mainstage_ID bigint,
    @subsubstage_id bigint
AS
BEGIN
    SELECT CONVERT(int, SUM(progress_percentages)) AS total
    FROM Work_progress
    WHERE User_id = @user_id AND substage_id = @substage_id AND Mainstage_ID = @Mainstage_ID
      AND subsubstage_id = @subsubstage_id
END
GO
-- Total of the day's reported hh:mm times of an employee (@add_date is dd/MM/yyyy).
CREATE PROCEDURE select_total_time_day_wise
    @empid bigint,
    @user_id bigint,
    @add_date varchar(20)
AS
BEGIN
    DECLARE @minutes int
    SET @minutes = (SELECT SUM(CONVERT(int, SUBSTRING(Total_time, 1, 2)) * 60 + CONVERT(int, SUBSTRING(Total_time, 4, 2)))
                    FROM Work_progress
                    WHERE Empid = @empid AND User_id = @user_id AND CONVERT(char(10), add_date, 103) = @add_date
                      AND Total_time IS NOT NULL)
    IF @minutes IS NULL
        SET @minutes = 0
    SELECT SUBSTRING(CONVERT(varchar(10), 100 + @minutes / 60), 2, 2) + ':'
         + SUBSTRING(CONVERT(varchar(10), 100 + @minutes % 60), 2, 2) AS total_time
END
GO
-- Back-dated reports waiting for approval.
CREATE PROCEDURE sp_select_back_date_report_approval
    @user_id bigint
AS
BEGIN
    SELECT w.work_progress_id, CONVERT(char(10), w.add_date, 105) AS add_date, w.progress_desc,
        w.progress_percentages, e.EName, p.PName
    FROM Work_progress w
    LEFT JOIN EmployeeMaster e ON e.EID = w.Empid
    LEFT JOIN Project_master p ON p.PrID = w.Prid
    WHERE w.User_id = @user_id AND w.back_reoprt_approve_status = 0
    ORDER BY w.add_date
END
GO
CREATE PROCEDURE insert_MOM_data
    @MomTitle varchar(500),
    @Brief_Discussion varchar(max),
    @Next_Action varchar(max),
    @Add_date datetime,
    @prid bigint,
    @sub_stage_id bigint,
    @main_stage_id bigint,
    @attachment varchar(500),
    @report_id bigint
AS
BEGIN
    INSERT INTO Mom_Details (MomTitle, Brief_Discussion, Next_Action, Add_date, prid, sub_stage_id, main_stage_id,
        attachment, report_id)
    VALUES (@MomTitle, @Brief_Discussion, @Next_Action, @Add_date, @prid, @sub_stage_id, @main_stage_id,
        @attachment, @report_id)
END
GO
-- Called with or without @request_date.
CREATE PROCEDURE sp_insert_request_for_date_app
    @exist_comp_date varchar(50),
    @proposed_comp_date varchar(50),
    @main_stage_id int,
    @sub_stage_id int,
    @manager_id int,
    @user_id int,
    @status bit,
    @sub_stage_emp_id int,
    @reason varchar(200),
    @request_date varchar(20) = NULL
AS
BEGIN
    IF @request_date IS NULL
        SET @request_date = CONVERT(char(10), GETDATE(), 105)
    INSERT INTO request_data_for_date (exist_comp_date, proposed_comp_date, main_stage_id, sub_stage_id, manager_id,
        user_id, status, sub_stage_emp_id, reason, request_date)
    VALUES (@exist_comp_date, @proposed_comp_date, @main_stage_id, @sub_stage_id, @manager_id,
        @user_id, @status, @sub_stage_emp_id, @reason, @request_date)
END
GO
CREATE PROCEDURE sp_insert_request_for_date_app_sub_sub_stage
    @exist_comp_date varchar(50),
    @proposed_comp_date varchar(50),
    @main_stage_id int,
    @sub_stage_id int,
    @manager_id int,
    @user_id int,
    @status bit,
    @sub_stage_emp_id int,
    @reason varchar(200),
    @request_date varchar(20) = NULL,
    @sub_sub_stage_emp_id int = NULL
AS
BEGIN
    IF @request_date IS NULL
        SET @request_date = CONVERT(char(10), GETDATE(), 105)
    INSERT INTO request_data_for_date_sub_sub_stage (exist_comp_date, proposed_comp_date, main_stage_id, sub_stage_id,
        manager_id, user_id, status, sub_stage_emp_id, reason, request_date, sub_sub_stage_emp_id)
    VALUES (@exist_comp_date, @proposed_comp_date, @main_stage_id, @sub_stage_id,
        @manager_id, @user_id, @status, @sub_stage_emp_id, @reason, @request_date, @sub_sub_stage_emp_id)
END
GO
-- Called with 7 or 4 parameters; without @user_id the sub-stage's tenant is used.
CREATE PROCEDURE sp_insert_request_percenntages
    @total_per int,
    @sub_stage_id int,
    @status bit,
    @reason_for_delay nvarchar(500),
    @user_id bigint = NULL,
    @request_date varchar(20) = NULL,
    @task_id bigint = NULL
AS
BEGIN
    IF @user_id IS NULL
        SET @user_id = (SELECT User_id FROM Project_Sub_stages WHERE substage_id = @sub_stage_id)
    IF @request_date IS NULL
        SET @request_date = CONVERT(char(10), GETDATE(), 105)
    INSERT INTO request_for_percentages_change (total_per, sub_stage_id, status, reason_for_delay, user_id,
        request_date, task_id)
    VALUES (@total_per, @sub_stage_id, @status, @reason_for_delay, @user_id, @request_date, @task_id)
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: leave, expenses and attendance
------------------------------------------------------------------------------------------------
CREATE PROCEDURE SpAvailLeaves
    @ECode varchar(50),
    @FromDate datetime,
    @Todate datetime,
    @Purpose varchar(500),
    @Approve varchar(20),
    @Hours int,
    @Type varchar(20),
    @user_id int,
    @am_pm varchar(10)
AS
BEGIN
    INSERT INTO AvailLeaves (ECode, FromDate, ToDate, fromdatevar, Todatevar, Dayscount, Purpose, Approve, Hours,
        [Type], am_pm, user_id)
    VALUES (@ECode, @FromDate, @Todate, CONVERT(char(10), @FromDate, 105), CONVERT(char(10), @Todate, 105),
        DATEDIFF(day, @FromDate, @Todate) + 1, @Purpose, @Approve, @Hours, @Type, @am_pm, @user_id)
END
GO
-- An approved leave of the employee covering the day.
CREATE PROCEDURE sp_select_leave_check
    @FromDate datetime,
    @user_id bigint,
    @emp_id int
AS
BEGIN
    SELECT [Type], FromDate AS fromdate, ToDate AS todate
    FROM AvailLeaves
    WHERE user_id = @user_id AND ECode = @emp_id AND Approve = 'Approve'
      AND FromDate <= @FromDate AND ISNULL(ToDate, FromDate) >= @FromDate
END
GO
-- Rows when the employee reported work on the day (present).
CREATE PROCEDURE sp_select_attandance
    @from_date datetime,
    @user_id int,
    @emp_id int
AS
BEGIN
    SELECT work_progress_id, add_date
    FROM Work_progress
    WHERE Empid = @emp_id AND User_id = @user_id
      AND CONVERT(char(10), add_date, 105) = CONVERT(char(10), @from_date, 105)
END
GO
CREATE PROCEDURE SpAssignAdvance
    @EmpID bigint,
    @AssignAdvance decimal(18,2),
    @AssignedDate datetime,
    @user_id int
AS
BEGIN
    INSERT INTO AssignAdvance (EmpID, AssignAdvance, AssignedDate, user_id)
    VALUES (@EmpID, @AssignAdvance, @AssignedDate, @user_id)
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: invoices and debtors
------------------------------------------------------------------------------------------------
CREATE PROCEDURE SpDebtorsMaster
    @Invoice_No varchar(100),
    @Invoice_date datetime,
    @Invoice_date_var varchar(50),
    @CrName varchar(200),
    @CrCity varchar(100),
    @Amount decimal(18,2),
    @Remarks varchar(500),
    @pono varchar(100),
    @emailid varchar(150),
    @person varchar(200),
    @cid int,
    @payment_terms varchar(50),
    @user_id int,
    @Remarkbyadmin varchar(max),
    @RegionStatus int,
    @pdf_url varchar(500),
    @EmpName varchar(500),
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO DebtorsMaster (Invoice_No, Invoice_date, invoice_date_var, CrName, CrCity, Amount, Remarks, pono,
        emailid, person, cid, payment_terms, user_id, Remarkbyadmin, RegionStatus, pdf_url, EmpName)
    VALUES (@Invoice_No, @Invoice_date, @Invoice_date_var, @CrName, @CrCity, @Amount, @Remarks, @pono,
        @emailid, @person, @cid, @payment_terms, @user_id, @Remarkbyadmin, @RegionStatus, @pdf_url, @EmpName)
    SET @result = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE Sp_Add_Multiple_Ecode_Debtors
    @InvoiceRowid int,
    @EID int,
    @ECode varchar(50),
    @User_id int,
    @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_ECode_Debtors1 (InvoiceRowid, EID, ECode, User_id, sendflag)
    VALUES (@InvoiceRowid, @EID, @ECode, @User_id, @sendflag)
END
GO
-- Dashboard counts of an employee: invoices newly assigned, and assigned invoices now due.
CREATE PROCEDURE select_data_invoice
    @user_id bigint,
    @EmpID bigint
AS
BEGIN
    DECLARE @addinvoice int
    DECLARE @duedate int
    SET @addinvoice = (SELECT COUNT(a.InvoiceRowid)
                       FROM Add_Multiple_ECode_Debtors1 a
                       INNER JOIN DebtorsMaster d ON d.Rowid = a.InvoiceRowid
                       WHERE a.EID = @EmpID AND a.sendflag = 1 AND d.user_id = @user_id AND d.DeleStatus IS NULL)
    SET @duedate = (SELECT COUNT(d.Rowid)
                    FROM DebtorsMaster d
                    INNER JOIN Add_Multiple_ECode_Debtors1 a ON d.Rowid = a.InvoiceRowid
                    WHERE a.EID = @EmpID AND d.user_id = @user_id AND d.DeleStatus IS NULL
                      AND d.payment_terms <= GETDATE())
    SELECT @addinvoice AS addinvoice, @duedate AS duedate
END
GO
CREATE PROCEDURE sp_bind_dropdown_enquiry_end_status
    @user_id int,
    @status_Value int
AS
BEGIN
    SELECT status_id, status_desc
    FROM Enquiry_end_status
    WHERE user_id = @user_id AND status_Value = @status_Value
    ORDER BY status_desc
END
GO
CREATE PROCEDURE sp_bind_dropdown_enquiry_end_status1
    @status_Value int
AS
BEGIN
    SELECT status_id, status_desc
    FROM Enquiry_end_status
    WHERE status_Value = @status_Value
    ORDER BY status_desc
END
GO
-- Closes an invoice with the chosen reason (as fillreport1 closes one inline).
CREATE PROCEDURE sp_update_Debtors_close_ref
    @user_id bigint,
    @db_id varchar(20),
    @db_no varchar(500)
AS
BEGIN
    UPDATE DebtorsMaster SET DeleStatus = 1, reason = @db_no WHERE Rowid = @db_id AND user_id = @user_id
END
GO
CREATE PROCEDURE sp_update_Debtors_close_ref1
    @db_id varchar(20),
    @db_no varchar(500)
AS
BEGIN
    UPDATE DebtorsMaster SET DeleStatus = 1, reason = @db_no WHERE Rowid = @db_id
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: service CRM
------------------------------------------------------------------------------------------------
CREATE PROCEDURE sp_select_customer_name_cid_city_list
    @user_id bigint
AS
BEGIN
    SELECT DISTINCT CrName + '-' + CrCity AS CrName, CID, keycust
    FROM CustomerMaster
    WHERE user_id = @user_id AND CrName NOT LIKE 'Leave' AND CrName NOT LIKE 'Holiday'
    ORDER BY CrName
END
GO
CREATE PROCEDURE select_Assigned_EID_complaint
    @user_id bigint,
    @rowid bigint
AS
BEGIN
    SELECT DISTINCT ac.EID
    FROM Assigncomplaint ac
    INNER JOIN complaintform cf ON cf.comid = ac.comid
    WHERE ac.comid = @rowid AND cf.user_id = @user_id
END
GO
CREATE PROCEDURE select_Assigned_emails_complaint
    @user_id bigint,
    @rowid bigint
AS
BEGIN
    SELECT DISTINCT e.EEmail
    FROM Assigncomplaint ac
    INNER JOIN EmployeeMaster e ON e.EID = ac.EID
    WHERE ac.comid = @rowid AND e.User_id = @user_id
END
GO
-- Visit report; every input arrives as text (the register date, upload path and complaint id are not sent
-- when the page has none).
CREATE PROCEDURE Sp_fillreport_add
    @complaintnm varchar(500), @customernm varchar(200), @state varchar(100), @area varchar(200),
    @registerdate varchar(50) = NULL, @attenddate varchar(50), @pname varchar(200), @sitecondition varchar(max),
    @solution varchar(max), @collectletter varchar(50), @status varchar(50), @EID varchar(20), @days varchar(20),
    @address varchar(500), @modelnm varchar(200), @uploadpath varchar(500) = NULL, @user_id varchar(20),
    @warranty varchar(50), @invoice varchar(100), @charges varchar(50), @quantity varchar(50),
    @enq_quot_id varchar(50) = NULL, @CID varchar(50), @vendorcode varchar(100), @designation varchar(200),
    @department varchar(200), @timein varchar(20), @timeout varchar(20), @industrytype varchar(200),
    @remark varchar(max), @visittype varchar(50),
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO fillcompalintreport (complaintnm, customernm, state, area, registerdate, attenddate, pname,
        sitecondition, solution, collectletter, status, EID, days, address, modelnm, uploadpath, user_id, warranty,
        invoice, charges, quantity, enq_quot_id, CID, vendorcode, designation, department, timein, timeout,
        industrytype, remark, visittype)
    VALUES (@complaintnm, @customernm, @state, @area, @registerdate, @attenddate, @pname,
        @sitecondition, @solution, @collectletter, @status, @EID, @days, @address, @modelnm, @uploadpath, @user_id,
        @warranty, @invoice, @charges, @quantity, @enq_quot_id, @CID, @vendorcode, @designation, @department,
        @timein, @timeout, @industrytype, @remark, @visittype)
    SET @result = SCOPE_IDENTITY()
END
GO
-- As Sp_fillreport_add, plus the invoice and the next commissioning date (not always sent).
CREATE PROCEDURE Sp_fillreport_add_service
    @complaintnm varchar(500), @customernm varchar(200), @state varchar(100), @area varchar(200),
    @registerdate varchar(50) = NULL, @attenddate varchar(50), @pname varchar(200), @sitecondition varchar(max),
    @solution varchar(max), @collectletter varchar(50), @status varchar(50), @EID varchar(20), @days varchar(20),
    @address varchar(500), @modelnm varchar(200), @uploadpath varchar(500) = NULL, @user_id varchar(20),
    @warranty varchar(50), @invoice varchar(100), @charges varchar(50), @quantity varchar(50),
    @enq_quot_id varchar(50) = NULL, @CID varchar(50), @vendorcode varchar(100), @designation varchar(200),
    @department varchar(200), @timein varchar(20), @timeout varchar(20), @industrytype varchar(200),
    @remark varchar(max), @visittype varchar(50),
    @invoiceno bigint,
    @nextdate datetime = NULL,
    @result bigint OUTPUT
AS
BEGIN
    INSERT INTO fillcompalintreport (complaintnm, customernm, state, area, registerdate, attenddate, pname,
        sitecondition, solution, collectletter, status, EID, days, address, modelnm, uploadpath, user_id, warranty,
        invoice, charges, quantity, enq_quot_id, CID, vendorcode, designation, department, timein, timeout,
        industrytype, remark, visittype, invoicerowid, Nextdate)
    VALUES (@complaintnm, @customernm, @state, @area, @registerdate, @attenddate, @pname,
        @sitecondition, @solution, @collectletter, @status, @EID, @days, @address, @modelnm, @uploadpath, @user_id,
        @warranty, @invoice, @charges, @quantity, @enq_quot_id, @CID, @vendorcode, @designation, @department,
        @timein, @timeout, @industrytype, @remark, @visittype, @invoiceno, @nextdate)
    SET @result = SCOPE_IDENTITY()
END
GO

------------------------------------------------------------------------------------------------
-- Procedures: notifications (add one row per employee; clear marks the added rows as seen)
------------------------------------------------------------------------------------------------
CREATE PROCEDURE SpAddnotification_fillreport
    @Rowid int, @userid int, @Status int, @EID int, @Ecode varchar(50), @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_notificaions_fillreport (Rowid, EID, user_id, Status, Ecode, sendflag)
    VALUES (@Rowid, @EID, @userid, @Status, @Ecode, @sendflag)
END
GO
CREATE PROCEDURE SpAddnotification_amcreport
    @Rowid int, @userid int, @Status int, @EID int, @Ecode varchar(50), @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_notificaions_amcreport (Rowid, EID, user_id, Status, Ecode, sendflag)
    VALUES (@Rowid, @EID, @userid, @Status, @Ecode, @sendflag)
END
GO
CREATE PROCEDURE SpAddnotification_Commissionreport
    @Rowid int, @userid int, @Status int, @EID int, @Ecode varchar(50), @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_notificaions_Commissionreport (Rowid, EID, user_id, Status, Ecode, sendflag)
    VALUES (@Rowid, @EID, @userid, @Status, @Ecode, @sendflag)
END
GO
CREATE PROCEDURE SpAddnotification_Freeservicereport
    @Rowid int, @userid int, @Status int, @EID int, @Ecode varchar(50), @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_notificaions_Freeservicereport (Rowid, EID, user_id, Status, Ecode, sendflag)
    VALUES (@Rowid, @EID, @userid, @Status, @Ecode, @sendflag)
END
GO
CREATE PROCEDURE SpAddnotification_complaint
    @Rowid int, @userid int, @Status int, @EID int, @Ecode varchar(50), @sendflag int
AS
BEGIN
    INSERT INTO Add_Multiple_notificaions_complaint (Rowid, EID, user_id, Status, Ecode, sendflag)
    VALUES (@Rowid, @EID, @userid, @Status, @Ecode, @sendflag)
END
GO
CREATE PROCEDURE SpUpdatenotification_fillreport
    @userid int, @EID int
AS
BEGIN
    UPDATE Add_Multiple_notificaions_fillreport SET sendflag = 0 WHERE user_id = @userid AND EID = @EID AND sendflag = 1
END
GO
CREATE PROCEDURE SpUpdatenotification_amcreport
    @userid int, @EID int
AS
BEGIN
    UPDATE Add_Multiple_notificaions_amcreport SET sendflag = 0 WHERE user_id = @userid AND EID = @EID AND sendflag = 1
END
GO
CREATE PROCEDURE SpUpdatenotification_Commissionreport_a
    @userid int, @EID int
AS
BEGIN
    UPDATE Add_Multiple_notificaions_Commissionreport SET sendflag = 0
    WHERE user_id = @userid AND EID = @EID AND sendflag = 1
END
GO
CREATE PROCEDURE SpUpdatenotification_Servicereport_a
    @userid int, @EID int
AS
BEGIN
    UPDATE Add_Multiple_notificaions_Freeservicereport SET sendflag = 0
    WHERE user_id = @userid AND EID = @EID AND sendflag = 1
END
GO
