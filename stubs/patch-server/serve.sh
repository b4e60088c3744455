#!/usr/bin/env bash
# Stand-in for the game's patch server: serves the sample folder (patch index, patch definitions,
# patch archives, the launcher's updater definition) over HTTP on this machine only.
# Usage: stubs/patch-server/serve.sh [port]   (default 8000)
exec python3 -m http.server --bind 127.0.0.1 --directory "$(dirname "$0")/sample" "${1:-8000}"
