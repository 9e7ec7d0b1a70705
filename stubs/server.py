#!/usr/bin/env python3
r"""Stand-in for the game's web server (start.url), on Python 3's standard library.

It listens on 127.0.0.1 at the port given to it. The game reaches it as an HTTP proxy (http_proxy,
or WebRequest.DefaultWebProxy in a test), so each request line holds the game's absolute URL, and
only the end of its path counts:
  mail.php?from=&name=&bf=&msg=   keeps the message in DATA/mail.txt
  add.php?lng=&id=                keeps the submitted question in DATA/add.txt
  upd.php?lang=                   keeps the update's report in DATA/upd.txt
Each kept entry is a JSON line.
  <lang>/rang                     the rating's list, DATA/<lang>/rang: a line a player
  <lang>/rang.php?go=OLD\NEW      puts the line NEW in the place of OLD, or adds it
  <lang>/version                  the version given at the start (none: not found)
  classiq.exe                     the file given at the start

  python3 stubs/server.py PORT DATA [VERSION EXECUTABLE]
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

PORT, DATA = int(sys.argv[1]), sys.argv[2]
VERSION, EXECUTABLE = (sys.argv[3:5] + [None, None])[:2]


def keep(name, fields, query):
    with open(os.path.join(DATA, name), "a", encoding="utf-8") as f:
        f.write(json.dumps({k: query.get(k, [""])[0] for k in fields}, ensure_ascii=False) + "\n")
    return "ok"


def rating_file(path):
    folder = os.path.join(DATA, path.rsplit("/", 2)[-2])
    os.makedirs(folder, exist_ok=True)
    return os.path.join(folder, "rang")


def rating(path):
    name = rating_file(path)
    if not os.path.exists(name):
        return ""
    with open(name, encoding="utf-8", newline="") as f:
        return f.read()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query, keep_blank_values=True)
        script = url.path.rsplit("/", 1)[-1]
        if script == "mail.php":
            body = keep("mail.txt", ("from", "name", "bf", "msg"), query)
        elif script == "add.php":
            body = keep("add.txt", ("lng", "id"), query)
        elif script == "rang":
            body = rating(url.path)
        elif script == "rang.php":
            old, _, new = query.get("go", [""])[0].partition("\\")
            lines = [l.strip() for l in rating(url.path).split("\n") if l.strip()]
            old, new = old.strip(), new.strip()
            if old in lines:
                lines[lines.index(old)] = new
            else:
                lines.append(new)
            # Lines end as the game keeps its own line in class.iq, with "\r\n".
            with open(rating_file(url.path), "w", encoding="utf-8", newline="") as f:
                f.write("".join(line + "\r\n" for line in lines))
            body = "ok"
        elif script == "upd.php":
            body = keep("upd.txt", ("lang",), query)
        elif script == "version" and VERSION:
            body = VERSION
        elif script == "classiq.exe" and EXECUTABLE:
            with open(EXECUTABLE, "rb") as f:
                self.answer(f.read(), "application/octet-stream")
            return
        else:
            self.send_error(404)
            return
        self.answer(body.encode("utf-8"))

    def log_message(self, *args):
        pass

    def answer(self, data, kind="text/plain; charset=utf-8"):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


os.makedirs(DATA, exist_ok=True)
ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
