#!/bin/bash
# Builds the site and the SQL Server and mail stand-ins, then runs the stand-ins, fastcgi-mono-server4 and nginx
# on 127.0.0.1 until Ctrl-C, and stops them. Settings from the environment: HTTP_PORT (8080), SQL_PORT (14330,
# the port in web/web.config), MAIL_PORT (2525, the mail port in web/web.config), MAIL (folder the mail is
# written to, /tmp/projectmonitor-mail), FCGI_PORT (9000), WEB (web root, ./web), DATA (database file, new in a
# temp folder), NO_BUILD=1 skips the build.
set -e
cd "$(dirname "$0")"
HTTP_PORT=${HTTP_PORT:-8080} SQL_PORT=${SQL_PORT:-14330} FCGI_PORT=${FCGI_PORT:-9000} MAIL_PORT=${MAIL_PORT:-2525}
MAIL=${MAIL:-/tmp/projectmonitor-mail}
WEB=$(realpath "${WEB:-web}")
RUN=$(mktemp -d /tmp/projectmonitor.XXXXXX)
chmod 755 "$RUN"
DATA=${DATA:-$RUN/Project_Monitor.db}
export MONO_IOMAP=all
if [ -z "$NO_BUILD" ]; then
    dotnet build ProjectMonitor.csproj -nologo -v q
    dotnet build stubs/SqlServer -nologo -v q
    dotnet build stubs/MailSink -nologo -v q
fi

pids=()
stop() { trap - INT TERM EXIT; kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$RUN"; exit; }
trap stop INT TERM EXIT

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll --port "$SQL_PORT" --data "$DATA" \
    --schema db/schema.sql --seed db/seed.sql > "$RUN/sqlserver.log" 2>&1 &
pids+=($!)
until grep -q "listening on" "$RUN/sqlserver.log"; do
    kill -0 "${pids[0]}" 2>/dev/null || { cat "$RUN/sqlserver.log"; exit 1; }
    sleep 0.2
done

mono stubs/MailSink/bin/Debug/net48/MailSink.exe "$MAIL_PORT" "$MAIL" > "$RUN/mailsink.log" 2>&1 &
pids+=($!)
until grep -q "MailSink on" "$RUN/mailsink.log"; do
    kill -0 "${pids[1]}" 2>/dev/null || { cat "$RUN/mailsink.log"; exit 1; }
    sleep 0.2
done

fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
pids+=($!)

cat > "$RUN/nginx.conf" <<CONF
daemon off;
user root;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    access_log off;
    client_body_buffer_size 10m;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $WEB;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -p "$RUN" -e "$RUN/nginx.log" -c "$RUN/nginx.conf" &
pids+=($!)

echo "Mail: written to $MAIL (MailSink on 127.0.0.1:$MAIL_PORT)"
echo "Login: http://127.0.0.1:$HTTP_PORT/index.aspx   (logs in $RUN; Ctrl-C stops)"
wait -n "${pids[@]}" || true
echo "a service stopped; see the logs:"; tail -n 5 "$RUN"/*.log
