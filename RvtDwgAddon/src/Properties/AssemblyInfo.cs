using System.Runtime.CompilerServices;

// The tests stand in for the add-in's user interface, which implements its internal IUIProxy.
[assembly: InternalsVisibleTo("Tests")]
