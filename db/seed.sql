-- Project_Monitor first-login data: one company (tenant user_id 2), a Director and an employee
-- who can sign in, and the few lookup rows that the pages read but no page of the site writes.
-- Loaded into a new database after schema.sql, so the identity columns start at 1.

-- The company; its user_id (2) is the tenant id that EmployeeMaster.User_id and every user_id
-- column refer to.
-- User_Name/password follow the Director's login (ChangePwd keeps them in step).
SET IDENTITY_INSERT tb_admin_user ON
INSERT INTO tb_admin_user (user_id, User_Name, password, Company_name, Company_email_id, company_address, company_mobile,
    companyweb_site, no_emp, your_name, your_postion, city, country, reg_date)
VALUES (2, 'director', 'director123', 'Demo Company', 'director@example.com', '1 Demo Street', '0000000000',
    'www.example.com', 2, 'Demo Director', 'Director', 'Demo City', 'India', '2020-01-01')
SET IDENTITY_INSERT tb_admin_user OFF
GO

-- EID 1: the Director (service-module admin, Type 'A'); EID 2: an employee.
INSERT INTO EmployeeMaster (User_id, EName, ECode, EUname, EPwd, Designation, desig_id, EDesignation, EEmail,
    EEmailid, [Type], working_status)
VALUES (2, 'Demo Director', 'E001', 'director', 'director123', 'Director', 1, 'Director', 'director@example.com',
    'director@example.com', 'A', 1)
GO
INSERT INTO EmployeeMaster (User_id, EName, ECode, EUname, EPwd, Designation, desig_id, EDesignation, EEmail,
    EEmailid, working_status)
VALUES (2, 'Demo Employee', 'E002', 'employee', 'employee123', 'Project Manager', 2, 'Project Manager',
    'employee@example.com', 'employee@example.com', 1)
GO

-- The login keeps the Director's EID in Session["RowId"], which the service pages look up here.
INSERT INTO AdminSignin (Rowid, Username, Password, user_id)
SELECT EID, EUname, EPwd, User_id FROM EmployeeMaster WHERE EUname = 'director'
GO

-- Lookups read by the pages and written by none of them.
-- Designations offered when grades are assigned (Admin/EventMater).
INSERT INTO Designation_info (Designation_name) VALUES ('Director')
GO
INSERT INTO Designation_info (Designation_name) VALUES ('Project Manager')
GO
-- Weekly off day of the company (planning dates and attendance).
INSERT INTO tb_holiday_setting ([day], week_no, user_id) VALUES ('Sunday', 'All Week', 2)
GO
