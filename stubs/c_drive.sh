#!/usr/bin/env bash
# Stand-in for the C: drive, which this machine lacks. Under Mono each path that the program
# names, such as c:\\build_version.txt, is one file name in the working folder, so this makes a
# working folder with links of exactly those names into DRIVE, a folder laid out like C:\, and
# runs the built exe there with mono. DRIVE defaults to the sample drive stubs/drive.
#   bash stubs/c_drive.sh [DRIVE]
set -eu
cd "$(dirname "$0")/.."
exe=$PWD/src/bin/Debug/net48/SendAutoAPITestResults.exe
drive=$(realpath "${1:-stubs/drive}")
result=$(sed -n 's/.*key="TestResult" value="\([^"]*\)".*/\1/p' "$exe.config")
# The sample drive's zip is made here, not kept in git.
if [ $# -eq 0 ] && [ ! -e "$drive/$result.zip" ]; then
  (cd "$drive" && /usr/bin/python3 -m zipfile -c "$result.zip" "$result")
fi
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
ln -s "$drive/build_version.txt" "$work/"'c:\\build_version.txt'
ln -s "$drive/Install/IE/setup.iss" "$work/"'c:\\Install\\IE\\setup.iss'
# With no report no link, since Mono's File.Exists takes a dangling link for a file.
if [ -e "$drive/$result/report.xml" ]; then
  ln -s "$drive/$result/report.xml" "$work/c:\\$result\\report.xml"
fi
ln -s "$drive" "$work/"'C:\\'
cd "$work"
mono "$exe"
