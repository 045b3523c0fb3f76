-- Stand-in schema: the Fanwei (Weaver e-cology) HR tables that FanweiDataBaseOrgSyncServices reads (database ecology), plainest form.
CREATE TABLE IF NOT EXISTS HrmSubCompany (
    id             INT NOT NULL PRIMARY KEY,
    subcompanyname VARCHAR(128),
    supsubcomid    INT NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS HrmDepartment (
    id             INT NOT NULL PRIMARY KEY,
    departmentname VARCHAR(128),
    supdepid       INT NULL,
    subcompanyid1  INT NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS HrmJobCall (
    id          INT NOT NULL PRIMARY KEY,
    name        VARCHAR(128),
    description VARCHAR(512)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS HrmResource (
    id           INT NOT NULL PRIMARY KEY,
    loginid      VARCHAR(128),
    lastname     VARCHAR(128),
    mobile       VARCHAR(64),
    telephone    VARCHAR(64),
    email        VARCHAR(128),
    sex          VARCHAR(8),
    status       INT NOT NULL DEFAULT 1,
    departmentid INT NOT NULL,
    jobcall      INT NULL
) DEFAULT CHARSET = utf8mb4;
