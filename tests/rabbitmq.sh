#!/usr/bin/env bash
# Installs (if missing) and starts the RabbitMQ broker the remote-access tests use on
# 127.0.0.1:5672 (user guest/guest), and waits until it answers. Safe to call again.
set -euo pipefail
if ! command -v rabbitmq-server >/dev/null 2>&1 && [ ! -x /usr/sbin/rabbitmq-server ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y rabbitmq-server
fi
export PATH="$PATH:/usr/sbin:/usr/lib/rabbitmq/bin"
if ! rabbitmqctl -q status >/dev/null 2>&1; then
    RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 rabbitmq-server -detached
fi
for i in $(seq 1 60); do
    if rabbitmqctl -q status >/dev/null 2>&1 && rabbitmqctl -q await_startup >/dev/null 2>&1; then
        exit 0
    fi
    sleep 1
done
echo "rabbitmq-server did not start" >&2
exit 1
