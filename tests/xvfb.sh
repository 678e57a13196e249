#!/usr/bin/env bash
# Runs a command on a fresh Xvfb display (the tests' WinForms need one under Mono). Xvfb picks the first
# display it can listen on (-displayfd), takes any local client (-ac) and ends with the command; its log
# is printed if it does not start or ends before the command.
LOG=$(mktemp); FIFO=$(mktemp -u); mkfifo "$FIFO"
Xvfb -displayfd 3 -ac -nolisten tcp -screen 0 1280x1024x24 3>"$FIFO" >"$LOG" 2>&1 &
XPID=$!
trap 'kill $XPID 2>/dev/null; rm -f "$LOG" "$FIFO"' EXIT
if ! read -r -t 30 N <"$FIFO" || [ -z "$N" ]; then echo "Xvfb did not start:" >&2; cat "$LOG" >&2; exit 1; fi
unset XAUTHORITY
DISPLAY=:$N "$@"
rc=$?
kill -0 $XPID 2>/dev/null || { echo "Xvfb ended before the command:" >&2; cat "$LOG" >&2; }
exit $rc
