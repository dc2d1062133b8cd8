#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono; last line: "N passed, N failed".
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build LicenseInspection.sln -c Debug -nologo -v q 2>&1 | grep -E ' error |Build succeeded|Time Elapsed' | sort -u
[ "${PIPESTATUS[0]}" -eq 0 ] || { echo "build failed"; echo "0 passed, 1 failed"; exit 1; }
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | tail -n 1)
out=$(mktemp)
mono "$runner" tests/bin/Debug/Welririx.CDR.BusinessLicense.Tests.dll -nocolor -noshadow 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
summary=$(grep -E 'Total: [0-9]+' "$out" | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
rm -f "$out"
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ]
