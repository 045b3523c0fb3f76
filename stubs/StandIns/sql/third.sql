-- Stand-in schema: the third-party org database that DataBaseOrgSyncServices reads (t_km_*), plainest form.
CREATE TABLE IF NOT EXISTS t_km_organ_info (
    organ_code        VARCHAR(128) NOT NULL PRIMARY KEY,
    organ_name        VARCHAR(128),
    organ_parent_code VARCHAR(128)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS t_km_post_info (
    post_code       VARCHAR(128) NOT NULL PRIMARY KEY,
    post_name       VARCHAR(128),
    post_organ_code VARCHAR(128),
    post_isEnable   INT NOT NULL DEFAULT 1
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS t_km_user_role (
    role_code VARCHAR(128) NOT NULL PRIMARY KEY,
    role_name VARCHAR(128)
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS t_km_user_info (
    user_code       VARCHAR(128) NOT NULL PRIMARY KEY,
    user_account    VARCHAR(128),
    user_name       VARCHAR(128),
    user_third_id   VARCHAR(128),
    user_email      VARCHAR(128),
    user_mobile     VARCHAR(64),
    user_gender     VARCHAR(8),
    user_is_partjob VARCHAR(8),
    user_status     VARCHAR(8),
    user_organ_code VARCHAR(128),
    user_role       VARCHAR(512)
) DEFAULT CHARSET = utf8mb4;

-- the third-party users that created ECM data (CustomThirdService createteam)
CREATE TABLE IF NOT EXISTS third_users_ref (
    id        INT AUTO_INCREMENT PRIMARY KEY,
    third_uid VARCHAR(128),
    dataid    VARCHAR(64),
    username  VARCHAR(128)
) DEFAULT CHARSET = utf8mb4;
