#!/usr/bin/env bash
# Makes this machine ready for the docking and its tests: MariaDB installed, started and loaded
# (database edoc2v5, user docking/docking, the docking's schema and the stand-in schemas). Idempotent.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi

if ! mysqladmin ping --silent >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    (mysqld_safe --bind-address=127.0.0.1 --port=3306 >/dev/null 2>&1 &)
    for _ in $(seq 60); do
        mysqladmin ping --silent >/dev/null 2>&1 && break
        sleep 1
    done
fi

mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS edoc2v5 DEFAULT CHARSET utf8mb4;
CREATE USER IF NOT EXISTS 'docking'@'localhost' IDENTIFIED BY 'docking';
CREATE USER IF NOT EXISTS 'docking'@'127.0.0.1' IDENTIFIED BY 'docking';
GRANT ALL ON edoc2v5.* TO 'docking'@'localhost';
GRANT ALL ON edoc2v5.* TO 'docking'@'127.0.0.1';
SQL

# the ECM answers at http://nginx (the stand-ins listen on 127.0.0.1)
grep -q '^127.0.0.1 nginx$' /etc/hosts || echo '127.0.0.1 nginx' >> /etc/hosts

for script in 008_TelteBexData/src/TelteBex.Data/Scripts/docking.sql stubs/StandIns/sql/*.sql; do
    mysql -uroot edoc2v5 < "$script"
done
echo "setup: MariaDB ready on 127.0.0.1:3306, database edoc2v5; nginx mapped to 127.0.0.1"
