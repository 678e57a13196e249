#!/bin/bash
# Starts slapd as the stand-in for the Active Directory domain controller (domain DC=weldaria,DC=test)
# on ldap://127.0.0.1:${WELDARIA_LDAP_PORT:-3890}/ with fresh data from users.ldif.
# Idempotent: an earlier instance of ours is stopped first. "start.sh stop" only stops it. Needs root.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
PORT=${WELDARIA_LDAP_PORT:-3890}
DATA=${WELDARIA_LDAP_DATA:-/tmp/weldaria-ldap}
if [ -s "$DATA/slapd.pid" ]; then
  PID=$(cat "$DATA/slapd.pid")
  if grep -q slapd "/proc/$PID/cmdline" 2>/dev/null && kill "$PID" 2>/dev/null; then
    for i in $(seq 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.1; done
  fi
fi
[ "$1" = stop ] && exit 0
if ! [ -x /usr/sbin/slapd ] || ! command -v ldapsearch >/dev/null; then
  apt-get update -q >/dev/null
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q slapd ldap-utils >/dev/null
fi
# Debian's own slapd service (port 389, /etc/ldap) is not used: stop it if it runs; we run our own process.
if [ -s /run/slapd/slapd.pid ]; then service slapd stop >/dev/null 2>&1 || true; fi
rm -rf "$DATA"; mkdir -p "$DATA/db"
sed -e "s|@HERE@|$HERE|g" -e "s|@DATA@|$DATA|g" "$HERE/slapd.conf" > "$DATA/slapd.conf"
slapadd -q -f "$DATA/slapd.conf" -l "$HERE/users.ldif"
slapd -f "$DATA/slapd.conf" -h "ldap://127.0.0.1:$PORT/"
for i in $(seq 100); do
  ldapsearch -x -LLL -H "ldap://127.0.0.1:$PORT/" -s base -b "" 1.1 >/dev/null 2>&1 && exit 0
  sleep 0.1
done
echo "slapd did not answer on 127.0.0.1:$PORT" >&2; exit 1
