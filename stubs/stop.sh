#!/usr/bin/env bash
# Stops what start.sh started.
top=$(cd "$(dirname "$0")/.." && pwd)
. "$top/settings.env"
for p in nginx fastcgi licence; do
  [ -f "$RUN_DIR/$p.pid" ] && kill "$(cat "$RUN_DIR/$p.pid")" 2>/dev/null
  rm -f "$RUN_DIR/$p.pid"
done
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
[ -d "$RUN_DIR/pg/data" ] && runuser -u postgres -- "$pgbin/pg_ctl" -D "$RUN_DIR/pg/data" -m fast stop >/dev/null 2>&1
exit 0
