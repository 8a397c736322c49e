#!/usr/bin/env python3
"""Stand-in for the backend that Config's URLs name (token, folders, files, materials).

Usage: UPLOAD_HOST_URL=http://127.0.0.1:PORT/PATH python3 stubs/backend.py PORT
Listens on 127.0.0.1:PORT and serves the paths under PATH, the path of the same UPLOAD_HOST_URL that
points the module at it. It keeps everything in memory. Every reply is
{"code", "errMsg", "data", "timestamp"}, code 1 on success. One line per request on stdout.
"""
import json
import os
import secrets
import sys
import threading
import time
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

BASE = urllib.parse.urlparse(os.environ.get("UPLOAD_HOST_URL", "")).path.rstrip("/")
lock = threading.Lock()
store = {"next_id": 1, "folders": [], "materials": [], "files": []}


class Refused(Exception):
    def __init__(self, code, message):
        super().__init__(message)
        self.code = code


def new_id():
    """Ids count up across folders, materials and files; a refused create takes none."""
    store["next_id"] += 1
    return str(store["next_id"] - 1)


def parse_form(content_type, body):
    """The module's multipart form: --boundary, Content-Disposition with name, blank line, value."""
    fields = {}
    boundary = next((p.strip()[9:] for p in content_type.split(";") if p.strip().startswith("boundary=")), None)
    if boundary is None or not body:
        return fields
    for chunk in body.split(b"--" + boundary.encode()):
        head, sep, value = chunk.partition(b"\r\n\r\n")
        name = head.decode("utf-8").partition('name="')[2].partition('"')[0]
        if sep and name:
            fields[name] = value[:-2].decode("utf-8") if value.endswith(b"\r\n") else value.decode("utf-8")
    return fields


def required(form, name):
    value = form.get(name, "")
    if value == "":
        raise Refused(400, name + " must not be empty")
    return value


def number(form, name, default):
    value = form.get(name, "")
    if value == "":
        return default
    if not value.isdigit():
        raise Refused(400, name + " must be a number")
    return int(value)


def page(items, form):
    """A paged reply: pageNum from 1, pageSize by default all items."""
    total = len(items)
    size = number(form, "pageSize", max(total, 1)) or 1
    num = number(form, "pageNum", 1) or 1
    rows = items[(num - 1) * size:num * size]
    pages = (total + size - 1) // size
    return {"pageNum": num, "pageSize": size, "size": len(rows), "total": total, "pages": pages,
            "orderBy": form.get("orderBy") or None, "list": rows, "isFirstPage": num == 1,
            "isLastPage": num >= pages, "hasPreviousPage": num > 1, "hasNextPage": num < pages}


def find(items, key, value, what):
    for item in items:
        if item[key] == value:
            return item
    raise Refused(404, "no such " + what + ": " + value)


def token(form):
    return {"accessKeyId": "STS." + secrets.token_hex(8), "accessKeySecret": secrets.token_hex(16),
            "securityToken": secrets.token_urlsafe(32),
            "expiration": time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime(time.time() + 3600))}


def folder_list(form):
    name = form.get("folderName", "")
    return page([f for f in store["folders"] if name in f["folderName"]], form)


def folder_create(form):
    folder = {"folderName": required(form, "folderName"), "id": new_id()}
    store["folders"].append(folder)
    return folder


def material_create(form):
    category = required(form, "category")
    if not category.isdigit():
        raise Refused(400, "category must be a number")
    material = {"materialName": required(form, "materialName"), "category": int(category),
                "introduce": form.get("introduce", ""), "versionNo": form.get("versionNo", ""),
                "fileKey": required(form, "fileKey"), "uploadId": required(form, "uploadId"),
                "thumbnail": form.get("thumbnail", ""), "status": 0, "enable": True,
                "createTime": time.strftime("%Y-%m-%d %H:%M:%S"), "id": new_id()}
    store["materials"].append(material)
    return material


def material_list(form):
    return page([m for m in store["materials"] if m["fileKey"] == form.get("fileKey")], form)


def material_confirm(form):
    material = find(store["materials"], "id", required(form, "materialId"), "material")
    material["status"] = 1
    return {"materialId": material["id"]}


def file_create(form):
    folder = find(store["folders"], "id", required(form, "folderId"), "folder")
    record = {"fileName": required(form, "fileName"), "fileKey": required(form, "fileKey"),
              "fileSize": number(form, "fileSize", 0), "fileType": form.get("fileType", ""),
              "folderId": folder["id"], "uploadId": required(form, "uploadId"), "confirmed": False,
              "createTime": time.strftime("%Y-%m-%d %H:%M:%S"), "id": new_id()}
    store["files"].append(record)
    return record


def file_list(form):
    return page([f for f in store["files"] if f["fileKey"] == form.get("fileKey")], form)


def file_confirm(form):
    find(store["files"], "id", required(form, "fileId"), "file")["confirmed"] = True
    return None


ROUTES = {"/auth/ossToken/get": token, "/folder/read/list": folder_list, "/folder/create": folder_create,
          "/personalMaterial/create": material_create, "/personalMaterial/read/list": material_list,
          "/personalMaterial/confirm": material_confirm, "/file/create": file_create,
          "/file/read/list": file_list, "/file/confirm": file_confirm}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = parse_form(self.headers.get("Content-Type", ""), self.rfile.read(length) if length else b"")
        route = ROUTES.get(self.path[len(BASE):]) if self.path.startswith(BASE) else None
        cookies = dict(c.strip().partition("=")[::2] for c in self.headers.get("Cookie", "").split(";") if "=" in c)
        try:
            if route is None:
                raise Refused(404, "no such path: " + self.path)
            if not cookies.get("SESSION"):
                raise Refused(401, "not signed in: no SESSION cookie")
            with lock:
                reply = {"code": 1, "errMsg": None, "data": route(form)}
        except Refused as refused:
            reply = {"code": refused.code, "errMsg": str(refused), "data": None}
        reply["timestamp"] = str(int(time.time() * 1000))
        body = json.dumps(reply, ensure_ascii=False).encode("utf-8")
        print("POST %s %s -> %d %s" % (self.path, json.dumps(form, ensure_ascii=False), reply["code"],
                                        reply["errMsg"] or ""), flush=True)
        self.send_response(200)
        self.send_header("Content-Type", "application/json;charset=UTF-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print("backend stand-in on http://127.0.0.1:%d%s" % (server.server_port, BASE), flush=True)
    server.serve_forever()
