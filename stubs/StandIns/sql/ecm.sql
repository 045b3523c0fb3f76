-- Stand-in schema: the ECM's own org tables (database edoc2v5), in the plainest form the docking reads and the ECM stand-in writes.
CREATE TABLE IF NOT EXISTS org_user (
    user_identityID      INT AUTO_INCREMENT PRIMARY KEY,
    user_id              VARCHAR(64) NOT NULL UNIQUE,
    user_account         VARCHAR(128) NOT NULL,
    user_code            VARCHAR(128),
    user_name            VARCHAR(128),
    user_email           VARCHAR(128),
    user_mobile          VARCHAR(64),
    user_telephone       VARCHAR(64),
    user_fax             VARCHAR(64),
    user_remark          VARCHAR(512),
    user_third_part_id   VARCHAR(128),
    user_maindid         VARCHAR(64),
    user_mainpid         VARCHAR(64),
    user_gender          INT NOT NULL DEFAULT 0,
    user_origin          INT NOT NULL DEFAULT 0,
    user_sort            INT NOT NULL DEFAULT 0,
    sec_level            INT NOT NULL DEFAULT 0,
    user_signed          INT NOT NULL DEFAULT 0,
    user_max_folder_szie INT NOT NULL DEFAULT 0,
    user_birthday        DATETIME NULL,
    user_status          INT NOT NULL DEFAULT 0,
    KEY ix_user_account (user_account)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_department (
    identity_id        INT AUTO_INCREMENT PRIMARY KEY,
    id                 VARCHAR(64) NOT NULL UNIQUE,
    code               VARCHAR(128),
    name               VARCHAR(128),
    parent_id          VARCHAR(64),
    remark             VARCHAR(512),
    third_part_id      VARCHAR(128),
    master_position_id VARCHAR(64),
    department_ticket  VARCHAR(128),
    sort               INT NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_position (
    identity_id     INT AUTO_INCREMENT PRIMARY KEY,
    id              VARCHAR(64) NOT NULL UNIQUE,
    code            VARCHAR(128),
    name            VARCHAR(128),
    parent_id       VARCHAR(64),
    dept_id         VARCHAR(64),
    remark          VARCHAR(512),
    third_part_id   VARCHAR(128),
    position_ticket VARCHAR(128),
    sort            INT NOT NULL DEFAULT 0,
    position_type   INT NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_userposition (
    user_id     VARCHAR(64) NOT NULL,
    position_id VARCHAR(64) NOT NULL,
    main        TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (user_id, position_id)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_group (
    identity_id INT AUTO_INCREMENT PRIMARY KEY,
    id          VARCHAR(64) NOT NULL UNIQUE,
    code        VARCHAR(128),
    name        VARCHAR(128),
    remark      VARCHAR(512),
    sort        INT NOT NULL DEFAULT 0
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_groupmember (
    group_id  VARCHAR(64) NOT NULL,
    member_id VARCHAR(64) NOT NULL,
    PRIMARY KEY (group_id, member_id)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS dms_securitylevel (
    security_level_id     INT AUTO_INCREMENT PRIMARY KEY,
    security_level_name   VARCHAR(64),
    security_level_degree INT NOT NULL,
    security_level_type   INT NOT NULL DEFAULT 1
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_syncconfig (
    config_id        INT AUTO_INCREMENT PRIMARY KEY,
    config_isstart   INT NOT NULL DEFAULT 0,
    config_synctype  INT NOT NULL DEFAULT 0,
    config_title     VARCHAR(128) NOT NULL,
    config_type      INT NOT NULL DEFAULT 0,
    config_valuejson LONGTEXT,
    versions         VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_appinteg (
    identity_id INT AUTO_INCREMENT PRIMARY KEY,
    account     VARCHAR(128) NOT NULL,
    name        VARCHAR(128),
    title       VARCHAR(256),
    token       VARCHAR(128) NOT NULL UNIQUE
) DEFAULT CHARSET = utf8mb4;

-- the ECM's org-sync intermediate tables, filled by the docking and consumed by the ECM once org_syncconfig.config_isstart = 1
CREATE TABLE IF NOT EXISTS org_syncdepartment (
    id               INT AUTO_INCREMENT PRIMARY KEY,
    dept_code        VARCHAR(128),
    dept_name        VARCHAR(128),
    dept_parent_code VARCHAR(128),
    sync_type        INT,
    versions         VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_syncposition (
    id                   INT AUTO_INCREMENT PRIMARY KEY,
    position_code        VARCHAR(128),
    position_name        VARCHAR(128),
    position_parent_code VARCHAR(128),
    position_remark      VARCHAR(512),
    type                 INT,
    versions             VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_syncusergroup (
    id              INT AUTO_INCREMENT PRIMARY KEY,
    group_groupid   VARCHAR(128),
    group_groupname VARCHAR(128),
    type            INT,
    versions        VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_syncuser (
    id            INT AUTO_INCREMENT PRIMARY KEY,
    user_account  VARCHAR(128),
    user_code     VARCHAR(128),
    user_deptcode VARCHAR(128),
    user_email    VARCHAR(128),
    user_gender   VARCHAR(8),
    user_groups   VARCHAR(1024),
    user_mobile   VARCHAR(64),
    user_name     VARCHAR(128),
    user_remark   VARCHAR(512),
    user_telphone VARCHAR(64),
    user_status   VARCHAR(8),
    type          INT,
    versions      VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS org_syncuserposition (
    id             INT AUTO_INCREMENT PRIMARY KEY,
    up_upid        VARCHAR(64),
    up_userid      VARCHAR(128),
    up_positionid  VARCHAR(128),
    up_ismain      VARCHAR(8),
    type           INT,
    versions       VARCHAR(64)
) DEFAULT CHARSET = utf8mb4;

-- the ECM's documents: files, their versions (content included), metadata, permissions, watermarks, shares and borrows
CREATE TABLE IF NOT EXISTS dms_file (
    file_id             INT NOT NULL PRIMARY KEY,
    file_name           VARCHAR(256) NOT NULL,
    file_path           VARCHAR(512),
    parent_folder_id    INT NOT NULL DEFAULT 0,
    creator_id          INT NOT NULL,
    current_operator_id INT NOT NULL DEFAULT 0,
    cur_ver_id          INT,
    security_level_id   INT NOT NULL DEFAULT 0,
    create_time         DATETIME NOT NULL,
    modify_time         DATETIME NOT NULL
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS dms_fileversion (
    ver_id             INT NOT NULL PRIMARY KEY,
    file_id            INT NOT NULL,
    ver_num_str        VARCHAR(16) NOT NULL,
    content            LONGBLOB,
    create_operator_id INT NOT NULL,
    create_time        DATETIME NOT NULL,
    remark             VARCHAR(512)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS dms_metadata (
    file_id    INT NOT NULL,
    attr_id    VARCHAR(128) NOT NULL,
    attr_value VARCHAR(512),
    PRIMARY KEY (file_id, attr_id)
) DEFAULT CHARSET = utf8mb4;

-- perm: file permission bits; ver_perm: 0 view, otherwise manage versions; permtype 10 = borrowed until end_date
CREATE TABLE IF NOT EXISTS dms_permission (
    id               INT AUTO_INCREMENT PRIMARY KEY,
    file_id          INT NOT NULL,
    user_identity_id INT NOT NULL,
    perm             INT NOT NULL DEFAULT 0,
    ver_perm         INT NOT NULL DEFAULT 0,
    permtype         INT NOT NULL DEFAULT 0,
    permcate_id      VARCHAR(64),
    start_date       VARCHAR(32),
    end_date         VARCHAR(32)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS dms_watermark (
    watermark_id INT NOT NULL PRIMARY KEY,
    folder_id    INT NOT NULL,
    cfg          TEXT
) DEFAULT CHARSET = utf8mb4;

-- kind: share (DocShare/Create), saveshare (DocShare/SaveShare) or borrow (DocBorrow/Create); request is what was asked
CREATE TABLE IF NOT EXISTS dms_share (
    id          INT AUTO_INCREMENT PRIMARY KEY,
    kind        VARCHAR(16) NOT NULL,
    account     VARCHAR(128) NOT NULL,
    request     TEXT,
    create_time DATETIME NOT NULL
) DEFAULT CHARSET = utf8mb4;
