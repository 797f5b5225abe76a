#!/usr/bin/env bash
# Builds the whole solution and runs every test assembly under Mono (WinForms tests need a display:
# the script runs itself again under xvfb-run when none is set). Ends with one line "N passed, N failed".
set -u
cd "$(dirname "$0")"
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then
  exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" "$@"
fi
export MONO_IOMAP=all
dotnet build Pelriro.sln -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
passed=0; failed=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -e "$dll" ] || continue
  out=$(cd "$(dirname "$dll")" && timeout 1200 mono "$runner" "$(basename "$dll")" -nologo -noappdomain 2>&1)
  echo "$out"
  total=$(echo "$out" | sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' | tail -1)
  if [ -z "$total" ]; then failed=$((failed + 1)); continue; fi
  read t e f s <<<"$total"
  passed=$((passed + t - e - f - s)); failed=$((failed + e + f))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
