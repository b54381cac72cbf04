using System.Runtime.CompilerServices;

// The tests reach the WPF-free internals (settings, the settings view model, the module host).
[assembly: InternalsVisibleTo("Zenterix.Tests")]
