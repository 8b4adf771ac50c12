#!/usr/bin/env bash
# Runs a command against the stand-in notifications web service (notifications_service.py): makes
# a self-signed certificate for localhost, adds it to Mono's trust store, starts the server on a
# free port of 127.0.0.1, exports NOTIFICATIONS_SERVICE_URL, runs the command, stops the server,
# takes the certificate out of the trust store and exits with the command's status.
# Usage: bash stubs/with-service.sh COMMAND [ARGS...]
set -u
here=$(cd "$(dirname "$0")" && pwd)
work=$(mktemp -d)
server=
openssl req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
    -keyout "$work/key.pem" -out "$work/cert.pem" 2>/dev/null || exit 1
# Mono keeps the certificate twice: by key identifier, and by subject hash for its TLS library.
key_id=$(openssl x509 -in "$work/cert.pem" -noout -ext subjectKeyIdentifier | tail -n 1 | tr -d ' :')
trust=${XDG_CONFIG_HOME:-$HOME/.config}/.mono
trust_files="$trust/certs/Trust/ski-$key_id*.cer $trust/new-certs/Trust/$(openssl x509 -in "$work/cert.pem" -noout -subject_hash).0"
trap 'kill $server 2>/dev/null; rm -f $trust_files "$work"/*; rmdir "$work"' EXIT
cert-sync --quiet --user "$work/cert.pem" || exit 1
python3 "$here/notifications_service.py" "$work/cert.pem" "$work/key.pem" "$here/notifications.json" "$work/port" &
server=$!
for _ in $(seq 100); do [ -s "$work/port" ] && break; sleep 0.1; done
[ -s "$work/port" ] || { echo "the notifications service did not start" >&2; exit 1; }
export NOTIFICATIONS_SERVICE_URL="https://localhost:$(cat "$work/port")/ClientCenter/WebServices/VSNotifications.asmx"
"$@"
