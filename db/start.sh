#!/usr/bin/env bash
# Starts the MariaDB stand-in server on loopback (Oracle SQL mode, lower-case table names),
# creates the torrelio database and user, and loads db/schema.sql. Safe to run again.
set -e
here=$(cd "$(dirname "$0")" && pwd)
data=${TORRELIO_DB_DIR:-/tmp/torrelio-db}
sock=$data/mysqld.sock
if ! mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1; then
  if [ ! -d "$data/mysql" ]; then
    mkdir -p "$data"
    mariadb-install-db --user=root --datadir="$data" >/dev/null
  fi
  mariadbd --user=root --datadir="$data" --socket="$sock" --bind-address=127.0.0.1 --port=3306 \
    --sql-mode=ORACLE --lower-case-table-names=1 --character-set-server=utf8mb4 \
    --pid-file="$data/mysqld.pid" --log-error="$data/error.log" >/dev/null 2>&1 &
  for i in $(seq 1 60); do
    mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --socket="$sock" -uroot <<SQL
drop database if exists torrelio;
create database torrelio character set utf8mb4;
create user if not exists 'torrelio'@'localhost' identified by 'torrelio';
create user if not exists 'torrelio'@'127.0.0.1' identified by 'torrelio';
grant all on torrelio.* to 'torrelio'@'localhost';
grant all on torrelio.* to 'torrelio'@'127.0.0.1';
SQL
mariadb --socket="$sock" -uroot torrelio < "$here/schema.sql"
