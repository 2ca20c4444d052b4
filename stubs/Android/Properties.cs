// Lets the launcher (the phone's host) reach the stand-in's internals.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Launcher")]
