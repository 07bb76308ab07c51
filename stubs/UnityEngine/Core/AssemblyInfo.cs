// The engine stand-in's internals (recorded calls, played states) are readable by the tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
