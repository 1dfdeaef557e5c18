#!/usr/bin/env bash
# Starts the site and what it needs from stubs/: PostgreSQL (standing in for SQL Server, with the
# sample database), the licence server stand-in, mono-fastcgi-server4 and nginx, all on the
# settings.env addresses. Run from anywhere, after the build.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
. "$top/settings.env"
mkdir -p "$RUN_DIR"
chmod 755 "$RUN_DIR"

# PostgreSQL: a cluster of its own in RUN_DIR, owned by the postgres user.
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
pgdir="$RUN_DIR/pg"
pgdata="$pgdir/data"
if [ ! -d "$pgdata" ]; then
  install -d -o postgres -g postgres "$pgdir" "$pgdata"
  runuser -u postgres -- "$pgbin/initdb" -D "$pgdata" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
fi
if ! runuser -u postgres -- "$pgbin/pg_ctl" -D "$pgdata" status >/dev/null 2>&1; then
  runuser -u postgres -- "$pgbin/pg_ctl" -D "$pgdata" -l "$pgdir/postgres.log" -w \
    -o "-c listen_addresses=$BIND -p $PG_PORT -k $pgdir" start >/dev/null
fi
psql_admin() { runuser -u postgres -- psql -h "$pgdir" -p "$PG_PORT" -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
if [ -z "$(psql_admin -tAc "SELECT 1 FROM pg_roles WHERE rolname = '$PG_USER'")" ]; then
  psql_admin -c "CREATE ROLE $PG_USER LOGIN PASSWORD '$PG_PASSWORD'"
fi
if [ -z "$(psql_admin -tAc "SELECT 1 FROM pg_database WHERE datname = '$SAMPLE_DB'")" ]; then
  psql_admin -c "CREATE DATABASE $SAMPLE_DB OWNER $PG_USER"
  PGPASSWORD="$PG_PASSWORD" psql -h "$BIND" -p "$PG_PORT" -U "$PG_USER" -d "$SAMPLE_DB" -v ON_ERROR_STOP=1 -q -f "$top/stubs/sample-db.sql"
fi

# The licence server stand-in.
if [ ! -f "$RUN_DIR/licence.pid" ] || ! kill -0 "$(cat "$RUN_DIR/licence.pid")" 2>/dev/null; then
  setsid nohup python3 "$top/stubs/licence-server.py" "$BIND" "$LICENCE_PORT" >"$RUN_DIR/licence.log" 2>&1 &
  echo $! >"$RUN_DIR/licence.pid"
fi

# The site: mono-fastcgi-server4 behind nginx.
if [ ! -f "$RUN_DIR/fastcgi.pid" ] || ! kill -0 "$(cat "$RUN_DIR/fastcgi.pid")" 2>/dev/null; then
  MONO_IOMAP=all setsid nohup fastcgi-mono-server4 "/applications=/:$top/src/zalmenex" \
    "/socket=tcp:$BIND:$FCGI_PORT" /printlog=true >"$RUN_DIR/fastcgi.log" 2>&1 &
  echo $! >"$RUN_DIR/fastcgi.pid"
fi
sed -e "s#@RUN_DIR@#$RUN_DIR#g; s#@BIND@#$BIND#g; s#@SITE_PORT@#$SITE_PORT#g; s#@FCGI_PORT@#$FCGI_PORT#g; s#@WEB_ROOT@#$top/src/zalmenex#g" \
  "$top/stubs/nginx.conf" >"$RUN_DIR/nginx.conf"
[ -f "$RUN_DIR/nginx.pid" ] && kill "$(cat "$RUN_DIR/nginx.pid")" 2>/dev/null && sleep 0.5 || true
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR"

# Wait until the site answers (the first request compiles the views).
for _ in $(seq 1 60); do
  if curl -sf -o /dev/null "http://$BIND:$SITE_PORT/Login"; then
    echo "site: http://$BIND:$SITE_PORT/Login  database: $BIND,$PG_PORT user $PG_USER password $PG_PASSWORD"
    exit 0
  fi
  sleep 1
done
echo "the site did not answer; see $RUN_DIR/fastcgi.log" >&2
exit 1
