#!/usr/bin/env bash
# Starts Debian's sshd for the SFtpClass tests: 127.0.0.1:PORT, SFTP only, one password user.
# Usage: sftp-server.sh DIR PORT USER PASSWORD   (stop it with: kill "$(cat DIR/sshd.pid)")
set -euo pipefail
dir=$1 port=$2 user=$3 password=$4
id "$user" >/dev/null 2>&1 || useradd -M -d "$dir" -s /usr/sbin/nologin "$user"
echo "$user:$password" | chpasswd
mkdir -p /run/sshd
ssh-keygen -q -t ed25519 -N '' -f "$dir/host_key"
cat > "$dir/sshd_config" <<CONFIG
Port $port
ListenAddress 127.0.0.1
HostKey $dir/host_key
PidFile $dir/sshd.pid
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
StrictModes no
AllowUsers $user
ForceCommand internal-sftp
Subsystem sftp internal-sftp
CONFIG
/usr/sbin/sshd -f "$dir/sshd_config" -E "$dir/sshd.log"
