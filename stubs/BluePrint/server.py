#!/usr/bin/python3
# Stand-in for the Blue-Print online print order server (order id web service, FTP upload site and
# order web pages), which can't be had. Listens on 127.0.0.1 only:
#   HTTP  GET /OrderId  -> <string>BP<n></string>, a new order id <n> per request
#         GET /order?id=<n>&user=<u> (order page), /create, /support, /learn (plain pages)
#   FTP   user/password from the command line; uploads are stored in --dir (pyftpdlib).
# Start: /usr/bin/python3 stubs/BluePrint/server.py [--http-port 8087] [--ftp-port 2121]
#        [--dir /tmp/blueprint-orders] [--user blueprint] [--password blueprint]
import argparse
import html
import os
import re
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

HOST = "127.0.0.1"
ID_PREFIX = "BP"  # the client drops the first two characters of the <string> text

PAGES = {
    "/create": "Create a new Blue-Print account",
    "/support": "Blue-Print support",
    "/learn": "Learn more about Blue-Print online printing",
}


def first_free_id(folder):
    ids = [int(m.group(1)) for m in (re.match(r"(\d+)\.", f) for f in os.listdir(folder)) if m]
    return max(ids + [1000]) + 1


class OrderHandler(BaseHTTPRequestHandler):
    lock = threading.Lock()
    next_id = 0
    folder = ""

    def do_GET(self):
        url = urlparse(self.path)
        if url.path == "/OrderId":
            with OrderHandler.lock:
                order_id = OrderHandler.next_id
                OrderHandler.next_id += 1
            self.reply("text/xml", '<?xml version="1.0" encoding="utf-8"?>\n'
                       '<string xmlns="http://blueprint.local/">%s%d</string>' % (ID_PREFIX, order_id))
        elif url.path == "/order":
            query = parse_qs(url.query)
            order_id = query.get("id", [""])[0]
            files = [f for f in sorted(os.listdir(OrderHandler.folder))
                     if os.path.splitext(f)[0] == order_id]
            self.page("Blue-Print order %s" % order_id,
                      "User: %s<br>Received: %s" % (html.escape(query.get("user", [""])[0]),
                                                    html.escape(", ".join(files) or "nothing")))
        elif url.path in PAGES:
            self.page(PAGES[url.path], "")
        else:
            self.send_error(404)

    def page(self, title, body):
        self.reply("text/html", "<html><head><title>%s</title></head><body><h1>%s</h1>%s</body></html>"
                   % (html.escape(title), html.escape(title), body))

    def reply(self, content_type, text):
        data = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description="Blue-Print order server stand-in (127.0.0.1 only)")
    parser.add_argument("--http-port", type=int, default=8087)
    parser.add_argument("--ftp-port", type=int, default=2121)
    parser.add_argument("--dir", default="/tmp/blueprint-orders")
    parser.add_argument("--user", default="blueprint")
    parser.add_argument("--password", default="blueprint")
    args = parser.parse_args()

    os.makedirs(args.dir, exist_ok=True)
    OrderHandler.folder = args.dir
    OrderHandler.next_id = first_free_id(args.dir)
    web = ThreadingHTTPServer((HOST, args.http_port), OrderHandler)
    threading.Thread(target=web.serve_forever, daemon=True).start()

    authorizer = DummyAuthorizer()
    authorizer.add_user(args.user, args.password, args.dir, perm="elw")
    FTPHandler.authorizer = authorizer
    ftp = FTPServer((HOST, args.ftp_port), FTPHandler)
    print("Blue-Print server: http://%s:%d/  ftp://%s:%d/  orders in %s"
          % (HOST, args.http_port, HOST, args.ftp_port, args.dir), flush=True)
    ftp.serve_forever()


if __name__ == "__main__":
    main()
