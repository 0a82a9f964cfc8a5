#!/usr/bin/env bash
# Installs what a build, a run and the tests need on a new Debian machine, and starts CUPS with its PDF printer.
set -euo pipefail
need=""
for p in mono-complete xvfb xauth cups printer-driver-cups-pdf poppler-utils imagemagick ca-certificates-mono gcc curl; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 1 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
# CUPS-PDF makes the folder with its first job; the tests look in it before that.
mkdir -p "$HOME/PDF"
