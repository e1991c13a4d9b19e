"""Stand-in for smtp.office365.com:587, the mail server that SendMail.sendmail sends through.

Listens on localhost port 587, requires STARTTLS before AUTH and MAIL, takes AUTH LOGIN or PLAIN
only for the given user and password (535 for any other), and saves each accepted message, as
received, to a numbered .eml file in stubs/outbox/. At start it makes a self-signed certificate
for localhost and adds it to Mono's trust store, since Mono's SmtpClient checks the server's
certificate. Run it with Debian's python3 (python3-aiosmtpd):

    /usr/bin/python3 stubs/smtp_server.py [USER PASSWORD]
"""
import os
import ssl
import subprocess
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

HERE = os.path.dirname(os.path.abspath(__file__))
OUTBOX = os.path.join(HERE, "outbox")
CERT = os.path.join(HERE, "tls", "cert.pem")
KEY = os.path.join(HERE, "tls", "key.pem")
# App.config's sample SMTPuser and SMTPpass.
USER, PASSWORD = sys.argv[1:3] if len(sys.argv) > 2 else ("qa_autotest@example.com", "SamplePassword1")


def authenticate(server, session, envelope, mechanism, auth_data):
    ok = auth_data.login.decode() == USER and auth_data.password.decode() == PASSWORD
    return AuthResult(success=ok, handled=False)


class Outbox:
    async def handle_DATA(self, server, session, envelope):
        os.makedirs(OUTBOX, exist_ok=True)
        number = 1
        while os.path.exists(os.path.join(OUTBOX, "%04d.eml" % number)):
            number += 1
        path = os.path.join(OUTBOX, "%04d.eml" % number)
        with open(path, "wb") as eml:
            eml.write(envelope.original_content)
        print("saved", path, flush=True)
        return "250 Message accepted for delivery"


# Mono finds the issuer by its name, so each certificate gets a name of its own.
if not os.path.exists(CERT):
    os.makedirs(os.path.dirname(CERT), exist_ok=True)
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "365",
                    "-subj", "/CN=localhost/O=stand-in " + os.urandom(4).hex(), "-addext", "subjectAltName=DNS:localhost",
                    "-keyout", KEY, "-out", CERT], check=True, capture_output=True)
subprocess.run(["cert-sync", "--user", CERT], check=True, capture_output=True)

# Mono's SmtpClient offers only TLS 1.0 with SHA-1 signatures.
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(CERT, KEY)

controller = Controller(Outbox(), hostname="localhost", port=587, tls_context=context,
                        require_starttls=True, auth_required=True, authenticator=authenticate)
controller.start()
print("listening on localhost:587", flush=True)
threading.Event().wait()
