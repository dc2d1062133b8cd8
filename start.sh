#!/usr/bin/env bash
# Builds the License Inspection module and the platform stand-in, lays out site/, and serves it
# with the WebHost stand-in (Mono's System.Web behind HttpListener) on 127.0.0.1.
# Usage: ./start.sh            (port: appSetting Welririx.Port in src/Web.config, or env PORT)
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
CONFIG=Debug
SITE="${SITE:-$ROOT/site}"
cd "$ROOT"

echo "== build ($CONFIG)"
dotnet build LicenseInspection.sln -c "$CONFIG" -nologo -v quiet

echo "== lay out $SITE"
rm -rf "$SITE/bin" "$SITE/BusinessLicense" "$SITE/Welririx"
mkdir -p "$SITE/bin" "$SITE/BusinessLicense" "$SITE/Welririx" "$SITE/App_Data"

# bin: the module, the platform stand-in, the web server stand-in (Mono.Data.Sqlite comes from the GAC).
for f in "src/bin/$CONFIG/Welririx.CDR.BusinessLicense" "stubs/Welririx/bin/$CONFIG/Welririx"; do
    cp "$f.dll" "$SITE/bin/"
    if [ -f "$f.pdb" ]; then cp "$f.pdb" "$SITE/bin/"; fi
done
cp "stubs/WebHost/bin/$CONFIG/WebHost.exe" "$SITE/bin/"

# BusinessLicense: every view of the module, flattened (the applets' PagePath is /BusinessLicense).
declare -A seen=()
while IFS= read -r -d '' view; do
    name="$(basename "$view")"
    if [ -n "${seen[$name]:-}" ]; then
        echo "start.sh: two views named $name: ${seen[$name]} and $view" >&2
        exit 1
    fi
    seen[$name]="$view"
    cp "$view" "$SITE/BusinessLicense/"
done < <(find src -path src/bin -prune -o -path src/obj -prune -o \
    \( -name '*.aspx' -o -name '*.ascx' \) ! -path src/Default.aspx -type f -print0)
echo "   ${#seen[@]} views"

# Welririx: the platform stand-in's own pages (search, view-by-path, to-do, calendar) and popup layouts.
cp stubs/Welririx/UI/Web/Pages/*.aspx stubs/Welririx/Views/*.ascx "$SITE/Welririx/"

# App_Data: schema, seed, common-ID map, strings. A database older than schema or seed is rebuilt.
cp src/Data/* "$SITE/App_Data/"
DB="$SITE/App_Data/licinsp.db"
if [ -f "$DB" ] && { [ src/Data/schema.sql -nt "$DB" ] || [ src/Data/seed.sql -nt "$DB" ]; }; then
    echo "   schema.sql or seed.sql changed: removing $DB (recreated on start)"
    rm -f "$DB"
fi

cp src/Web.config "$SITE/Web.config"
cp src/Default.aspx "$SITE/Default.aspx"

PORT="${PORT:-$(sed -n 's/.*key="Welririx.Port"[[:space:]]*value="\([0-9]*\)".*/\1/p' "$SITE/Web.config" | head -1)}"
PORT="${PORT:-8080}"
export PORT
export MONO_IOMAP=all

echo "== serving on 127.0.0.1:$PORT; launcher: http://127.0.0.1:$PORT/Default.aspx (Ctrl+C stops)"
exec mono --debug "$SITE/bin/WebHost.exe" "$SITE"
