#!/bin/sh
# Stand-in for the office network: two network namespaces, "tablet" for the device and "office"
# for the host, joined by a veth pair. Nothing in it reaches an address outside it.
#   lab.sh up | down
#   lab.sh tablet|office CMD...   runs CMD there, under that host name
set -e
case "$1" in
up)
    for ns in tablet office; do
        ip netns list | grep -qw "$ns" || ip netns add "$ns"
        ip -n "$ns" link set lo up
        mkdir -p "/etc/netns/$ns"
        printf '127.0.0.1 localhost\n10.123.0.1 tablet\n10.123.0.2 office\n' > "/etc/netns/$ns/hosts"
    done
    ip -n tablet link show to-office >/dev/null 2>&1 ||
        ip link add to-office netns tablet type veth peer name to-tablet netns office
    ip -n tablet addr replace 10.123.0.1/24 dev to-office
    ip -n office addr replace 10.123.0.2/24 dev to-tablet
    ip -n tablet link set to-office up
    ip -n office link set to-tablet up
    ;;
down)
    ip netns del tablet 2>/dev/null || true
    ip netns del office 2>/dev/null || true
    rm -rf /etc/netns/tablet /etc/netns/office
    ;;
tablet|office)
    ns=$1
    shift
    exec ip netns exec "$ns" unshare --uts sh -c 'hostname "$0" && exec "$@"' "$ns" "$@"
    ;;
*)
    echo "usage: $0 up|down|tablet CMD...|office CMD..." >&2
    exit 2
    ;;
esac
