#!/usr/bin/env bash
# Makes this machine ready for the docking and its tests: MariaDB installed, started and loaded
# (databases edoc2v5 and ecology, user docking/docking, the docking's schema and the stand-in schemas),
# host names of the outside servers mapped to this machine, a local TLS certificate trusted. Idempotent.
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
CREATE DATABASE IF NOT EXISTS ecology DEFAULT CHARSET utf8mb4;
CREATE USER IF NOT EXISTS 'docking'@'localhost' IDENTIFIED BY 'docking';
CREATE USER IF NOT EXISTS 'docking'@'127.0.0.1' IDENTIFIED BY 'docking';
GRANT ALL ON edoc2v5.* TO 'docking'@'localhost';
GRANT ALL ON edoc2v5.* TO 'docking'@'127.0.0.1';
GRANT ALL ON ecology.* TO 'docking'@'localhost';
GRANT ALL ON ecology.* TO 'docking'@'127.0.0.1';
SQL

# the ECM answers at http://nginx (the stand-ins listen on 127.0.0.1)
grep -q '^127.0.0.1 nginx$' /etc/hosts || echo '127.0.0.1 nginx' >> /etc/hosts

# DingTalk, Feishu and WeChat Work answer at their own https host names on 127.0.0.1:443, with a certificate
# from a local CA that this machine trusts (the stand-ins read it from /etc/teltebex-standins)
for host in oapi.dingtalk.com open.feishu.cn qyapi.weixin.qq.com; do
    grep -q "^127.0.0.1 $host$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done
certs=/etc/teltebex-standins
if [ ! -f "$certs/server.crt" ]; then
    mkdir -p "$certs"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=TelteBex stand-ins CA" \
        -keyout "$certs/ca.key" -out "$certs/ca.crt" 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=oapi.dingtalk.com" -keyout "$certs/server.key" -out "$certs/server.csr" 2>/dev/null
    echo "subjectAltName=DNS:oapi.dingtalk.com,DNS:open.feishu.cn,DNS:qyapi.weixin.qq.com" > "$certs/san.ext"
    openssl x509 -req -in "$certs/server.csr" -CA "$certs/ca.crt" -CAkey "$certs/ca.key" -CAcreateserial -days 3650 \
        -extfile "$certs/san.ext" -out "$certs/server.crt" 2>/dev/null
    cp "$certs/ca.crt" /usr/local/share/ca-certificates/teltebex-standins-ca.crt
    update-ca-certificates >/dev/null 2>&1
fi

for script in TelteBex.Data/Scripts/docking.sql stubs/StandIns/sql/*.sql; do
    mysql -uroot edoc2v5 < "$script"
done
# the Fanwei HR database of its own
for script in stubs/StandIns/sql/ecology/*.sql; do
    mysql -uroot ecology < "$script"
done
echo "setup: MariaDB ready on 127.0.0.1:3306, database edoc2v5; nginx and the third-party hosts mapped to 127.0.0.1"
