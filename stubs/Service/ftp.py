# Stands in for the FTP server the app uploads dictations to (Validation.UploadDictation): pyftpdlib on 127.0.0.1 at a
# free port, with the user and password the code sends, writing into the folder given (the service serves Audio/ from it).
# Prints the port, then serves until killed.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

FTPHandler.authorizer = DummyAuthorizer()
FTPHandler.authorizer.add_user("<ftp-user>", "<ftp-password>", sys.argv[1], perm="elradfmwMT")
server = FTPServer(("127.0.0.1", 0), FTPHandler)
print(server.address[1], flush=True)
server.serve_forever()
