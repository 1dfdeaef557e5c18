#!/usr/bin/env python3
"""Stand-in for the vendor's licence server (the SOAP service behind LicensingSoapClient).

It answers every GetLicenseFile call with a refusal: error messages and no licence file.
Usage: licence-server.py BIND PORT
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape

REFUSAL = ("This licence server issues no licences.",)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        messages = "".join("<b:string>%s</b:string>" % escape(m) for m in REFUSAL)
        body = ('<?xml version="1.0" encoding="utf-8"?>'
                '<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body>'
                '<GetLicenseFileResponse xmlns="http://tempuri.org/"><GetLicenseFileResult'
                ' xmlns:b="http://schemas.microsoft.com/2003/10/Serialization/Arrays">'
                '<ErrorMessages>%s</ErrorMessages>'
                '</GetLicenseFileResult></GetLicenseFileResponse></s:Body></s:Envelope>' % messages).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    HTTPServer((sys.argv[1], int(sys.argv[2])), Handler).serve_forever()
