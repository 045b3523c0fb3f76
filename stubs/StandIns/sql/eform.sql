-- Stand-in schema: the eform (process) product's tables and procedures that the docking reads (database edoc2v5), plainest form.
CREATE TABLE IF NOT EXISTS eform_incident (
    Incident_ID           VARCHAR(64) NOT NULL PRIMARY KEY,
    Process_ID            VARCHAR(64),
    Process_Key           VARCHAR(128),
    Process_Name          VARCHAR(256),
    Process_FormKey       VARCHAR(128),
    Form_Id               VARCHAR(64),
    Incident_Starter      VARCHAR(64),
    Incident_StarterName  VARCHAR(128),
    Incident_State        VARCHAR(32),
    Incident_StartTime    DATETIME,
    Incident_CompleteTime DATETIME NULL,
    Incident_Summary      VARCHAR(512),
    PROCDEF_ID_           VARCHAR(128),
    BUSINESS_KEY_         VARCHAR(128)
) DEFAULT CHARSET = utf8mb4;

-- Task_State: todo (to do) or done
CREATE TABLE IF NOT EXISTS eform_task (
    Task_Id           VARCHAR(64) NOT NULL PRIMARY KEY,
    Incident_ID       VARCHAR(64) NOT NULL,
    Step_Name         VARCHAR(128),
    Task_UserId       VARCHAR(64) NOT NULL,
    Task_State        VARCHAR(32) NOT NULL,
    Task_CreateTime   DATETIME NOT NULL,
    Task_CompleteTime DATETIME NULL,
    Task_Comment      VARCHAR(512)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS sys_userlist (
    ID           VARCHAR(64) NOT NULL PRIMARY KEY,
    user_name    VARCHAR(128),
    dept_name    VARCHAR(128),
    user_email   VARCHAR(128),
    user_account VARCHAR(128)
) DEFAULT CHARSET = utf8mb4;

-- borrowstate: 2 borrowed, 3 overdue
CREATE TABLE IF NOT EXISTS eform_oa_ecm_document_borrow_record (
    Id              VARCHAR(64) NOT NULL PRIMARY KEY,
    createTime      DATETIME,
    modifiedTime    DATETIME,
    createId        VARCHAR(64),
    updateId        VARCHAR(64),
    incidentId      VARCHAR(64),
    processId       VARCHAR(64),
    borrowfileid    VARCHAR(64),
    borrowfilename  VARCHAR(256),
    borrowstartdate DATETIME,
    borrowenddate   DATETIME,
    borrowstate     VARCHAR(8),
    borrowuser      VARCHAR(64),
    remark          VARCHAR(512)
) DEFAULT CHARSET = utf8mb4;

DELIMITER //

-- A user's tasks in one state, filtered by process name and starter (LIKE), StartTime 'from$to' or 'from' on the task's
-- creation; page pageIndex (from 1) of pageSize rows, the number of all matching rows in totalRecord.
DROP PROCEDURE IF EXISTS Proc_MyTasks //
CREATE PROCEDURE Proc_MyTasks(IN state VARCHAR(32), IN userId VARCHAR(64), IN processDefinitionName VARCHAR(256), IN starter VARCHAR(128),
    IN StartTime VARCHAR(64), OUT totalRecord INT, IN pageIndex INT, IN pageSize INT)
BEGIN
    DECLARE fromTime VARCHAR(32) DEFAULT NULLIF(SUBSTRING_INDEX(IFNULL(StartTime, ''), '$', 1), '');
    DECLARE toTime VARCHAR(32) DEFAULT IF(LOCATE('$', IFNULL(StartTime, '')) > 0, NULLIF(SUBSTRING_INDEX(StartTime, '$', -1), ''), NULL);
    DECLARE skipRows INT DEFAULT (GREATEST(pageIndex, 1) - 1) * pageSize;
    SELECT COUNT(*) INTO totalRecord FROM eform_task t JOIN eform_incident i ON i.Incident_ID = t.Incident_ID
    WHERE t.Task_UserId = userId AND t.Task_State = state
      AND (IFNULL(processDefinitionName, '') = '' OR i.Process_Name LIKE CONCAT('%', processDefinitionName, '%'))
      AND (IFNULL(starter, '') = '' OR i.Incident_StarterName LIKE CONCAT('%', starter, '%'))
      AND (fromTime IS NULL OR t.Task_CreateTime >= fromTime) AND (toTime IS NULL OR t.Task_CreateTime < DATE_ADD(toTime, INTERVAL 1 DAY));
    SELECT ROW_NUMBER() OVER (ORDER BY t.Task_CreateTime DESC, t.Task_Id) AS Num, i.Form_Id, t.Task_State, i.Incident_ID, i.Process_Name,
           t.Step_Name, i.Incident_StarterName, t.Task_CreateTime, t.Task_CompleteTime, t.Task_Comment, i.Incident_Summary, i.Process_ID,
           t.Task_Id, i.Process_FormKey, i.PROCDEF_ID_, i.BUSINESS_KEY_
    FROM eform_task t JOIN eform_incident i ON i.Incident_ID = t.Incident_ID
    WHERE t.Task_UserId = userId AND t.Task_State = state
      AND (IFNULL(processDefinitionName, '') = '' OR i.Process_Name LIKE CONCAT('%', processDefinitionName, '%'))
      AND (IFNULL(starter, '') = '' OR i.Incident_StarterName LIKE CONCAT('%', starter, '%'))
      AND (fromTime IS NULL OR t.Task_CreateTime >= fromTime) AND (toTime IS NULL OR t.Task_CreateTime < DATE_ADD(toTime, INTERVAL 1 DAY))
    ORDER BY t.Task_CreateTime DESC, t.Task_Id
    LIMIT skipRows, pageSize;
END //

DROP PROCEDURE IF EXISTS Proc_MyInbox //
CREATE PROCEDURE Proc_MyInbox(IN userId VARCHAR(64), IN processDefinitionKey VARCHAR(128), IN processDefinitionName VARCHAR(256), IN starter VARCHAR(128),
    IN processCategory VARCHAR(128), IN processInstanceId VARCHAR(64), IN summary VARCHAR(512), IN StartTime VARCHAR(64), OUT totalRecord INT,
    IN pageIndex INT, IN pageSize INT)
BEGIN
    CALL Proc_MyTasks('todo', userId, processDefinitionName, starter, StartTime, totalRecord, pageIndex, pageSize);
END //

DROP PROCEDURE IF EXISTS Proc_MyComplete //
CREATE PROCEDURE Proc_MyComplete(IN userId VARCHAR(64), IN processDefinitionKey VARCHAR(128), IN processDefinitionName VARCHAR(256), IN starter VARCHAR(128),
    IN processCategory VARCHAR(128), IN processInstanceId VARCHAR(64), IN summary VARCHAR(512), IN StartTime VARCHAR(64), OUT totalRecord INT,
    IN pageIndex INT, IN pageSize INT)
BEGIN
    CALL Proc_MyTasks('done', userId, processDefinitionName, starter, StartTime, totalRecord, pageIndex, pageSize);
END //

-- The processes a user started, filtered by starter name (LIKE) and StartTime 'from$to' on the start; paged as above.
DROP PROCEDURE IF EXISTS Proc_MyInitiator //
CREATE PROCEDURE Proc_MyInitiator(IN userId VARCHAR(64), IN processDefinitionKey VARCHAR(128), IN processDefinitionName VARCHAR(256), IN starter VARCHAR(128),
    IN processCategory VARCHAR(128), IN processInstanceId VARCHAR(64), IN summary VARCHAR(512), IN StartTime VARCHAR(64), OUT totalRecord INT,
    IN pageIndex INT, IN pageSize INT)
BEGIN
    DECLARE fromTime VARCHAR(32) DEFAULT NULLIF(SUBSTRING_INDEX(IFNULL(StartTime, ''), '$', 1), '');
    DECLARE toTime VARCHAR(32) DEFAULT IF(LOCATE('$', IFNULL(StartTime, '')) > 0, NULLIF(SUBSTRING_INDEX(StartTime, '$', -1), ''), NULL);
    DECLARE skipRows INT DEFAULT (GREATEST(pageIndex, 1) - 1) * pageSize;
    SELECT COUNT(*) INTO totalRecord FROM eform_incident i
    WHERE i.Incident_Starter = userId AND (IFNULL(starter, '') = '' OR i.Incident_StarterName LIKE CONCAT('%', starter, '%'))
      AND (fromTime IS NULL OR i.Incident_StartTime >= fromTime) AND (toTime IS NULL OR i.Incident_StartTime < DATE_ADD(toTime, INTERVAL 1 DAY));
    SELECT ROW_NUMBER() OVER (ORDER BY i.Incident_StartTime DESC, i.Incident_ID) AS Num, i.Form_Id, i.Incident_State, i.Incident_ID,
           i.Process_Name, i.Incident_Starter, i.Incident_StartTime, i.Incident_CompleteTime, i.Incident_Summary, i.Process_FormKey, i.Process_ID, i.Process_Key
    FROM eform_incident i
    WHERE i.Incident_Starter = userId AND (IFNULL(starter, '') = '' OR i.Incident_StarterName LIKE CONCAT('%', starter, '%'))
      AND (fromTime IS NULL OR i.Incident_StartTime >= fromTime) AND (toTime IS NULL OR i.Incident_StartTime < DATE_ADD(toTime, INTERVAL 1 DAY))
    ORDER BY i.Incident_StartTime DESC, i.Incident_ID
    LIMIT skipRows, pageSize;
END //

DELIMITER ;

-- the eform team tables the docking writes and reads
CREATE TABLE IF NOT EXISTS eform_zc_ecm_team_main (
    Id           VARCHAR(64) NOT NULL PRIMARY KEY,
    createTime   DATETIME,
    modifiedTime DATETIME,
    createId     VARCHAR(64),
    updateId     VARCHAR(64),
    teamsecret   VARCHAR(16),
    teamsize     VARCHAR(16),
    teamremark   VARCHAR(512),
    teammember   VARCHAR(512),
    teamexplain  VARCHAR(512),
    teamname     VARCHAR(256),
    teamid       VARCHAR(64),
    ecmteamid    VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS eform_zc_ecm_teammember (
    Id               VARCHAR(64) NOT NULL PRIMARY KEY,
    createTime       DATETIME,
    modifiedTime     DATETIME,
    createId         VARCHAR(64),
    updateId         VARCHAR(64),
    incidentId       VARCHAR(64),
    teamid           VARCHAR(64),
    batchno          VARCHAR(64),
    selectuser       TEXT,
    useraccount      VARCHAR(128),
    userdept         VARCHAR(128),
    userdeptid       VARCHAR(64),
    userrole         VARCHAR(64),
    userrolestr      VARCHAR(128),
    usertype         VARCHAR(64),
    userstatus       VARCHAR(16),
    userstatusstr    VARCHAR(128),
    docutmentpower   VARCHAR(64),
    documentpowerstr VARCHAR(128),
    istakeeffect     VARCHAR(8),
    userstr          VARCHAR(128),
    userid           VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;
