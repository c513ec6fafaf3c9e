#!/usr/bin/env python3
"""Stand-in for the VIGIL database (SQL Server): a loopback server that speaks enough of the TDS
protocol for System.Data.SqlClient under Mono, and keeps the VIGIL alarm tables in SQLite.

It runs delete, update and select statements as they are, and serves the stored procedures
sp_insert_dio_alarm and sp_insert_dio_camera as parameterised inserts. A statement that it can't
run comes back as an SQL error. Port: VIGIL_DB_PORT (default 14330). Usage: vigildb.py [db file]"""
import csv, os, socketserver, sqlite3, struct, sys, threading

TABLES = ('create table if not exists dio_alarms (idx integer primary key autoincrement, alarm_input int)',
          'create table if not exists dio_cameras (dio_alarms_fk int, camera int)',
          'create table if not exists dio_audiochannels (dio_alarms_fk int)',
          'create table if not exists dio_ipaddresses (dio_alarms_fk int)',
          'create table if not exists dio_mailsettings (dio_alarms_fk int)')
PROCEDURES = {'sp_insert_dio_alarm': (21, 'insert into dio_alarms (alarm_input) values (?)', 1),
              'sp_insert_dio_camera': (2, 'insert into dio_cameras (dio_alarms_fk, camera) values (?, ?)', 2)}
PACKET_SIZE = 4096


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def done(status=0x10, count=0):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


def error(message):
    body = struct.pack('<IBB', 50000, 1, 16) + struct.pack('<H', len(message)) + message.encode('utf-16-le')
    body += b_varchar('vigildb') + b_varchar('') + struct.pack('<I', 1)
    return struct.pack('<BH', 0xAA, len(body)) + body + done(0x02)


def rows(names, values):
    """A result set of int columns."""
    out = struct.pack('<BH', 0x81, len(names))
    for name in names:
        out += struct.pack('<IHB', 0, 0, 0x38) + b_varchar(name)
    for row in values:
        out += b'\xD1' + b''.join(struct.pack('<i', int(v)) for v in row)
    return out + done(0x10, len(values))


class Database:
    def __init__(self, path):
        self.db = sqlite3.connect(path, check_same_thread=False, isolation_level=None)
        self.lock = threading.Lock()
        for table in TABLES:
            self.db.execute(table)

    def run(self, sql):
        name, _, rest = sql.strip().partition(' ')
        name = name.lower()
        try:
            with self.lock:
                if name in PROCEDURES:
                    count, insert, used = PROCEDURES[name]
                    args = next(csv.reader([rest], quotechar="'", skipinitialspace=True))
                    if len(args) != count:
                        return error('%s expects %d arguments' % (name, count))
                    cursor = self.db.execute(insert, [int(a) for a in args[:used]])
                    if name == 'sp_insert_dio_alarm':
                        return rows(['new_idx'], [[cursor.lastrowid]])
                    return done(0x10, 1)
                cursor = self.db.execute(sql)
                if cursor.description:
                    return rows([d[0] for d in cursor.description], cursor.fetchall())
                return done(0x10, max(cursor.rowcount, 0))
        except (sqlite3.Error, ValueError, TypeError) as e:
            return error(str(e))


class Handler(socketserver.BaseRequestHandler):
    def receive(self):
        """One whole message: its type and data, packets joined."""
        kind, data = None, b''
        while True:
            header = self.read(8)
            if not header:
                return None, None
            kind, status, length = struct.unpack('>BBH', header[:4])
            data += self.read(length - 8)
            if status & 0x01:
                return kind, data

    def read(self, count):
        data = b''
        while len(data) < count:
            chunk = self.request.recv(count - len(data))
            if not chunk:
                return b''
            data += chunk
        return data

    def send(self, data):
        chunks = [data[i:i + PACKET_SIZE - 8] for i in range(0, len(data), PACKET_SIZE - 8)] or [b'']
        for number, chunk in enumerate(chunks, 1):
            last = 0x01 if number == len(chunks) else 0x00
            self.request.sendall(struct.pack('>BBHHBB', 0x04, last, len(chunk) + 8, 0, number % 256, 0) + chunk)

    def handle(self):
        while True:
            kind, data = self.receive()
            if kind is None:
                return
            if kind == 0x12:  # PRELOGIN: version, encryption not supported, no instance, no MARS
                options = [(0x00, b'\x0f\x00\x07\xd0\x00\x00'), (0x01, b'\x02'), (0x02, b'\x00'), (0x04, b'\x00')]
                offset, table, payload = 5 * len(options) + 1, b'', b''
                for token, value in options:
                    table += struct.pack('>BHH', token, offset + len(payload), len(value))
                    payload += value
                self.send(table + b'\xff' + payload)
            elif kind == 0x10:  # LOGIN7
                ack = struct.pack('<B', 1) + b'\x74\x00\x00\x04' + b_varchar('vigildb') + b'\x0f\x00\x07\xd0'
                self.send(struct.pack('<BH', 0xAD, len(ack)) + ack + done(0))
            elif kind == 0x01:  # SQL batch, after its ALL_HEADERS
                headers = struct.unpack('<I', data[:4])[0]
                self.send(self.server.database.run(data[headers:].decode('utf-16-le')))
            elif kind == 0x06:  # attention
                self.send(done(0x20))
            else:
                self.send(error('request type %d is not supported' % kind))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == '__main__':
    server = Server(('127.0.0.1', int(os.environ.get('VIGIL_DB_PORT', '14330'))), Handler)
    server.database = Database(sys.argv[1] if len(sys.argv) > 1 else ':memory:')
    server.serve_forever()
