#!/bin/sh
# The tests' browser: records each opened address.
echo "$1" >> "${TMPDIR:-/tmp}/gallevia-browser.txt"
