#!/usr/bin/env bash
# Installs Mono when missing, builds and runs the tests.
set -e
cd "$(dirname "$0")"
command -v mono >/dev/null || { apt-get update && apt-get install -y mono-devel; }
MONO_IOMAP=all dotnet test tests/CityWorksAPI.Tests
