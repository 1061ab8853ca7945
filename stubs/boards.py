#!/usr/bin/env python3
"""Stand-in for the arcade cabinet's two boards: the door board and the light (plunger) board.

Usage (as root): python3 stubs/boards.py [DOOR_PATH [LIGHT_PATH]]
  defaults /dev/DoorBoard1 and /dev/CCPlunger. Each board is a raw pseudo-terminal linked at its path.
Packets are 5 little-endian shorts (command, param1, param2, 0, 0); each is answered with
  door:  sequence, boot count, 1, 0, credits, tickets, inputs
  light: sequence, boot count, 1, 0, plunger
Door commands: 1 reset credits, 2 subtract param1 credits, 3 reset tickets, 4 add param1 tickets.
Light commands: 1 game state param1, 2 flash.
Control: one command a line on stdin, one reply line on stdout ("ready" first, once linked):
  credits N / tickets N   set the door board's counts         -> ok
  inputs N                door inputs: 1 menu, 2 select, 4 low-tickets line (active low) -> ok
  plunger N               light board input: 1 cannon fired   -> ok
  door                    -> CREDITS TICKETS
  lights                  -> STATE FLASHES (last game state, -1 before any; flash count)
  quit, or end of stdin   removes the links and exits
"""
import os, pty, select, signal, struct, sys, termios, threading, time, tty

lock = threading.Lock()
state = {'credits': 0, 'tickets': 0, 'inputs': 0, 'plunger': 0, 'state': -1, 'flashes': 0}


def short(v):
    return (v + 0x8000) % 0x10000 - 0x8000


class Board:
    def __init__(self, path, door):
        self.path, self.door, self.seq, self.buf, self.sent = path, door, 0, b'', 0
        self.master, self.slave = pty.openpty()
        tty.setraw(self.slave)
        if os.path.lexists(path):
            os.remove(path)
        os.symlink(os.ttyname(self.slave), path)

    def packet(self, cmd, p1):
        s = state
        if self.door:
            if cmd == 1: s['credits'] = 0
            elif cmd == 2: s['credits'] = max(0, s['credits'] - p1)
            elif cmd == 3: s['tickets'] = 0
            elif cmd == 4: s['tickets'] += p1
            tail = (s['credits'], s['tickets'], s['inputs'])
        else:
            if cmd == 1: s['state'] = p1
            elif cmd == 2: s['flashes'] += 1
            tail = (s['plunger'],)
        self.seq = (self.seq + 1) % 0x8000
        return struct.pack('<%dh' % (4 + len(tail)), self.seq, 1, 1, 0, *map(short, tail))

    def read(self):
        self.buf += os.read(self.master, 4096)
        while len(self.buf) >= 10:
            cmd, p1 = struct.unpack('<5h', self.buf[:10])[:2]
            self.buf = self.buf[10:]
            with lock:
                reply = self.packet(cmd, p1)
            os.write(self.master, reply)
            self.sent = time.monotonic()


def serve(boards):
    fds = {b.master: b for b in boards}
    while True:
        for fd in select.select(list(fds), [], [], 0.01)[0]:
            fds[fd].read()
        # The code reads a whole reply at once, so a part still unread later is left from a failed
        # exchange; a real board's device drops it when the code closes and reopens it.
        for b in boards:
            if time.monotonic() - b.sent > 0.015:
                termios.tcflush(b.slave, termios.TCIFLUSH)


def main():
    paths = sys.argv[1:3]
    paths += ['/dev/DoorBoard1', '/dev/CCPlunger'][len(paths):]
    boards = []
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    try:
        boards = [Board(paths[0], True), Board(paths[1], False)]
        threading.Thread(target=serve, args=(boards,), daemon=True).start()
        print('ready', flush=True)
        for line in sys.stdin:
            words = line.split()
            if not words:
                continue
            with lock:
                if words[0] == 'quit':
                    break
                if words[0] == 'door':
                    print(state['credits'], state['tickets'], flush=True)
                elif words[0] == 'lights':
                    print(state['state'], state['flashes'], flush=True)
                elif words[0] in state and len(words) == 2 and words[1].lstrip('-').isdigit():
                    state[words[0]] = int(words[1])
                    print('ok', flush=True)
                else:
                    print('error', flush=True)
    finally:
        for b in boards:
            if os.path.islink(b.path) and os.readlink(b.path) == os.ttyname(b.slave):
                os.remove(b.path)


if __name__ == '__main__':
    main()
