#!/usr/bin/env python3
# Stand-in for the carrots web service that FunnyEvents posts to: keeps a running total of carrots
# a user and answers each POST (amount, user, token) with what it stored.
# Usage: python3 store_server.py PORT  (the game reaches it with http_proxy=http://127.0.0.1:PORT)
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

totals = {}


class Store(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode()
        form = {k: v[0] for k, v in parse_qs(body).items()}
        if urlsplit(self.path).path != '/store':
            return self.answer(404, {'error': 'not found'})
        if not form.get('user') or not form.get('token') or not form.get('amount', '').isdigit():
            return self.answer(400, {'error': 'amount, user and token are needed'})
        user, amount = form['user'], int(form['amount'])
        totals[user] = totals.get(user, 0) + amount
        self.answer(200, {'user': user, 'amount': amount, 'total': totals[user]})

    def answer(self, code, data):
        out = json.dumps(data).encode()
        self.send_response(code)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(out)))
        self.end_headers()
        self.wfile.write(out)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    HTTPServer(('127.0.0.1', int(sys.argv[1])), Store).serve_forever()
