#!/usr/bin/env python3
"""Stand-in for the vendor's notifications web service (the ASMX endpoint that
DXClientNotificationWebService names), which can't be had here: a small HTTPS SOAP 1.1 server on
127.0.0.1 that answers GetNotifications with the items of a data file that apply to the request's
installed products. An item with a Mask applies when some installed version's InstalledProducts
shares a bit with it; an item with no Mask applies to everyone.

Usage: notifications_service.py CERT KEY DATA PORT_FILE  (writes the port it listens on to PORT_FILE)
"""
import json
import ssl
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "http://tempuri.org/"


def find(elem, name):
    """The first element at or below elem whose local name is name, or None."""
    return next((e for e in elem.iter() if e.tag.rsplit("}", 1)[-1] == name), None)


def text(elem, name):
    found = None if elem is None else find(elem, name)
    return None if found is None else found.text


def read_user_info(request):
    """The customer and the (version, InstalledProducts) pairs of a GetNotifications request."""
    user = find(request, "userInfo")
    products = []
    if user is not None:
        for info in user.iter("{%s}InstalledProductsInfo" % NS):
            products.append((text(info, "Version"), int(text(info, "InstalledProducts"))))
    return text(user, "CustomerId"), products


def applies(item, products):
    mask = item.get("Mask")
    return mask is None or any(installed & mask for _, installed in products)


def response(items):
    envelope = ET.Element("{%s}Envelope" % SOAP)
    body = ET.SubElement(envelope, "{%s}Body" % SOAP)
    result = ET.SubElement(ET.SubElement(body, "{%s}GetNotificationsResponse" % NS), "{%s}GetNotificationsResult" % NS)
    for item in items:
        notification = ET.SubElement(result, "{%s}VSNotification" % NS)
        for field in ("Id", "Title", "Description", "ActionUrl"):
            ET.SubElement(notification, "{%s}%s" % (NS, field)).text = item.get(field)
    return ET.tostring(envelope, encoding="utf-8", xml_declaration=True)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        request = ET.fromstring(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        if find(request, "GetNotifications") is None:
            self.send_error(400, "only GetNotifications is served")
            return
        customer, products = read_user_info(request)
        items = [item for item in self.server.items if applies(item, products)]
        versions = ", ".join("%s (0x%x)" % product for product in products) or "none"
        sys.stderr.write("GetNotifications: customer %s, versions %s: %d items\n" % (customer, versions, len(items)))
        reply = response(items)
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, format, *args):
        pass


def main(cert, key, data, port_file):
    server = ThreadingHTTPServer(("127.0.0.1", 0), Handler)
    with open(data) as f:
        server.items = json.load(f)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    with open(port_file, "w") as f:
        f.write(str(server.server_address[1]))
    server.serve_forever()


if __name__ == "__main__":
    main(*sys.argv[1:5])
