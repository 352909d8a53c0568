#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono (xunit.runner.console). Needs DISPLAY for the GUI tests.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Telescope.sln -nologo -v q -clp:NoSummary
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
out=$(mktemp)
set +e
mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow | tee "$out"
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' "$out" | tail -n 1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "xunit: $((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
exit $rc
