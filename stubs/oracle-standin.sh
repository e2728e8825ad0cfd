#!/usr/bin/env bash
# Stand-in for the Oracle server (see stubs/Oracle.DataAccess for ODP.NET): starts a private
# MariaDB server in its Oracle mode, loads the Oracle built-ins MariaDB lacks and the schema of
# src/Database, exports its connection string in ORACLE_STANDIN_CS, runs CMD, stops the server.
# Usage: stubs/oracle-standin.sh CMD [ARG...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")

if ! command -v mariadbd >/dev/null && [ ! -x /usr/sbin/mariadbd ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo="sudo"
  $sudo apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq mariadb-server >/dev/null
fi
export PATH="$PATH:/usr/sbin"

data=$(mktemp -d)
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mariadb-install-db --no-defaults --datadir="$data/db" --user="$(id -un)" >/dev/null
mariadbd --no-defaults --datadir="$data/db" --socket="$data/sock" --pid-file="$data/pid" \
  --port="$port" --bind-address=127.0.0.1 --user="$(id -un)" --lower-case-table-names=1 \
  --sql-mode=ORACLE,EMPTY_STRING_IS_NULL --character-set-server=utf8mb4 \
  --collation-server=utf8mb4_general_ci --log-error="$data/error.log" 2>>"$data/error.log" &
stop() { kill "$(cat "$data/pid" 2>/dev/null || echo $!)" 2>/dev/null; wait 2>/dev/null; rm -rf "$data"; }
trap stop EXIT
for _ in $(seq 100); do [ -S "$data/sock" ] && break; sleep 0.2; done

sql() { mariadb --no-defaults --socket="$data/sock" -u root --default-character-set=utf8mb4 "$@"; }
sql -e "CREATE DATABASE prd; CREATE USER prd@'127.0.0.1' IDENTIFIED BY 'prd'; GRANT ALL ON prd.* TO prd@'127.0.0.1';"
for f in "$here"/oracle-builtins.sql "$root"/src/Database/*.sql; do
  sql prd < "$f"
done

export ORACLE_STANDIN_CS="Server=127.0.0.1;Port=$port;Database=prd;User ID=prd;Password=prd;CharacterSet=utf8mb4"
"$@"
