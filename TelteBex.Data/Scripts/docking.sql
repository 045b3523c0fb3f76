-- The docking's own tables (database edoc2v5).
CREATE TABLE IF NOT EXISTS docking_appsetting (
    config_key  VARCHAR(128) NOT NULL PRIMARY KEY,
    config_json LONGTEXT NOT NULL,
    update_time DATETIME NOT NULL
) DEFAULT CHARSET = utf8mb4;

CREATE TABLE IF NOT EXISTS docking_wechatassociated (
    id          INT AUTO_INCREMENT PRIMARY KEY,
    account     VARCHAR(128) NOT NULL,
    we_chat_name VARCHAR(128) NOT NULL,
    type        INT NOT NULL,
    KEY ix_account (account, type),
    KEY ix_name (we_chat_name, type)
) DEFAULT CHARSET = utf8mb4;
