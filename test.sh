#!/usr/bin/env bash
# Builds every project of All.slnx and runs every test assembly under Mono; last line: "N passed, N failed".
set -eo pipefail
shopt -s nullglob
cd "$(dirname "$0")"
dotnet build All.slnx -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# One X server for all test assemblies (the tests open windows); Xvfb picks a free display itself and writes its
# number once it is ready. -noreset: by default the server resets when its last client leaves and drops the
# connections that come meanwhile ("Could not open display" in the next test process).
if [ -z "${DISPLAY:-}" ]; then
  displayfile=$(mktemp)
  Xvfb -displayfd 9 -noreset -nolisten tcp -screen 0 1280x1024x24 9>"$displayfile" >/dev/null 2>&1 & xvfb=$!
  trap 'kill $xvfb 2>/dev/null; rm -f "$displayfile"' EXIT
  for _ in $(seq 100); do [ -s "$displayfile" ] && break; sleep 0.1; done
  export DISPLAY=:$(tr -d '[:space:]' < "$displayfile")
fi
passed=0; failed=0
for dll in tests/*/bin/Release/net48/*.Tests.dll; do
  # An assembly that hangs is stopped and counted as failed (no result) rather than holding up the whole run.
  out=$(timeout 600 mono "$runner" "$dll" -nologo -noshadow -parallel none 2>&1) || true
  echo "$out"
  line=$(echo "$out" | grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' | tail -1)
  if [ -z "$line" ]; then echo "no result from $dll"; failed=$((failed + 1)); continue; fi
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); e=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); s=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + t - f - s)); failed=$((failed + f + e))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
